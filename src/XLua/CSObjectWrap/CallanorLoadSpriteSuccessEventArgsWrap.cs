/*
 * Makes LoadSpriteSuccessEventArgs usable from Lua through xLua. __Register fills the object table
 * with Clear and seven read-only getters and the class table with Create, EventId and
 * CreateInstance. Each callback pulls its arguments off the Lua stack, calls the C# member and
 * pushes any result, returning the count pushed; exceptions thrown inside a callback become Lua
 * errors carrying the exception text. The Sprite and SpriteAtlas getters push Unity objects
 * through the translator, while names, duration and id go out as plain Lua strings and numbers.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using XLua;

namespace XLua.CSObjectWrap
{
    public class CallanorLoadSpriteSuccessEventArgsWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Callanor.LoadSpriteSuccessEventArgs);
            // One method and seven getters, matching Clear and the seven registrations from Id
            // through UserData; with no setters registered, Lua cannot assign any of these
            // properties.
            Utils.BeginObjectRegister(type, L, translator, 0, 1, 7, 0, -1);
            Utils.RegisterFunc(L, -3, "Clear", Clear);
            Utils.RegisterFunc(L, -2, "Id", GetId);
            Utils.RegisterFunc(L, -2, "SpriteName", GetSpriteName);
            Utils.RegisterFunc(L, -2, "AtlasName", GetAtlasName);
            Utils.RegisterFunc(L, -2, "Sprite", GetSprite);
            Utils.RegisterFunc(L, -2, "SpriteAtlas", GetSpriteAtlas);
            Utils.RegisterFunc(L, -2, "Duration", GetDuration);
            Utils.RegisterFunc(L, -2, "UserData", GetUserData);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, CreateInstance, 3, 0, 0);
            Utils.RegisterFunc(L, -4, "Create", Create);
            // EventId is stored as a number in the class table when this runs, so Lua reads it
            // without calling into C#.
            Utils.RegisterObject(L, translator, -4, "EventId", Callanor.LoadSpriteSuccessEventArgs.EventId);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Marked as a native callback so the Lua runtime can invoke it in ahead-of-time compiled
        /// builds.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // A constructor call with no arguments leaves only the class table on the stack,
                // giving a top of 1; other counts end in the invalid-arguments error.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    Callanor.LoadSpriteSuccessEventArgs instance = new Callanor.LoadSpriteSuccessEventArgs();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to Callanor.LoadSpriteSuccessEventArgs constructor!");
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int Create(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Six positional arguments: names at 1 and 2, sprite at 3, atlas at 4, duration at
                // 5 and caller data at 6. For example Create("icon", "ui", spr, atlas, 0.25, nil)
                // gives Duration 0.25 and a null UserData.
                string spriteName = LuaAPI.lua_tostring(L, 1);
                string atlasName = LuaAPI.lua_tostring(L, 2);
                // GetObject is asked for the exact Unity type at each slot, and the result is cast
                // to it before being handed on.
                UnityEngine.Sprite sprite = (UnityEngine.Sprite)translator.GetObject(L, 3, typeof(UnityEngine.Sprite));
                UnityEngine.U2D.SpriteAtlas spriteAtlas = (UnityEngine.U2D.SpriteAtlas)translator.GetObject(L, 4, typeof(UnityEngine.U2D.SpriteAtlas));
                // lua_tonumber yields 0 for a non-numeric value, so a missing duration becomes 0
                // rather than an error.
                float duration = (float)LuaAPI.lua_tonumber(L, 5);
                object userData = translator.GetObject(L, 6, typeof(object));
                Callanor.LoadSpriteSuccessEventArgs result = Callanor.LoadSpriteSuccessEventArgs.Create(spriteName, atlasName, sprite, spriteAtlas, duration, userData);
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
                // Slot 1 is the receiver of obj:Clear(); a wrong type fails the cast and the
                // resulting exception becomes a Lua error.
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                self.Clear();
                // Clear pushes no results.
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
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                // Id goes out as a Lua integer, comparable with EventId from the class table.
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
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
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
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self.AtlasName);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetSprite(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)translator.FastGetCSObj(L, 1);
                // The Sprite is pushed as a C# object through the translator.
                translator.Push(L, self.Sprite);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int GetSpriteAtlas(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.SpriteAtlas);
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
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                // Duration is a float and widens to a Lua number on the way out.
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
                Callanor.LoadSpriteSuccessEventArgs self = (Callanor.LoadSpriteSuccessEventArgs)translator.FastGetCSObj(L, 1);
                // UserData is typed object, so PushAny picks the Lua form from its runtime type.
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
