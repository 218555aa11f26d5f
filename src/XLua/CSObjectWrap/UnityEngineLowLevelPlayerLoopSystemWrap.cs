/*
 * Exposes the UnityEngine.LowLevel.PlayerLoopSystem struct to Lua through xLua, so scripts can
 * construct one and read or write its five fields by name. __Register puts a getter and a setter
 * for each field on the object metatable, and a constructor on the class table. Each callback
 * finds the ObjectTranslator for the Lua state and copies the struct out of stack slot 1. It then
 * either pushes one field or assigns one field from slot 2. Getters return one Lua value and
 * setters return none, and any C# exception is turned into a Lua error.
 */
using System;
using UnityEngine.LowLevel;

namespace XLua.CSObjectWrap
{
public class UnityEngineLowLevelPlayerLoopSystemWrap
{
    public static void __Register(IntPtr L)
    {
        XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
        System.Type type = typeof(UnityEngine.LowLevel.PlayerLoopSystem);
        // The last two counts, 5 and 5, are the number of getters and setters registered below, so
        // adding or removing a field accessor means changing them too.
        XLua.Utils.BeginObjectRegister(type, L, translator, 0, 0, 5, 5);

        // Lua reads such as obj.type are dispatched by field name to these getters.
        XLua.Utils.RegisterFunc(L, XLua.Utils.GETTER_IDX, "type", _g_get_type);
        XLua.Utils.RegisterFunc(L, XLua.Utils.GETTER_IDX, "subSystemList", _g_get_subSystemList);
        XLua.Utils.RegisterFunc(L, XLua.Utils.GETTER_IDX, "updateDelegate", _g_get_updateDelegate);
        XLua.Utils.RegisterFunc(L, XLua.Utils.GETTER_IDX, "updateFunction", _g_get_updateFunction);
        XLua.Utils.RegisterFunc(L, XLua.Utils.GETTER_IDX, "loopConditionFunction", _g_get_loopConditionFunction);
        
		// Lua assignments such as obj.type = x are dispatched by field name to these setters.
		XLua.Utils.RegisterFunc(L, XLua.Utils.SETTER_IDX, "type", _s_set_type);
        XLua.Utils.RegisterFunc(L, XLua.Utils.SETTER_IDX, "subSystemList", _s_set_subSystemList);
        XLua.Utils.RegisterFunc(L, XLua.Utils.SETTER_IDX, "updateDelegate", _s_set_updateDelegate);
        XLua.Utils.RegisterFunc(L, XLua.Utils.SETTER_IDX, "updateFunction", _s_set_updateFunction);
        XLua.Utils.RegisterFunc(L, XLua.Utils.SETTER_IDX, "loopConditionFunction", _s_set_loopConditionFunction);
        
        // The nulls mean nothing beyond the field accessors is attached to instances.
        XLua.Utils.EndObjectRegister(type, L, translator, null, null,
            null, null, null);

        // __CreateInstance becomes the constructor that runs when Lua calls the class table.
        XLua.Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
        
		
		
        XLua.Utils.EndClassRegister(type, L, translator);
    }

    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int __CreateInstance(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
            // Exactly one stack value is accepted, so the constructor takes no user arguments. Any
            // other count skips this branch and reaches the invalid-arguments error at the end.
            if(XLua.LuaDLL.Lua.lua_gettop(L) == 1)
            {
				
				// The pushed struct is default-initialised: reference fields are null and pointer
				// fields are zero.
				translator.Push(L, new UnityEngine.LowLevel.PlayerLoopSystem());
			
                return 1;
            }
        }
        catch(System.Exception e)
        {
            // The whole exception text, including its stack trace, goes into the Lua error
            // message.
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
        }
        
        return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to UnityEngine.LowLevel.PlayerLoopSystem constructor!");
    }

    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _g_get_type(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			// Slot 1 holds the instance. Because PlayerLoopSystem is a struct, gen_to_be_invoked
			// is a local copy of it rather than a reference.
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
            translator.Push(L, gen_to_be_invoked.type);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _g_get_subSystemList(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
            translator.Push(L, gen_to_be_invoked.subSystemList);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _g_get_updateDelegate(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
            // The stored delegate is pushed through the translator, so Lua receives a callable
            // object wrapping it.
            translator.Push(L, gen_to_be_invoked.updateDelegate);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _g_get_updateFunction(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
            // updateFunction is a raw pointer, so it is pushed as light userdata and Lua sees an
            // opaque value. The translator is not used here.
            XLua.LuaDLL.Lua.lua_pushlightuserdata(L, gen_to_be_invoked.updateFunction);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _g_get_loopConditionFunction(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
            // The same raw-pointer handling as updateFunction applies to this field.
            XLua.LuaDLL.Lua.lua_pushlightuserdata(L, gen_to_be_invoked.loopConditionFunction);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _s_set_type(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
			// Slot 2 holds the new value, converted by the translator to System.Type before it is
			// assigned to the local copy.
			gen_to_be_invoked.type = (System.Type)translator.GetObject(L, 2, typeof(System.Type));
            
			// The assignment changed only the local copy. Update writes that copy back into the
			// Lua-side instance in slot 1, and without it the Lua object would keep its old field
			// value.
			translator.Update(L, 1, gen_to_be_invoked);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _s_set_subSystemList(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
			// The new value is converted to a PlayerLoopSystem array; each element is itself a
			// struct copy.
			gen_to_be_invoked.subSystemList = (UnityEngine.LowLevel.PlayerLoopSystem[])translator.GetObject(L, 2, typeof(UnityEngine.LowLevel.PlayerLoopSystem[]));
            
			translator.Update(L, 1, gen_to_be_invoked);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _s_set_updateDelegate(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
			// GetDelegate turns the Lua value in slot 2 into an UpdateFunction delegate, so a Lua
			// function can serve as the update callback.
			gen_to_be_invoked.updateDelegate = translator.GetDelegate<UnityEngine.LowLevel.PlayerLoopSystem.UpdateFunction>(L, 2);
            
			translator.Update(L, 1, gen_to_be_invoked);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _s_set_updateFunction(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
			// lua_touserdata returns the pointer inside a userdata or light userdata value. For
			// any other value type it returns a null pointer, so the field becomes IntPtr.Zero.
			gen_to_be_invoked.updateFunction = XLua.LuaDLL.Lua.lua_touserdata(L, 2);
		    
			translator.Update(L, 1, gen_to_be_invoked);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
    }
    
    [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
    static int _s_set_loopConditionFunction(IntPtr L)
    {
        try {
            XLua.ObjectTranslator translator = XLua.ObjectTranslatorPool.Instance.Find(L);
			UnityEngine.LowLevel.PlayerLoopSystem gen_to_be_invoked;translator.Get(L, 1, out gen_to_be_invoked);
			// The same conversion as in _s_set_updateFunction applies: a value in slot 2 that is
			// not userdata stores IntPtr.Zero.
			gen_to_be_invoked.loopConditionFunction = XLua.LuaDLL.Lua.lua_touserdata(L, 2);
		    
			translator.Update(L, 1, gen_to_be_invoked);
        } catch(System.Exception gen_e) {
            return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
        }
        // Setters push nothing, so the count of return values is zero.
        return 0;
    }
}
}
