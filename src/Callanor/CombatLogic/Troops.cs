/*
 * Holds one troop type's star level, its position in the owner's list and its combat stats loaded
 * from the troops config table. Levelling up can switch the troop to its next config entry, which
 * reloads its stats. Instances are pooled and reset by Clear.
 */
using System;
using UnityEngine;
using XLua;
using GameFramework;

namespace Callanor.CombatLogic
{
    public class Troops : IReference
    {
        private static readonly int MAX_STAR = 9;

        private enum TroopsType
        {
            Jian = 1,
            Gong = 2,
            Qi_Qiang = 3,
            Qi_Gong = 4,
        }

        /// <summary>
        /// Position of the entry in the source troops array, as set by Init.
        /// </summary>
        public int Index;
        public int Star;
        
        public int Id;
        public string Asset;
        public int ArmType;
        public float Speed;
        public float Attack;
        public float AttackRange;
        public float AttackSpeed;
        public float HP;
        public float AttackTime;
        public int UnitNum;
        /// <summary>
        /// Config id of the next upgrade stage; -1 means the troop keeps its current config when it
        /// levels up.
        /// </summary>
        public int NextLevel;

        public void Init(LuaTable data, int index)
        {
            Index = index;
            int id = LuaData.List<int>(data, 1);
            Id = loadCfg(id);
            Star = LuaData.List<int>(data, 2);
        }

        public bool CanLevelUp()
        {
            return Star < MAX_STAR;
        }

        /// <summary>
        /// Adds a star, capped at MAX_STAR. When NextLevel is set, it reloads the stats from that
        /// id, which also replaces Id and NextLevel. Example: a 3-star troop whose NextLevel is
        /// 1002 becomes a 4-star troop with the stats, asset and NextLevel of entry 1002.
        /// </summary>
        public bool LevelUp()
        {
            if (CanLevelUp())
            {
                Star += 1;
                if (NextLevel != -1)
                {
                    Id = loadCfg(NextLevel);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the id so callers store it together with the stats.
        /// </summary>
        private int loadCfg(int id)
        {
            var luaData = DataHelper.TroopsData(id);
            Asset       = LuaData.Value<string>(luaData, "Asset");
            ArmType     = LuaData.Value<int>(luaData, "ArmType");
            Speed       = LuaData.Value<float>(luaData, "Speed");
            Attack      = LuaData.Value<float>(luaData, "Attack");
            AttackRange = LuaData.Value<float>(luaData, "AttackRange");
            AttackSpeed = LuaData.Value<float>(luaData, "AttackSpeed");
            HP          = LuaData.Value<float>(luaData, "HP");
            AttackTime  = LuaData.Value<float>(luaData, "AttackTime");
            UnitNum     = LuaData.Value<int>(luaData, "UnitNum");
            NextLevel   = LuaData.Value<int>(luaData, "NextLevel");
            return id;
        }

        public void Clear()
        {
            Id          = 0;
            Asset       = null;
            ArmType     = 0;
            Speed       = 0;
            Attack      = 0;
            AttackSpeed = 0;
            HP          = 0;
            AttackTime  = 0;
            UnitNum     = 0;
            NextLevel   = 0;
            Index       = 0;
            Star        = 0;
        }
    }
}
