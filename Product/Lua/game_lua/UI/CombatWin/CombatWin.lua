-- The combat's result screen, opened by Combat through LuaData.UIOpen("CombatWin").
local CombatWin = {}

function CombatWin:CInit(logic)
    self.Logic = logic
end

function CombatWin:CPreOpen(data)
    self.Controller:FadeIn(true)
end

return CombatWin
