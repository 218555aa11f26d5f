using XLua;

namespace Callanor
{
    /// <summary>
    /// Reads the Lua config (the globals of Game.Lua.Env). A missing table gives null and a missing
    /// value its default, so callers check what they need.
    /// </summary>
    public static class LuaData
    {
        /// <summary>
        /// A dotted path from the Lua globals, e.g. "GameCfg.CombatInfo".
        /// </summary>
        public static LuaTable Table(string path)
        {
            string[] keys = path.Split('.');
            LuaTable table = Game.Lua.Env.Global.Get<LuaTable>(keys[0]);
            for (int i = 1; i < keys.Length && table != null; i++)
            {
                table = table.Get<LuaTable>(keys[i]);
            }

            return table;
        }

        public static LuaTable Table(string key, LuaTable parent)
        {
            return parent == null ? null : parent.Get<LuaTable>(key);
        }

        public static T Value<T>(LuaTable table, string key)
        {
            return table == null ? default(T) : table.Get<T>(key);
        }

        /// <summary>
        /// index is 1-based, as in Lua.
        /// </summary>
        public static T List<T>(LuaTable table, int index)
        {
            return table == null ? default(T) : table.Get<int, T>(index);
        }

        /// <summary>
        /// Element index of the list at GameCfg.path, e.g. ("CombatCameraPos.Top", 1).
        /// </summary>
        public static T CfgListValue<T>(string path, int index)
        {
            return List<T>(Table("GameCfg." + path), index);
        }

        public static void UIOpen(string name)
        {
            UIExtension.Open(name, "Default", null);
        }
    }
}
