// Stand-in for XLua's native Lua API (written from its callers in src/): reads the arguments of the current call and pushes its results.
using System;
using System.Collections.Generic;
using System.Globalization;
using MoonSharp.Interpreter;

namespace XLua
{
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL,
        LUA_TBOOLEAN,
        LUA_TLIGHTUSERDATA,
        LUA_TNUMBER,
        LUA_TSTRING,
        LUA_TTABLE,
        LUA_TFUNCTION,
        LUA_TUSERDATA,
        LUA_TTHREAD
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        public static int lua_gettop(IntPtr L)
        {
            return _stack(L).Count;
        }

        public static LuaTypes lua_type(IntPtr L, int index)
        {
            DynValue v = ObjectTranslatorPool.Instance.Find(L).At(index);
            if (v == null)
            {
                return LuaTypes.LUA_TNONE;
            }
            switch (v.Type)
            {
                case DataType.Boolean: return LuaTypes.LUA_TBOOLEAN;
                case DataType.Number: return LuaTypes.LUA_TNUMBER;
                case DataType.String: return LuaTypes.LUA_TSTRING;
                case DataType.Table: return LuaTypes.LUA_TTABLE;
                case DataType.Function:
                case DataType.ClrFunction: return LuaTypes.LUA_TFUNCTION;
                case DataType.Thread: return LuaTypes.LUA_TTHREAD;
                case DataType.UserData:
                    return v.UserData.Object is IntPtr ? LuaTypes.LUA_TLIGHTUSERDATA : LuaTypes.LUA_TUSERDATA;
                default: return LuaTypes.LUA_TNIL;
            }
        }

        public static bool lua_isnil(IntPtr L, int index)
        {
            return lua_type(L, index) == LuaTypes.LUA_TNIL;
        }

        public static double lua_tonumber(IntPtr L, int index)
        {
            DynValue v = ObjectTranslatorPool.Instance.Find(L).At(index);
            double d;
            if (v != null && v.Type == DataType.Number)
            {
                return v.Number;
            }
            if (v != null && v.Type == DataType.String && double.TryParse(v.String, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            return 0;
        }

        public static int xlua_tointeger(IntPtr L, int index)
        {
            return (int)lua_tonumber(L, index);
        }

        public static string lua_tostring(IntPtr L, int index)
        {
            DynValue v = ObjectTranslatorPool.Instance.Find(L).At(index);
            if (v == null)
            {
                return null;
            }
            if (v.Type == DataType.String)
            {
                return v.String;
            }
            return v.Type == DataType.Number ? ObjectTranslator.NumberToString(v.Number) : null;
        }

        public static bool lua_toboolean(IntPtr L, int index)
        {
            DynValue v = ObjectTranslatorPool.Instance.Find(L).At(index);
            return v != null && v.CastToBool();
        }

        public static IntPtr lua_touserdata(IntPtr L, int index)
        {
            DynValue v = ObjectTranslatorPool.Instance.Find(L).At(index);
            return v != null && v.Type == DataType.UserData && v.UserData.Object is IntPtr ? (IntPtr)v.UserData.Object : IntPtr.Zero;
        }

        public static void lua_pushnil(IntPtr L)
        {
            _stack(L).Add(DynValue.Nil);
        }

        public static void lua_pushnumber(IntPtr L, double number)
        {
            _stack(L).Add(DynValue.NewNumber(number));
        }

        public static void xlua_pushinteger(IntPtr L, int value)
        {
            _stack(L).Add(DynValue.NewNumber(value));
        }

        public static void lua_pushboolean(IntPtr L, bool value)
        {
            _stack(L).Add(DynValue.NewBoolean(value));
        }

        public static void lua_pushstring(IntPtr L, string str)
        {
            _stack(L).Add(str == null ? DynValue.Nil : DynValue.NewString(str));
        }

        public static void lua_pushlightuserdata(IntPtr L, IntPtr ptr)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            translator.Stack.Add(translator.ToLua(ptr));
        }

        // Raises a Lua error in the calling script (catchable by pcall); it never returns.
        public static int luaL_error(IntPtr L, string message)
        {
            throw new ScriptRuntimeException(message);
        }

        private static List<DynValue> _stack(IntPtr L)
        {
            return ObjectTranslatorPool.Instance.Find(L).Stack;
        }
    }
}
