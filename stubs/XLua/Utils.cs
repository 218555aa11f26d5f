// Stand-in for XLua's wrap registration helpers (written from the generated wraps in src/XLua/CSObjectWrap).
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using XLua.LuaDLL;

namespace XLua
{
    public static class Utils
    {
        // Slots of the tables a registration fills: object phase -4 meta, -3 methods, -2 getters, -1 setters;
        // class phase -4 (and -3) class functions, -2 static getters, -1 static setters.
        public const int OBJ_META_IDX = -4;
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;

        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int metaCount, int methodCount,
            int getterCount, int setterCount, int typeId = -1)
        {
            translator.BeginRegister(type, false);
        }

        /// <summary>
        /// The body is empty in this stub, whereas XLua's EndObjectRegister builds the __index and
        /// __newindex handlers from the registered getters, setters, indexers and base type and
        /// sets them on the type's metatable.
        /// </summary>
        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer,
            lua_CSFunction csNewIndexer, Type baseType, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
        }

        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int classFieldCount,
            int staticGetterCount, int staticSetterCount)
        {
            ObjectTranslatorPool.Instance.Find(L).BeginRegister(type, true).Creator = creator;
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            translator.Registering = null;
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            translator.Registering.Table(translator.RegisteringClass, idx)[name] = func;
        }

        /// <summary>
        /// The idx argument is ignored in this stub and every object goes into ClassFields, whereas
        /// XLua stores the value in the table at slot idx under the given name.
        /// </summary>
        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            translator.Registering.ClassFields[name] = translator.ToLua(obj);
        }
    }

    // The members a generated wrap registered for one type.
    internal class TypeWrap
    {
        public lua_CSFunction Creator;
        public readonly Dictionary<string, lua_CSFunction> Meta = new Dictionary<string, lua_CSFunction>();
        public readonly Dictionary<string, lua_CSFunction> Methods = new Dictionary<string, lua_CSFunction>();
        public readonly Dictionary<string, lua_CSFunction> Getters = new Dictionary<string, lua_CSFunction>();
        public readonly Dictionary<string, lua_CSFunction> Setters = new Dictionary<string, lua_CSFunction>();
        public readonly Dictionary<string, lua_CSFunction> ClassFuncs = new Dictionary<string, lua_CSFunction>();
        public readonly Dictionary<string, lua_CSFunction> StaticGetters = new Dictionary<string, lua_CSFunction>();
        public readonly Dictionary<string, lua_CSFunction> StaticSetters = new Dictionary<string, lua_CSFunction>();
        public readonly Dictionary<string, DynValue> ClassFields = new Dictionary<string, DynValue>();

        public Dictionary<string, lua_CSFunction> Table(bool classPhase, int idx)
        {
            switch (idx)
            {
                case Utils.GETTER_IDX: return classPhase ? StaticGetters : Getters;
                case Utils.SETTER_IDX: return classPhase ? StaticSetters : Setters;
                case Utils.METHOD_IDX: return classPhase ? ClassFuncs : Methods;
                default: return classPhase ? ClassFuncs : Meta;
            }
        }
    }
}
