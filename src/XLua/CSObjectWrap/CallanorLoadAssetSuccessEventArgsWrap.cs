/*
 * Exposes LoadAssetSuccessEventArgs to Lua through xLua. __Register builds the per-object table
 * with Clear as a method and the five properties as read-only getters, then the class table with
 * the Create factory, the EventId value and CreateInstance as constructor. Each callback takes its
 * arguments from the Lua stack, calls the C# member and pushes any result back, returning the
 * number of values pushed. Any C# exception is turned into a Lua error carrying the exception text
 * instead of crossing into the Lua runtime.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using XLua;

namespace XLua.CSObjectWrap
{
    public class CallanorLoadAssetSuccessEventArgsWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Callanor.LoadAssetSuccessEventArgs);
            // The counts given, one method and five getters with no setters, match the
            // registrations that follow; with no setters registered, Lua scripts can read these
            // properties but not assign them.
            Utils.BeginObjectRegister(type, L, translator, 0, 1, 5, 0, -1);
            Utils.RegisterFunc(L, -3, "Clear", Clear);
            Utils.RegisterFunc(L, -2, "Id", GetId);
            Utils.RegisterFunc(L, -2, "AssetName", GetAssetName);
            Utils.RegisterFunc(L, -2, "Asset", GetAsset);
            Utils.RegisterFunc(L, -2, "Duration", GetDuration);
            Utils.RegisterFunc(L, -2, "UserData", GetUserData);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, CreateInstance, 3, 0, 0);
            Utils.RegisterFunc(L, -4, "Create", Create);
            // EventId is read once at registration and stored as a plain number in the class
            // table.
            Utils.RegisterObject(L, translator, -4, "EventId", Callanor.LoadAssetSuccessEventArgs.EventId);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The attribute marks this as a native callback so the Lua runtime can call it in
        /// ahead-of-time compiled builds.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Called as a constructor, the class table itself is the only stack value, so a
                // top of 1 means Lua passed no arguments; calls with arguments fall through to the
                // error below.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    Callanor.LoadAssetSuccessEventArgs instance = new Callanor.LoadAssetSuccessEventArgs();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to Callanor.LoadAssetSuccessEventArgs constructor!");
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int Create(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Arguments are read by position with no type check: a nil name becomes null and a
                // non-numeric duration reads as 0, e.g. Create("hero", obj, 1.5, nil) yields
                // Duration 1.5 and a null UserData.
                string assetName = LuaAPI.lua_tostring(L, 1);
                object asset = translator.GetObject(L, 2, typeof(object));
                float duration = (float)LuaAPI.lua_tonumber(L, 3);
                object userData = translator.GetObject(L, 4, typeof(object));
                Callanor.LoadAssetSuccessEventArgs result = Callanor.LoadAssetSuccessEventArgs.Create(assetName, asset, duration, userData);
                translator.Push(L, result);
                return 1;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int Clear(RealStatePtr L)
        {
            try
            {
                // Slot 1 holds the object the method was called on, as in obj:Clear(); a wrong
                // type fails the cast and a null self fails on the call, both reported as Lua
                // errors.
                Callanor.LoadAssetSuccessEventArgs self = (Callanor.LoadAssetSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                self.Clear();
                // Clear returns nothing, so zero values are pushed.
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetId(RealStatePtr L)
        {
            try
            {
                Callanor.LoadAssetSuccessEventArgs self = (Callanor.LoadAssetSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                // Id is pushed as an integer, so Lua can compare it directly with EventId from the
                // class table.
                LuaAPI.xlua_pushinteger(L, self.Id);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetAssetName(RealStatePtr L)
        {
            try
            {
                Callanor.LoadAssetSuccessEventArgs self = (Callanor.LoadAssetSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self.AssetName);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetAsset(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Callanor.LoadAssetSuccessEventArgs self = (Callanor.LoadAssetSuccessEventArgs)translator.FastGetCSObj(L, 1);
                // PushAny picks the Lua representation from the runtime type, since Asset is
                // declared as object.
                translator.PushAny(L, self.Asset);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetDuration(RealStatePtr L)
        {
            try
            {
                Callanor.LoadAssetSuccessEventArgs self = (Callanor.LoadAssetSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, self.Duration);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetUserData(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Callanor.LoadAssetSuccessEventArgs self = (Callanor.LoadAssetSuccessEventArgs)translator.FastGetCSObj(L, 1);
                translator.PushAny(L, self.UserData);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
    }
}
