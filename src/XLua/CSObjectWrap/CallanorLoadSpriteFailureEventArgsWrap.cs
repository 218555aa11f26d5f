/*
 * Binds LoadSpriteFailureEventArgs for Lua with xLua: __Register gives each object Clear plus
 * read-only getters for its six properties, and gives the class Create, EventId and a no-argument
 * constructor. Every callback reads its inputs from the Lua stack, calls the matching C# member,
 * pushes the result and converts any thrown exception into a Lua error with the exception text.
 * Getters push exactly one value; Clear pushes none.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using XLua;

namespace XLua.CSObjectWrap
{
    public class CallanorLoadSpriteFailureEventArgsWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Callanor.LoadSpriteFailureEventArgs);
            // Counts of one method and six getters match Clear and the six property registrations
            // below; no setters are registered, so Lua can only read the properties.
            Utils.BeginObjectRegister(type, L, translator, 0, 1, 6, 0, -1);
            Utils.RegisterFunc(L, -3, "Clear", Clear);
            Utils.RegisterFunc(L, -2, "Id", GetId);
            Utils.RegisterFunc(L, -2, "SpriteName", GetSpriteName);
            Utils.RegisterFunc(L, -2, "AtlasName", GetAtlasName);
            Utils.RegisterFunc(L, -2, "Status", GetStatus);
            Utils.RegisterFunc(L, -2, "Message", GetMessage);
            Utils.RegisterFunc(L, -2, "UserData", GetUserData);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, CreateInstance, 3, 0, 0);
            Utils.RegisterFunc(L, -4, "Create", Create);
            // EventId is copied into the class table as a number when the class is registered.
            Utils.RegisterObject(L, translator, -4, "EventId", Callanor.LoadSpriteFailureEventArgs.EventId);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only a bare constructor call, where the class table is the sole stack value,
                // creates an instance; any other count reaches the invalid-arguments error.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    Callanor.LoadSpriteFailureEventArgs instance = new Callanor.LoadSpriteFailureEventArgs();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Reaching here means the stack held something other than one value, i.e. Lua passed
            // constructor arguments.
            return LuaAPI.luaL_error(L, "invalid arguments to Callanor.LoadSpriteFailureEventArgs constructor!");
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int Create(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The five arguments are taken by position: names and message from slots 1, 2 and
                // 4 as strings, the status from slot 3 and the caller data from slot 5 as any
                // object.
                string spriteName = LuaAPI.lua_tostring(L, 1);
                string atlasName = LuaAPI.lua_tostring(L, 2);
                GameFramework.Resource.LoadResourceStatus status;
                // The enum is converted by the translator rather than read as a raw number, unlike
                // the string arguments around it.
                translator.Get(L, 3, out status);
                string errorMessage = LuaAPI.lua_tostring(L, 4);
                object userData = translator.GetObject(L, 5, typeof(object));
                Callanor.LoadSpriteFailureEventArgs result = Callanor.LoadSpriteFailureEventArgs.Create(spriteName, atlasName, status, errorMessage, userData);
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
                // Slot 1 is the receiver of an obj:Clear() call; the cast throws if it holds
                // another type, and that exception becomes a Lua error.
                Callanor.LoadSpriteFailureEventArgs self = (Callanor.LoadSpriteFailureEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                self.Clear();
                // Clear has no result, so no values are pushed.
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
                Callanor.LoadSpriteFailureEventArgs self = (Callanor.LoadSpriteFailureEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                // Id goes out as a Lua integer so it can be compared with the class's EventId.
                LuaAPI.xlua_pushinteger(L, self.Id);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetSpriteName(RealStatePtr L)
        {
            try
            {
                Callanor.LoadSpriteFailureEventArgs self = (Callanor.LoadSpriteFailureEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self.SpriteName);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetAtlasName(RealStatePtr L)
        {
            try
            {
                Callanor.LoadSpriteFailureEventArgs self = (Callanor.LoadSpriteFailureEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self.AtlasName);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetStatus(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Callanor.LoadSpriteFailureEventArgs self = (Callanor.LoadSpriteFailureEventArgs)translator.FastGetCSObj(L, 1);
                // Status is pushed through the translator's enum handling, the counterpart of the
                // Get used in Create.
                translator.Push(L, self.Status);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetMessage(RealStatePtr L)
        {
            try
            {
                Callanor.LoadSpriteFailureEventArgs self = (Callanor.LoadSpriteFailureEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self.Message);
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
                Callanor.LoadSpriteFailureEventArgs self = (Callanor.LoadSpriteFailureEventArgs)translator.FastGetCSObj(L, 1);
                // UserData is declared as object, so PushAny chooses the Lua form from its runtime
                // type.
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
