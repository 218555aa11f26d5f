/*
 * Exposes LuaCallStatic's event helpers to Lua with xLua. __Register gives instances no members
 * and puts AddEvent, RemoveEvent and FireEvent in the class table, so Lua calls them with a dot on
 * the class. Each callback reads its arguments from the stack starting at slot 1, since there is
 * no receiver, calls the static method and pushes no result; exceptions become Lua errors with the
 * exception text.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using XLua;

namespace XLua.CSObjectWrap
{
    public class CallanorLuaCallStaticWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Callanor.LuaCallStatic);
            // All object counts are zero: an instance made from Lua has no methods or properties,
            // since everything here is static.
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, CreateInstance, 4, 0, 0);
            Utils.RegisterFunc(L, -4, "AddEvent", AddEvent);
            Utils.RegisterFunc(L, -4, "RemoveEvent", RemoveEvent);
            Utils.RegisterFunc(L, -4, "FireEvent", FireEvent);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    Callanor.LuaCallStatic instance = new Callanor.LuaCallStatic();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to Callanor.LuaCallStatic constructor!");
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int AddEvent(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The id is read as an integer from slot 1; a non-number reads as 0.
                int id = LuaAPI.xlua_tointeger(L, 1);
                // The translator turns the Lua value at slot 2 into an
                // EventHandler<GameEventArgs>, so a Lua function can be subscribed directly.
                System.EventHandler<GameFramework.Event.GameEventArgs> handler = translator.GetDelegate<System.EventHandler<GameFramework.Event.GameEventArgs>>(L, 2);
                Callanor.LuaCallStatic.AddEvent(id, handler);
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int RemoveEvent(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int id = LuaAPI.xlua_tointeger(L, 1);
                // The handler is built from slot 2 the same way as in AddEvent before being passed
                // to Unsubscribe.
                System.EventHandler<GameFramework.Event.GameEventArgs> handler = translator.GetDelegate<System.EventHandler<GameFramework.Event.GameEventArgs>>(L, 2);
                Callanor.LuaCallStatic.RemoveEvent(id, handler);
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int FireEvent(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int id = LuaAPI.xlua_tointeger(L, 1);
                // sender and userData may be any Lua value; FireEvent wraps userData with the id
                // before firing, e.g. FireEvent(10, nil, t) fires with a null sender.
                object sender = translator.GetObject(L, 2, typeof(object));
                object userData = translator.GetObject(L, 3, typeof(object));
                Callanor.LuaCallStatic.FireEvent(id, sender, userData);
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
    }
}
