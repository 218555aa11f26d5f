/*
 * Returns the entry at a 1-based Lua index in GameCfg.Troops or GameCfg.Heros; null if the list is
 * missing.
 */
using XLua;

namespace Callanor
{
    public static class DataHelper
    {
        public static LuaTable TroopsData(int id)
        {
            return LuaData.List<LuaTable>(LuaData.Table("GameCfg.Troops"), id);
        }

        public static LuaTable HeroData(int id)
        {
            return LuaData.List<LuaTable>(LuaData.Table("GameCfg.Heros"), id);
        }
    }
}
