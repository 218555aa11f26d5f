/*
 * Exposes the LodInfo type, nested in AnimationInstancing.AnimationInstancing, to Lua through xLua
 * as a record of six fields with no methods. __Register binds each field name to a getter and a
 * setter, and installs __CreateInstance as the constructor. Each accessor finds the translator for
 * the calling state and takes the LodInfo from stack slot 1. It then either pushes the field's
 * value and returns 1, or stores the value from slot 2 and returns 0. One field is an integer. The
 * other five are arrays of Unity components or of the VertexCache and MaterialBlock types nested
 * in AnimationInstancingMgr. Exceptions inside any accessor become Lua errors.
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
    /// Holds only static handlers, and each one fetches its translator and target from the state it
    /// receives.
    /// </summary>
    public class AnimationInstancingAnimationInstancingLodInfoWrap 
    {
		public static void __Register(RealStatePtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(AnimationInstancing.AnimationInstancing.LodInfo);
			// The zero method count and the two counts of 6 match the six getter and six setter
			// registrations below. Keep them in step when fields change.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 6, 6);
			
			
			
			// The strings are the names Lua code uses, spelled exactly as the C# fields, including
			// the lowercase first letter.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "lodLevel", _g_get_lodLevel);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "skinnedMeshRenderer", _g_get_skinnedMeshRenderer);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "meshRenderer", _g_get_meshRenderer);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "meshFilter", _g_get_meshFilter);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "vertexCacheList", _g_get_vertexCacheList);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "materialBlockList", _g_get_materialBlockList);
			
			// Every getter name is registered again as a setter, so all six fields are writable
			// from Lua.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "lodLevel", _s_set_lodLevel);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "skinnedMeshRenderer", _s_set_skinnedMeshRenderer);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "meshRenderer", _s_set_meshRenderer);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "meshFilter", _s_set_meshFilter);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "vertexCacheList", _s_set_vertexCacheList);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "materialBlockList", _s_set_materialBlockList);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

		    // __CreateInstance becomes the constructor. No static getters or setters are
		    // registered.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            Utils.EndClassRegister(type, L, translator);
        }
		
		
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Accepts only a call with exactly one stack value. Any other count falls out of
				// the try and reaches the invalid-arguments error below.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					AnimationInstancing.AnimationInstancing.LodInfo gen_ret = new AnimationInstancing.AnimationInstancing.LodInfo();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			} catch(System.Exception gen_e) {
				// Any exception from lookup, construction or push is reported as "c# exception:"
				// followed by its text.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to AnimationInstancing.AnimationInstancing.LodInfo constructor!");
            
        }
		
		
		
		
		
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_lodLevel(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
                // lodLevel goes through xlua_pushinteger, the integer push, rather than the
                // lua_pushnumber used for floats.
                LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.lodLevel);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_skinnedMeshRenderer(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
                // Array fields are pushed with the general translator.Push. The getter returns 1
                // for that single value.
                translator.Push(L, gen_to_be_invoked.skinnedMeshRenderer);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_meshRenderer(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.meshRenderer);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_meshFilter(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.meshFilter);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_vertexCacheList(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
                // The elements of vertexCacheList are AnimationInstancingMgr.VertexCache, as the
                // matching setter's cast shows.
                translator.Push(L, gen_to_be_invoked.vertexCacheList);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_materialBlockList(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
                // The elements of materialBlockList are AnimationInstancingMgr.MaterialBlock,
                // pushed the same way as the other arrays.
                translator.Push(L, gen_to_be_invoked.materialBlockList);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_lodLevel(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
                // xlua_tointeger reads slot 2, and the cast stores the result in the int field.
                gen_to_be_invoked.lodLevel = (int)LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_skinnedMeshRenderer(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
				// GetObject is asked for exactly SkinnedMeshRenderer[], and the cast rejects any
				// other result with an exception that becomes a Lua error. The assignment replaces
				// the whole array reference rather than individual elements.
				gen_to_be_invoked.skinnedMeshRenderer = (UnityEngine.SkinnedMeshRenderer[])translator.GetObject(L, 2, typeof(UnityEngine.SkinnedMeshRenderer[]));
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_meshRenderer(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
				// Replaces the meshRenderer array with the MeshRenderer[] converted from slot 2.
				gen_to_be_invoked.meshRenderer = (UnityEngine.MeshRenderer[])translator.GetObject(L, 2, typeof(UnityEngine.MeshRenderer[]));
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_meshFilter(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
				// Replaces the meshFilter array with the MeshFilter[] converted from slot 2.
				gen_to_be_invoked.meshFilter = (UnityEngine.MeshFilter[])translator.GetObject(L, 2, typeof(UnityEngine.MeshFilter[]));
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_vertexCacheList(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
				// Expects the VertexCache array type nested in AnimationInstancingMgr, not a
				// LodInfo type.
				gen_to_be_invoked.vertexCacheList = (AnimationInstancing.AnimationInstancingMgr.VertexCache[])translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancingMgr.VertexCache[]));
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_materialBlockList(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    AnimationInstancing.AnimationInstancing.LodInfo gen_to_be_invoked = (AnimationInstancing.AnimationInstancing.LodInfo)translator.FastGetCSObj(L, 1);
				// Expects the MaterialBlock array type nested in AnimationInstancingMgr. This is
				// the last of the six setters.
				gen_to_be_invoked.materialBlockList = (AnimationInstancing.AnimationInstancingMgr.MaterialBlock[])translator.GetObject(L, 2, typeof(AnimationInstancing.AnimationInstancingMgr.MaterialBlock[]));
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
