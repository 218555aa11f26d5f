/*
 * Lets Lua call SetProgress and Reset on a LoadingForm through xLua: __Register adds the two
 * methods to the object table, with no getters or setters, and leaves the class table holding only
 * the constructor. Each method callback takes the form from slot 1, forwards to the C# method and
 * pushes nothing back, turning any exception into a Lua error.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using XLua;

namespace XLua.CSObjectWrap
{
    public class CallanorLoadingFormWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Callanor.LoadingForm);
            Utils.BeginObjectRegister(type, L, translator, 0, 2, 0, 0, -1);
            Utils.RegisterFunc(L, -3, "SetProgress", SetProgress);
            Utils.RegisterFunc(L, -3, "Reset", Reset);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only a no-argument call, with just the class table on the stack, reaches the
                // constructor.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    Callanor.LoadingForm instance = new Callanor.LoadingForm();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to Callanor.LoadingForm constructor!");
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int SetProgress(RealStatePtr L)
        {
            try
            {
                Callanor.LoadingForm form = (Callanor.LoadingForm)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                // Slot 1 is the form, so progress and status are slots 2 and 3; e.g.
                // form:SetProgress(0.5, "Loading") passes 0.5 and "Loading", and a non-numeric
                // progress reads as 0.
                float progress = (float)LuaAPI.lua_tonumber(L, 2);
                string status = LuaAPI.lua_tostring(L, 3);
                form.SetProgress(progress, status);
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int Reset(RealStatePtr L)
        {
            try
            {
                // The form is taken from slot 1 as in form:Reset(); a value of another type fails
                // the cast and is reported as a Lua error.
                Callanor.LoadingForm form = (Callanor.LoadingForm)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                // Forwards to Reset: the callback stored under "Reset", else the bar and text are cleared.
                form.Reset();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
    }
}
