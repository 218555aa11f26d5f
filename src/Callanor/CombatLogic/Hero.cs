/*
 * Holds one hero's star level and combat stats. Init takes a config id and a star level from a Lua
 * list, and loadCfg copies the stats from the hero config table. Instances come from a reference
 * pool, and Clear resets them for reuse.
 */
using UnityEngine;
using XLua;
using GameFramework;

namespace Callanor.CombatLogic
{
    public class Hero : IReference
    {
        private static readonly int MAX_STAR = 9;
        enum HeroType
        {
            Jinzhan = 1,
            Gongjian = 2,
            Mofa = 3
        }
        
        public int    Star;
        
        public int   Id;
        public string Asset;
        public int    ArmType;
        public float  Speed;
        public float  Attack;
        public float  AttackRange;
        public float AttackSpeed;
        public float HP;
        public float AttackTime;

        /// <summary>
        /// Lua lists are 1-based: index 1 holds the config id and index 2 the star level.
        /// </summary>
        public void Init(LuaTable data)
        {
            int id = LuaData.List<int>(data, 1);
            Id = loadCfg(id);
            Star = LuaData.List<int>(data, 2);
        }

        public void Clear()
        {
            Id = 0;
            Asset = null;
            ArmType = 0;
            Speed = 0;
            Attack = 0;
            AttackSpeed = 0;
            HP = 0;
            AttackTime = 0;
            Star = 0;
        }

        public bool CanLevelUp()
        {
            return Star < MAX_STAR;
        }

        /// <summary>
        /// Raises the star level by one, up to MAX_STAR, without reloading stats. A hero at 8 stars
        /// goes to 9 and returns true; at 9 it returns false.
        /// </summary>
        public bool LevelUp()
        {
            if (Star < MAX_STAR)
            {
                Star += 1;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the id it was given so Init can store it in the same step.
        /// </summary>
        private int loadCfg(int id)
        {
            var luaData  = DataHelper.HeroData(id);
            Asset        = LuaData.Value<string>(luaData, "Asset");
            ArmType      = LuaData.Value<int>(luaData, "ArmType");
            Speed        = LuaData.Value<float>(luaData, "Speed");
            Attack       = LuaData.Value<float>(luaData, "Attack");
            AttackRange  = LuaData.Value<float>(luaData, "AttackRange");
            AttackSpeed  = LuaData.Value<float>(luaData, "AttackSpeed");
            HP           = LuaData.Value<float>(luaData, "HP");
            AttackTime   = LuaData.Value<float>(luaData, "AttackTime");
            return id;
        }
    }
}
