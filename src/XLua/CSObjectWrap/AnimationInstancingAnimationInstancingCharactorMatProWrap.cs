/*
 * Exposes the CharactorMatPro type, nested in AnimationInstancing.AnimationInstancing, to Lua
 * through xLua. __Register runs against one Lua state. It binds the three method names and the
 * eight property names, each to a static handler, and installs __CreateInstance as the
 * constructor. Every handler follows the same path: it finds the ObjectTranslator for the calling
 * state, takes the target object from stack slot 1, reads any further arguments from later slots,
 * acts on the object and returns how many values it pushed back. A C# exception inside a handler
 * is caught and re-raised as a Lua error that carries the exception text.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using XLua;
using AnimationInstancing;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds only static members and keeps no state between calls, because every handler fetches
    /// its translator and target again from the Lua state it is given.
    /// </summary>
    public class AnimationInstancingAnimationInstancingCharactorMatProWrap 
    {
		/// <summary>
		/// Lua code can reach the type's members only after this has run for that state. The
		/// object-level part is opened and closed before the class-level part is opened.
		/// </summary>
		public static void __Register(RealStatePtr L)
		{
			// The translator is looked up from L, so the same handlers serve any Lua state that
			// has its own translator in the pool.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(AnimationInstancing.AnimationInstancing.CharactorMatPro);
			// The last three counts, 3, 8 and 8, match the three method, eight getter and eight
			// setter registrations that follow. Keep them in step when a member is added or
			// removed.
			Utils.BeginObjectRegister(type, L, translator, 0, 3, 8, 8);
			
			// The quoted strings are the names Lua code uses, so renaming the C# member does not
			// change what Lua calls here.
			Utils.RegisterFunc(L, Utils.OBJ_META_IDX, "SetFloatValue", _m_SetFloatValue);
			Utils.RegisterFunc(L, Utils.OBJ_META_IDX, "SetColorValue", _m_SetColorValue);
			Utils.RegisterFunc(L, Utils.OBJ_META_IDX, "CopyFrom", _m_CopyFrom);
			// Each of these eight names is also registered as a setter below, so every property is
			// both readable and writable from Lua.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "SheenVal", _g_get_SheenVal);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "ShadowColor", _g_get_ShadowColor);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "ShadowVal", _g_get_ShadowVal);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "MatcapColor", _g_get_MatcapColor);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "LevelUpVal", _g_get_LevelUpVal);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "LevelUpTint", _g_get_LevelUpTint);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "TeamTint", _g_get_TeamTint);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "TeamTintVal", _g_get_TeamTintVal);
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "SheenVal", _s_set_SheenVal);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "ShadowColor", _s_set_ShadowColor);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "ShadowVal", _s_set_ShadowVal);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "MatcapColor", _s_set_MatcapColor);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "LevelUpVal", _s_set_LevelUpVal);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "LevelUpTint", _s_set_LevelUpTint);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "TeamTint", _s_set_TeamTint);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "TeamTintVal", _s_set_TeamTintVal);
			
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

		    // __CreateInstance is passed in as the constructor, and the two zero counts match the
		    // absence of static getters and setters.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            Utils.EndClassRegister(type, L, translator);
        }
		
		
		/// <summary>
		/// MonoPInvokeCallback marks the static method as one that native Lua code calls back into,
		/// which ahead-of-time compiled platforms require.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Only a call with exactly one value on the stack is accepted. With any other
				// count the try block is left without returning, and the error below reports
				// invalid constructor arguments. For example, a Lua call with one extra argument
				// leaves two values on the stack and gets that error.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					AnimationInstancing.AnimationInstancing.CharactorMatPro gen_ret = new AnimationInstancing.AnimationInstancing.CharactorMatPro();
					// Pushes the new object and returns 1, the number of results handed back to
					// Lua.
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			} catch(System.Exception gen_e) {
				// Any exception from the lookup, construction or push becomes a Lua error whose
				// message is "c# exception:" followed by the exception's text.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            // Reached only when the argument-count check fails.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to AnimationInstancing.AnimationInstancing.CharactorMatPro constructor!");
            
        }
		
		
		
		
		
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_SetFloatValue(RealStatePtr L)
        {
            // Arguments arrive as stack slots: slot 1 is the target object, slot 2 the property
            // name and slot 3 the value. A call such as obj:SetFloatValue(name, 0.5) fills them in
            // that order.
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    // FastGetCSObj returns the object stored for slot 1, and the cast checks its type.
			    // An object of another type makes the cast throw, and the catch turns that into a
			    // Lua error.
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
            
                
                {
                    string __propName = LuaAPI.lua_tostring(L, 2);
                    // lua_tonumber yields a double, and gives 0 for a value Lua cannot convert to
                    // a number. Narrowing to float rounds the value, and a magnitude beyond float
                    // range, such as 1e40, becomes infinity.
                    float __value = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.SetFloatValue( __propName, __value );
                    
                    
                    
                    // Returns 0 because the call leaves no results for Lua.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_SetColorValue(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
            
                
                {
                    // The name is read from slot 2 in the same way as in SetFloatValue. Only the
                    // value's type differs.
                    string __propName = LuaAPI.lua_tostring(L, 2);
                    // Slot 3 is read into a UnityEngine.Color through the translator's Get
                    // overload, which fills an out parameter rather than returning the value.
                    UnityEngine.Color __value;translator.Get(L, 3, out __value);
                    
                    gen_to_be_invoked.SetColorValue( __propName, __value );
                    
                    
                    
                    // Returns 0 because the call leaves no results for Lua.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_CopyFrom(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
            
                
                {
                    // GetObject converts slot 2 to CharactorMatPro. The cast rejects a result of
                    // any other type with an exception that surfaces as a Lua error.
                    AnimationInstancing.AnimationInstancing.CharactorMatPro __org = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancing.CharactorMatPro));
                    
                    // CopyFrom is called on the object in slot 1 with the object in slot 2 as its
                    // argument, so obj:CopyFrom(other) acts on obj with other as input.
                    gen_to_be_invoked.CopyFrom( __org );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_SheenVal(RealStatePtr L)
        {
            // Getters receive only the object in slot 1, because the property name has already
            // been matched through the registration.
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // The float is pushed as a Lua number and widened to double without loss. The
                // return of 1 after the try counts that single result.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.SheenVal);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_ShadowColor(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Colors go through PushUnityEngineColor, the translator's Color-specific push,
                // rather than the general Push.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.ShadowColor);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_ShadowVal(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Same float push as SheenVal, with 1 returned for the one pushed value.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.ShadowVal);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_MatcapColor(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Same Color-specific push as ShadowColor.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.MatcapColor);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_LevelUpVal(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Pushes the float LevelUpVal as a Lua number.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.LevelUpVal);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_LevelUpTint(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Pushes LevelUpTint through the Color-specific push.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.LevelUpTint);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_TeamTint(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Pushes TeamTint through the Color-specific push.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.TeamTint);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_TeamTintVal(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Pushes the float TeamTintVal as a Lua number. This is the last of the eight
                // getters.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.TeamTintVal);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_SheenVal(RealStatePtr L)
        {
		    // Setters read the object from slot 1 and the new value from slot 2. They return 0
		    // because nothing is pushed back.
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // Uses the same conversion as SetFloatValue: a non-number stores 0, and a value
                // beyond float range stores infinity.
                gen_to_be_invoked.SheenVal = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_ShadowColor(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // The color is read into a local first because the Get overload delivers it
                // through an out parameter. Only then is it assigned to the property.
                UnityEngine.Color gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.ShadowColor = gen_value;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_ShadowVal(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // ShadowVal uses the same double-to-float conversion, with the same 0 and infinity
                // cases.
                gen_to_be_invoked.ShadowVal = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_MatcapColor(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                UnityEngine.Color gen_value;translator.Get(L, 2, out gen_value);
				// MatcapColor is filled from slot 2 through the same Color overload.
				gen_to_be_invoked.MatcapColor = gen_value;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_LevelUpVal(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // LevelUpVal uses the same double-to-float conversion.
                gen_to_be_invoked.LevelUpVal = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_LevelUpTint(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                UnityEngine.Color gen_value;translator.Get(L, 2, out gen_value);
				// LevelUpTint is filled from slot 2 through the same Color overload.
				gen_to_be_invoked.LevelUpTint = gen_value;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_TeamTint(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                UnityEngine.Color gen_value;translator.Get(L, 2, out gen_value);
				// TeamTint is filled from slot 2 through the same Color overload.
				gen_to_be_invoked.TeamTint = gen_value;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_TeamTintVal(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.CharactorMatPro gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.FastGetCSObj(L, 1);
                // TeamTintVal uses the same double-to-float conversion. This is the last of the
                // eight setters.
                gen_to_be_invoked.TeamTintVal = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
