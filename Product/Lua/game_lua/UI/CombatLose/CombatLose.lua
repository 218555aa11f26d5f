-- The combat's result screen, opened by Combat through LuaData.UIOpen("CombatLose").
local CombatLose = {}

function CombatLose:CInit(logic)
    self.Logic = logic
end

function CombatLose:CPreOpen(data)
    self.Controller:FadeIn(true)
end

return CombatLose
