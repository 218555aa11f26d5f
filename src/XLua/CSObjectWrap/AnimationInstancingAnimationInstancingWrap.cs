/*
 * Exposes AnimationInstancing.AnimationInstancing to Lua through xLua. __Register fills
 * per-instance method, getter and setter tables and installs __CreateInstance as the class
 * constructor; every other static function is a lua_CSFunction callback that Lua invokes by name.
 * Each callback looks up the ObjectTranslator for the calling Lua state, takes the target instance
 * from stack slot 1 and any arguments from the slots after it, forwards to the C# member, and
 * pushes a result when there is one. The int each callback returns is the number of values it left
 * for Lua. Every callback catches C# exceptions and turns them into Lua errors carrying the
 * exception text, and PlayAnimation and CrossFade choose a C# overload by inspecting the Lua types
 * of their arguments.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using System.Collections.Generic;
using UnityEngine;
using AnimationInstancing;
using XLua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds no state of its own: all members are static and receive only the Lua state, so the
    /// same callbacks serve every Lua state that registers this type.
    /// </summary>
    public class AnimationInstancingAnimationInstancingWrap
    {
        /// <summary>
        /// Must run for a Lua state before scripts in that state use the type. It builds the
        /// instance-side tables first and the class table second, and each group of RegisterFunc
        /// calls writes into a different table that BeginObjectRegister left on the stack.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
			// Each Lua state has its own translator, so it is looked up from L here instead of
			// being kept in a field.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L); 
			System.Type type = typeof(AnimationInstancing.AnimationInstancing);
			// The three 23s equal the number of RegisterFunc calls in the method, getter and
			// setter groups below. Keep the matching count in step when a member is added or
			// removed.
			Utils.BeginObjectRegister(type, L, translator, 0, 23, 23, 23, -1);
			
			
			// Stack index -3 is the method table. Each entry maps a Lua-visible name to its
			// callback, and the callback expects the instance as its first argument, as in a colon
			// call like obj:Pause().
			Utils.RegisterFunc(L, -3, "UpdateProperties", _m_UpdateProperties);
			Utils.RegisterFunc(L, -3, "SetMaterialFloat", _m_SetMaterialFloat);
			Utils.RegisterFunc(L, -3, "SetMaterialColor", _m_SetMaterialColor);
			Utils.RegisterFunc(L, -3, "RestoreMaterial", _m_RestoreMaterial);
			Utils.RegisterFunc(L, -3, "IsLoop", _m_IsLoop);
			Utils.RegisterFunc(L, -3, "IsPause", _m_IsPause);
			Utils.RegisterFunc(L, -3, "Dispose", _m_Dispose);
			Utils.RegisterFunc(L, -3, "InitializeAnimation", _m_InitializeAnimation);
			Utils.RegisterFunc(L, -3, "Prepare", _m_Prepare);
			Utils.RegisterFunc(L, -3, "PlayAnimation", _m_PlayAnimation);
			Utils.RegisterFunc(L, -3, "CrossFade", _m_CrossFade);
			Utils.RegisterFunc(L, -3, "Pause", _m_Pause);
			Utils.RegisterFunc(L, -3, "Resume", _m_Resume);
			Utils.RegisterFunc(L, -3, "Stop", _m_Stop);
			Utils.RegisterFunc(L, -3, "IsPlaying", _m_IsPlaying);
			Utils.RegisterFunc(L, -3, "IsReady", _m_IsReady);
			Utils.RegisterFunc(L, -3, "GetCurrentAnimationInfo", _m_GetCurrentAnimationInfo);
			Utils.RegisterFunc(L, -3, "GetPreAnimationInfo", _m_GetPreAnimationInfo);
			Utils.RegisterFunc(L, -3, "UpdateAnimation", _m_UpdateAnimation);
			Utils.RegisterFunc(L, -3, "UpdateLod", _m_UpdateLod);
			Utils.RegisterFunc(L, -3, "Attach", _m_Attach);
			Utils.RegisterFunc(L, -3, "Deattach", _m_Deattach);
			Utils.RegisterFunc(L, -3, "GetAnimationCount", _m_GetAnimationCount);
			
			// Stack index -2 is the getter table, so reading obj.visible in Lua runs
			// _g_get_visible with obj in slot 1.
			Utils.RegisterFunc(L, -2, "visible", _g_get_visible);
			Utils.RegisterFunc(L, -2, "parentInstance", _g_get_parentInstance);
			Utils.RegisterFunc(L, -2, "Mode", _g_get_Mode);
			Utils.RegisterFunc(L, -2, "m_ChaMatPro", _g_get_m_ChaMatPro);
			Utils.RegisterFunc(L, -2, "m_ChaMatProData", _g_get_m_ChaMatProData);
			Utils.RegisterFunc(L, -2, "worldTransform", _g_get_worldTransform);
			Utils.RegisterFunc(L, -2, "LoadAnimationName", _g_get_LoadAnimationName);
			Utils.RegisterFunc(L, -2, "boundingSpere", _g_get_boundingSpere);
			Utils.RegisterFunc(L, -2, "playSpeed", _g_get_playSpeed);
			Utils.RegisterFunc(L, -2, "shadowCastingMode", _g_get_shadowCastingMode);
			Utils.RegisterFunc(L, -2, "receiveShadow", _g_get_receiveShadow);
			Utils.RegisterFunc(L, -2, "layer", _g_get_layer);
			Utils.RegisterFunc(L, -2, "applyRootMotion", _g_get_applyRootMotion);
			Utils.RegisterFunc(L, -2, "bonePerVertex", _g_get_bonePerVertex);
			Utils.RegisterFunc(L, -2, "curFrame", _g_get_curFrame);
			Utils.RegisterFunc(L, -2, "preAniFrame", _g_get_preAniFrame);
			Utils.RegisterFunc(L, -2, "aniIndex", _g_get_aniIndex);
			Utils.RegisterFunc(L, -2, "preAniIndex", _g_get_preAniIndex);
			Utils.RegisterFunc(L, -2, "aniTextureIndex", _g_get_aniTextureIndex);
			Utils.RegisterFunc(L, -2, "transitionProgress", _g_get_transitionProgress);
			Utils.RegisterFunc(L, -2, "aniInfo", _g_get_aniInfo);
			Utils.RegisterFunc(L, -2, "lodInfo", _g_get_lodInfo);
			Utils.RegisterFunc(L, -2, "lodLevel", _g_get_lodLevel);
			
			// Stack index -1 is the setter table. It uses the same 23 names as the getters, so
			// every exposed field is both readable and writable from Lua, and an assignment passes
			// the new value in slot 2.
			Utils.RegisterFunc(L, -1, "visible", _s_set_visible);
			Utils.RegisterFunc(L, -1, "parentInstance", _s_set_parentInstance);
			Utils.RegisterFunc(L, -1, "Mode", _s_set_Mode);
			Utils.RegisterFunc(L, -1, "m_ChaMatPro", _s_set_m_ChaMatPro);
			Utils.RegisterFunc(L, -1, "m_ChaMatProData", _s_set_m_ChaMatProData);
			Utils.RegisterFunc(L, -1, "worldTransform", _s_set_worldTransform);
			Utils.RegisterFunc(L, -1, "LoadAnimationName", _s_set_LoadAnimationName);
			Utils.RegisterFunc(L, -1, "boundingSpere", _s_set_boundingSpere);
			Utils.RegisterFunc(L, -1, "playSpeed", _s_set_playSpeed);
			Utils.RegisterFunc(L, -1, "shadowCastingMode", _s_set_shadowCastingMode);
			Utils.RegisterFunc(L, -1, "receiveShadow", _s_set_receiveShadow);
			Utils.RegisterFunc(L, -1, "layer", _s_set_layer);
			Utils.RegisterFunc(L, -1, "applyRootMotion", _s_set_applyRootMotion);
			Utils.RegisterFunc(L, -1, "bonePerVertex", _s_set_bonePerVertex);
			Utils.RegisterFunc(L, -1, "curFrame", _s_set_curFrame);
			Utils.RegisterFunc(L, -1, "preAniFrame", _s_set_preAniFrame);
			Utils.RegisterFunc(L, -1, "aniIndex", _s_set_aniIndex);
			Utils.RegisterFunc(L, -1, "preAniIndex", _s_set_preAniIndex);
			Utils.RegisterFunc(L, -1, "aniTextureIndex", _s_set_aniTextureIndex);
			Utils.RegisterFunc(L, -1, "transitionProgress", _s_set_transitionProgress);
			Utils.RegisterFunc(L, -1, "aniInfo", _s_set_aniInfo);
			Utils.RegisterFunc(L, -1, "lodInfo", _s_set_lodInfo);
			Utils.RegisterFunc(L, -1, "lodLevel", _s_set_lodLevel);
            
			// Closes the instance registration and passes null for each extra handler. It has to
			// come after every RegisterFunc call aimed at the three tables above, because those
			// calls address the tables by their stack positions.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Opens the class-level table and makes __CreateInstance the function that runs when
		    // Lua calls the type to build an object.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			// No static fields or methods of the type are registered between the begin and end
			// calls.
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Supports only the argument-free constructor. Any other stack size skips the if block and
        /// ends in the invalid-arguments error at the bottom.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// One value on the stack is what a constructor call with no user arguments leaves.
				// With extra arguments the test fails and control falls through to the error
				// return.
				if(LuaAPI.lua_gettop(L) == 1)
				{
					
					AnimationInstancing.AnimationInstancing __cl_gen_ret = new AnimationInstancing.AnimationInstancing();
					// Push wraps the new object for Lua, and returning 1 tells Lua that the call
					// produced one result.
					translator.Push(L, __cl_gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception __gen_e) {
				// An exception thrown by the constructor becomes a Lua error whose message is the
				// "c# exception:" prefix followed by the exception's ToString text.
				return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
			}
            
            // Reached only when the stack-size test fails, because both the success path and the
            // exception path return earlier.
            return LuaAPI.luaL_error(L, "invalid arguments to AnimationInstancing.AnimationInstancing constructor!");
            
        }
        
		
        
		
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
		
		
		
		
        
        /// <summary>
        /// Expects the instance in slot 1 and then data, aniIndex, textureIndex and bonePerVertex
        /// in slots 2 to 5. Neither the count nor the types are checked, so a missing argument is
        /// read from an empty slot and does not raise the invalid-arguments error.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_UpdateProperties(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                // FastGetCSObj maps the userdata in slot 1 back to its C# object, which is the
                // self of a colon call. The cast throws if that slot holds a different type, and
                // the catch below reports the exception as a Lua error.
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                // The target type is passed to GetObject so the translator can convert the Lua
                // value to InstanceData before the cast.
                AnimationInstancing.AnimationInstancingMgr.InstanceData data = (AnimationInstancing.AnimationInstancingMgr.InstanceData)translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancingMgr.InstanceData));
                // The three integers are read in slot order, so Lua callers must pass them in the
                // same order as the C# parameters.
                int aniIndex = LuaAPI.xlua_tointeger(L, 3);
                int textureIndex = LuaAPI.xlua_tointeger(L, 4);
                int bonePerVertex = LuaAPI.xlua_tointeger(L, 5);
                
                gen_to_be_invoked.UpdateProperties( data, aniIndex, textureIndex, bonePerVertex );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Returns 0 because UpdateProperties has no result to push back to Lua.
            return 0;
        }
        
        /// <summary>
        /// Forwards two strings and a number. In Lua, lua_tostring also accepts a number in slots 2
        /// and 3 and yields its text form, so 5 arrives as "5".
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetMaterialFloat(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                string propertyName = LuaAPI.lua_tostring(L, 2);
                string name = LuaAPI.lua_tostring(L, 3);
                // Lua numbers are doubles, so the cast to float rounds. For example, 0.1 from Lua
                // arrives as the nearest float, about 0.100000001. A non-numeric value in slot 4
                // reads as 0 under standard Lua rules.
                float value = (float)LuaAPI.lua_tonumber(L, 4);
                
                gen_to_be_invoked.SetMaterialFloat( propertyName, name, value );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Uses the same slot layout as SetMaterialFloat, except that slot 4 carries a
        /// UnityEngine.Color.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetMaterialColor(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                string propertyName = LuaAPI.lua_tostring(L, 2);
                string name = LuaAPI.lua_tostring(L, 3);
                // Color is a struct, so it is filled through translator.Get into an out variable
                // and not fetched with GetObject and a cast.
                UnityEngine.Color value;translator.Get(L, 4, out value);
                
                gen_to_be_invoked.SetMaterialColor( propertyName, name, value );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads only the instance. Any extra Lua arguments are left on the stack and ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RestoreMaterial(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.RestoreMaterial(  );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Pushes the C# bool as a Lua boolean and returns 1, so Lua receives it as the single
        /// result of obj:IsLoop().
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsLoop(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    bool gen_ret = gen_to_be_invoked.IsLoop(  );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Same shape as IsLoop: one boolean result handed back to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsPause(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    bool gen_ret = gen_to_be_invoked.IsPause(  );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Forwards to the instance's Dispose with no arguments and returns nothing to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Dispose(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.Dispose(  );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Hands the bool returned by InitializeAnimation back to Lua, so a script can branch on
        /// whether it succeeded.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_InitializeAnimation(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    bool gen_ret = gen_to_be_invoked.InitializeAnimation(  );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Reads a List of AnimationInfo from slot 2 and an ExtraBoneInfo from slot 3, letting the
        /// translator convert each one to the requested type before the cast.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Prepare(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                // The generic list type is passed explicitly so the translator knows which
                // collection type to produce from the Lua value.
                System.Collections.Generic.List<AnimationInstancing.AnimationInfo> animationList = (System.Collections.Generic.List<AnimationInstancing.AnimationInfo>)translator.GetObject(L, 2, typeof(System.Collections.Generic.List<AnimationInstancing.AnimationInfo>));
                AnimationInstancing.ExtraBoneInfo extraInfo = (AnimationInstancing.ExtraBoneInfo)translator.GetObject(L, 3, typeof(AnimationInstancing.ExtraBoneInfo));
                
                gen_to_be_invoked.Prepare( animationList, extraInfo );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Chooses between the index overload and the name overload of PlayAnimation from the Lua
        /// type of slot 2. Exactly two stack values are accepted: the instance and one argument.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_PlayAnimation(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The number test runs first, so any Lua number selects the int overload. A
                // numeric string such as "3" has type string and goes to the name overload.
                if(gen_param_count == 2 && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER)
                {
                    // The Lua number is converted to an int and used as the animation index.
                    int animationIndex = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.PlayAnimation( animationIndex );
                    
                    
                    
                    // Returns at once so that the string branch below is never also tried for the
                    // same call.
                    return 0;
                }
                if(gen_param_count == 2)
                {
                    // nil is accepted here as well, so obj:PlayAnimation(nil) reaches the name
                    // overload with a null name.
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        string animationName = LuaAPI.lua_tostring(L, 2);
                        
                        gen_to_be_invoked.PlayAnimation( animationName );
                        
                        
                        
                        return 0;
                    }
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when the stack does not hold exactly two values, or when slot 2 is not a
            // number, a string or nil (for example a table or a boolean).
            return LuaAPI.luaL_error(L, "invalid arguments to AnimationInstancing.AnimationInstancing.PlayAnimation!");
            
        }
        
        /// <summary>
        /// Chooses an overload the same way PlayAnimation does, but needs three stack values: the
        /// instance, an index or a name, and a fade length that must be a Lua number in both cases.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CrossFade(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // A numeric slot 2 selects the int overload. For example, obj:CrossFade(2, 0.3)
                // calls CrossFade(2, 0.3f).
                if(gen_param_count == 3
                    && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER&& LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TNUMBER)
                {
                    int animationIndex = LuaAPI.xlua_tointeger(L, 2);
                    // The fade length is narrowed from double to float before the call.
                    float fadeLength = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.CrossFade( animationIndex, fadeLength );
                    
                    
                    
                    return 0;
                }
                // Second candidate: a string or nil in slot 2, still with a numeric slot 3.
                if(gen_param_count == 3
                    && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)&& LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TNUMBER)
                {
                    string animationName = LuaAPI.lua_tostring(L, 2);
                    float fadeLength = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.CrossFade( animationName, fadeLength );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when the count is not 3 or neither branch matched. A quoted fade length such
            // as obj:CrossFade(1, "0.3") lands here, because its slot 3 has type string and not
            // number.
            return LuaAPI.luaL_error(L, "invalid arguments to AnimationInstancing.AnimationInstancing.CrossFade!");
            
        }
        
        /// <summary>
        /// Reads only the instance and returns no values to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Pause(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.Pause(  );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads only the instance and returns no values to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Resume(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.Resume(  );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads only the instance and returns no values to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Stop(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.Stop(  );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Returns one Lua boolean taken from IsPlaying.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsPlaying(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    bool gen_ret = gen_to_be_invoked.IsPlaying(  );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Returns one Lua boolean taken from IsReady.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsReady(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    bool gen_ret = gen_to_be_invoked.IsReady(  );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the returned AnimationInfo through the translator, which decides how to represent
        /// it in Lua based on its type.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetCurrentAnimationInfo(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    AnimationInstancing.AnimationInfo gen_ret = gen_to_be_invoked.GetCurrentAnimationInfo(  );
                    translator.Push(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Same as GetCurrentAnimationInfo, but returns the result of GetPreAnimationInfo.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetPreAnimationInfo(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    AnimationInstancing.AnimationInfo gen_ret = gen_to_be_invoked.GetPreAnimationInfo(  );
                    translator.Push(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Reads only the instance and calls UpdateAnimation. A script that drives the animation
        /// from Lua has to call this itself each time it wants an update.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_UpdateAnimation(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.UpdateAnimation(  );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads a Vector3 position from slot 2 and passes it to UpdateLod.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_UpdateLod(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                // Vector3 is a struct, so it is filled through translator.Get instead of being
                // cast from GetObject.
                UnityEngine.Vector3 pos;translator.Get(L, 2, out pos);
                
                gen_to_be_invoked.UpdateLod( pos );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Slot 2 is the bone name and slot 3 is the AnimationInstancing to attach to. Both are
        /// taken from Lua without any count or type check.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Attach(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                string bone = LuaAPI.lua_tostring(L, 2);
                // The target is converted with GetObject and cast. If the value cannot be cast to
                // AnimationInstancing, the cast throws and the catch reports it as a Lua error.
                AnimationInstancing.AnimationInstancing attachTo = (AnimationInstancing.AnimationInstancing)translator.GetObject(L, 3, typeof(AnimationInstancing.AnimationInstancing));
                
                gen_to_be_invoked.Attach( bone, attachTo );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Takes the other AnimationInstancing from slot 2 and passes it to Deattach. The instance
        /// being called stays in slot 1, as it does in Attach.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Deattach(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                AnimationInstancing.AnimationInstancing attachTomaster = (AnimationInstancing.AnimationInstancing)translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancing));
                
                gen_to_be_invoked.Deattach( attachTomaster );
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Pushes the int result with xlua_pushinteger, so Lua receives it as an integer and not as
        /// a float.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetAnimationCount(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                
                    int gen_ret = gen_to_be_invoked.GetAnimationCount(  );
                    LuaAPI.xlua_pushinteger(L, gen_ret);
                
                
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        /// <summary>
        /// Getter for visible. Like every getter below, it takes the instance from slot 1, pushes
        /// one value and returns 1 on success.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_visible(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushboolean(L, gen_to_be_invoked.visible);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes parentInstance through the translator, so Lua gets an object that carries the
        /// same methods and fields registered above.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_parentInstance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.parentInstance);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Mode is a UnityEngine.WrapMode and goes through translator.Push; its setter reads it
        /// back with translator.Get.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Mode(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.Mode);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes m_ChaMatPro through the translator. Its setter converts the incoming value back
        /// to AnimationInstancing.CharactorMatPro.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_m_ChaMatPro(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.m_ChaMatPro);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes m_ChaMatProData. Its setter expects an AnimationInstancingMgr.CharactorMPBData.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_m_ChaMatProData(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.m_ChaMatProData);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the Transform object stored in worldTransform.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_worldTransform(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.worldTransform);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes LoadAnimationName with lua_pushstring, so Lua sees it as a string.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_LoadAnimationName(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushstring(L, gen_to_be_invoked.LoadAnimationName);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the BoundingSphere struct through the translator; its setter reads it back with
        /// translator.Get.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_boundingSpere(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.boundingSpere);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// lua_pushnumber widens the float to a double, so a playSpeed of 0.1f reads in Lua as
        /// about 0.100000001.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_playSpeed(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushnumber(L, gen_to_be_invoked.playSpeed);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the ShadowCastingMode value through the translator.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_shadowCastingMode(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.shadowCastingMode);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes receiveShadow as a Lua boolean.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_receiveShadow(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushboolean(L, gen_to_be_invoked.receiveShadow);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes layer as a Lua integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_layer(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.layer);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes applyRootMotion as a Lua boolean.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_applyRootMotion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushboolean(L, gen_to_be_invoked.applyRootMotion);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes bonePerVertex as a Lua integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_bonePerVertex(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.bonePerVertex);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// curFrame is pushed as a number, so fractional frames such as 12.5 reach Lua unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_curFrame(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushnumber(L, gen_to_be_invoked.curFrame);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes preAniFrame as a number, in the same way as curFrame.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_preAniFrame(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushnumber(L, gen_to_be_invoked.preAniFrame);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes aniIndex as a Lua integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_aniIndex(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.aniIndex);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes preAniIndex as a Lua integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_preAniIndex(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.preAniIndex);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes aniTextureIndex as a Lua integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_aniTextureIndex(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.aniTextureIndex);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes transitionProgress as a number, widened from float to double.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_transitionProgress(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.lua_pushnumber(L, gen_to_be_invoked.transitionProgress);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the aniInfo list through the translator.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_aniInfo(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.aniInfo);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the lodInfo array through the translator.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_lodInfo(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    translator.Push(L, gen_to_be_invoked.lodInfo);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes lodLevel as a Lua integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_lodLevel(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                    LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.lodLevel);
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        /// <summary>
        /// Setter for visible: the new value is in slot 2. Under Lua rules lua_toboolean turns nil
        /// and false into false and any other value, including 0 and the empty table, into true.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_visible(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.visible = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Converts slot 2 to an AnimationInstancing with GetObject before storing it as
        /// parentInstance.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_parentInstance(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.parentInstance = (AnimationInstancing.AnimationInstancing)translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancing));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// WrapMode is read into a local through translator.Get and then assigned to Mode.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_Mode(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                UnityEngine.WrapMode gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.Mode = gen_value;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The value in slot 2 is converted to AnimationInstancing.CharactorMatPro and stored as
        /// m_ChaMatPro.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_m_ChaMatPro(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.m_ChaMatPro = (AnimationInstancing.AnimationInstancing.CharactorMatPro)translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancing.CharactorMatPro));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The value in slot 2 is converted to AnimationInstancingMgr.CharactorMPBData and stored
        /// as m_ChaMatProData.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_m_ChaMatProData(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.m_ChaMatProData = (AnimationInstancing.AnimationInstancingMgr.CharactorMPBData)translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancingMgr.CharactorMPBData));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The value in slot 2 is converted to a Transform and stored as worldTransform.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_worldTransform(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.worldTransform = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// A Lua number assigned here is stored as its text form, because lua_tostring converts
        /// numbers to strings.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_LoadAnimationName(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.LoadAnimationName = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The BoundingSphere struct is read into a local through translator.Get and then assigned.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_boundingSpere(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                UnityEngine.BoundingSphere gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.boundingSpere = gen_value;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The double from Lua is narrowed to float, so playSpeed = 0.1 stores about 0.100000001.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_playSpeed(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.playSpeed = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The ShadowCastingMode is read through translator.Get and then assigned.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_shadowCastingMode(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                UnityEngine.Rendering.ShadowCastingMode gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.shadowCastingMode = gen_value;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Uses the same truthiness rules as the visible setter, so receiveShadow = 0 stores true.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_receiveShadow(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.receiveShadow = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads slot 2 as an integer for layer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_layer(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.layer = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Uses the same truthiness rules as the visible setter.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_applyRootMotion(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.applyRootMotion = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads slot 2 as an integer for bonePerVertex.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_bonePerVertex(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.bonePerVertex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Stores a float, so a fractional value such as 12.5 is kept and not rounded to a whole
        /// frame.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_curFrame(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.curFrame = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Narrows the Lua number to float for preAniFrame.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_preAniFrame(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.preAniFrame = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads slot 2 as an integer for aniIndex.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_aniIndex(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.aniIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads slot 2 as an integer for preAniIndex.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_preAniIndex(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.preAniIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads slot 2 as an integer for aniTextureIndex.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_aniTextureIndex(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.aniTextureIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Narrows the Lua number to float for transitionProgress.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_transitionProgress(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.transitionProgress = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Replaces aniInfo with whatever list the translator produces from slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_aniInfo(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.aniInfo = (System.Collections.Generic.List<AnimationInstancing.AnimationInfo>)translator.GetObject(L, 2, typeof(System.Collections.Generic.List<AnimationInstancing.AnimationInfo>));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Replaces lodInfo with the LodInfo array converted from slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_lodInfo(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.lodInfo = (AnimationInstancing.AnimationInstancing.LodInfo[])translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancing.LodInfo[]));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Reads slot 2 as an integer for lodLevel.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_lodLevel(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				AnimationInstancing.AnimationInstancing gen_to_be_invoked = (AnimationInstancing.AnimationInstancing)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.lodLevel = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
    }
}
