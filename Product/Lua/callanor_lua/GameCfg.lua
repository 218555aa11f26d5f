-- Game config, loaded by ClientInit as the global GameCfg and read from C# through LuaData.
local GameCfg = {}

-- The combat to play. Each actor lists its troops {id, star} and heros {id, star}; a formation's
-- "array" has one line per row and comma-separated cells, "troops" or "troops@hero", where the
-- numbers are 1-based positions in that actor's troops and heros lists (blank: empty block).
GameCfg.CombatInfo = {
    passlevel = 1,
    Actors = {
        {
            troops = { {1, 1}, {1, 1}, {3, 1} },
            heros = { {1, 1} },
            formations = { { array = "1,,2\n,3@1," } },
        },
        {
            troops = { {2, 2}, {3, 1} },
            heros = {},
            formations = { { array = "1,2,\n,," } },
        },
    },
}

-- Camera placements: {position, euler}.
GameCfg.CombatCameraPos = {
    Top = { {x = 0, y = 12, z = -7}, {x = 60, y = 0, z = 0} },
    Battle = { {x = 0, y = 7, z = -12}, {x = 30, y = 0, z = 0} },
}

-- ArmType 1 fights in melee, 2 shoots arrows taking AttackTime seconds to land. AttackSpeed is
-- attacks a second. Merging two equal troops turns them into NextLevel (-1: the last level).
GameCfg.Troops = {
    [1] = { Asset = "Unit/Swordsman", ArmType = 1, Speed = 2, Attack = 10, AttackRange = 1, AttackSpeed = 1, HP = 50, AttackTime = 0, UnitNum = 2, NextLevel = 2 },
    [2] = { Asset = "Unit/Swordsman", ArmType = 1, Speed = 2, Attack = 15, AttackRange = 1, AttackSpeed = 1, HP = 80, AttackTime = 0, UnitNum = 4, NextLevel = -1 },
    [3] = { Asset = "Unit/Archer", ArmType = 2, Speed = 2, Attack = 8, AttackRange = 5, AttackSpeed = 0.8, HP = 30, AttackTime = 0.5, UnitNum = 2, NextLevel = 4 },
    [4] = { Asset = "Unit/Archer", ArmType = 2, Speed = 2, Attack = 12, AttackRange = 5, AttackSpeed = 0.8, HP = 45, AttackTime = 0.5, UnitNum = 3, NextLevel = -1 },
}

GameCfg.Heros = {
    [1] = { Asset = "Hero/General", ArmType = 1, Speed = 2, Attack = 20, AttackRange = 1.2, AttackSpeed = 1, HP = 150, AttackTime = 0 },
}

-- ChessSize: rows (x) by columns (y); BoardSize.x: the cell size; LeftPos, RightPos: the first
-- cell of the player's grid and of the enemy's (player rows run toward -z, enemy rows toward +z).
GameCfg.PassLevel = {
    [1] = {
        Asset = "Level/PassLevel1",
        ChessSize = {x = 2, y = 3},
        BoardSize = {x = 2, y = 2},
        LeftPos = {x = -2, y = 0, z = -2},
        RightPos = {x = -2, y = 0, z = 2},
    },
}

return GameCfg
