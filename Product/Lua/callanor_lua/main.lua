-- Main script, run by LuaComponent.Initialize, which then calls ClientInit.

function ClientInit()
    GameCfg = require "callanor_lua.GameCfg"
end
