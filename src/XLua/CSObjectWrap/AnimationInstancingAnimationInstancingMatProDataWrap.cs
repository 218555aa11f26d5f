/*
 * Registers the MatProData type, nested in AnimationInstancing.AnimationInstancing, with xLua so
 * that Lua can construct it. No fields, methods or properties are exposed: the object-level
 * registration is empty, and the class-level one only installs __CreateInstance.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using XLua;
using AnimationInstancing;

namespace XLua.CSObjectWrap
{
    public class AnimationInstancingAnimationInstancingMatProDataWrap 
    {
		public static void __Register(RealStatePtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(AnimationInstancing.AnimationInstancing.MatProData);
			// All four counts are zero because no instance members are registered between Begin
			// and End.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);
			
			
			
			
			
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            Utils.EndClassRegister(type, L, translator);
        }
		
		
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// As with the other constructors, exactly one stack value is accepted, and any
				// other count falls through to the invalid-arguments error.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					AnimationInstancing.AnimationInstancing.MatProData gen_ret = new AnimationInstancing.AnimationInstancing.MatProData();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			} catch(System.Exception gen_e) {
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to AnimationInstancing.AnimationInstancing.MatProData constructor!");
            
        }
		
		
		
		
		
    }
}
