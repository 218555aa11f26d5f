// Stand-in for XLua's LuaTable and LuaFunction references (written from their callers in src/).
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;

namespace XLua
{
    public abstract class LuaBase : IDisposable
    {
        protected readonly ObjectTranslator mTranslator;
        private DynValue mValue;

        internal LuaBase(ObjectTranslator translator, DynValue value)
        {
            mTranslator = translator;
            mValue = value;
        }

        internal DynValue Value
        {
            get
            {
                if (mValue == null)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return mValue;
            }
        }

        public virtual void Dispose()
        {
            mValue = null;
        }

        // Two references to the same Lua value are equal.
        public override bool Equals(object obj)
        {
            LuaBase other = obj as LuaBase;
            return other != null && other.mValue != null && mValue != null && other.mValue.Equals(mValue);
        }

        public override int GetHashCode()
        {
            return mValue == null ? 0 : mValue.GetHashCode();
        }
    }

    public class LuaTable : LuaBase
    {
        internal LuaTable(ObjectTranslator translator, DynValue value) : base(translator, value)
        {
        }

        public int Length
        {
            get { return Value.Table.Length; }
        }

        public T Get<T>(string key)
        {
            return Get<string, T>(key);
        }

        public TValue Get<TKey, TValue>(TKey key)
        {
            return (TValue)mTranslator.ToCs(mTranslator.RawIndex(Value, mTranslator.ToLua(key)), typeof(TValue));
        }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            value = Get<TKey, TValue>(key);
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            mTranslator.RawNewIndex(Value, mTranslator.ToLua(key), mTranslator.ToLua(value));
        }

        public override string ToString()
        {
            return "table: " + Value.Table.ReferenceID;
        }
    }

    public class LuaFunction : LuaBase
    {
        internal LuaFunction(ObjectTranslator translator, DynValue value) : base(translator, value)
        {
        }

        // Calls the function and returns its results (an empty array when it returns none); a Lua error raises LuaException.
        public object[] Call(params object[] args)
        {
            DynValue result = mTranslator.Call(Value, args);
            if (result.Type == DataType.Void)
            {
                return new object[0];
            }
            DynValue[] values = result.Type == DataType.Tuple ? result.Tuple : new[] { result };
            object[] objects = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                objects[i] = mTranslator.ToObject(values[i]);
            }
            return objects;
        }

        public void Action()
        {
            mTranslator.Call(Value, null);
        }

        public void Action<T>(T a)
        {
            mTranslator.Call(Value, new object[] { a });
        }

        public void Action<T1, T2>(T1 a1, T2 a2)
        {
            mTranslator.Call(Value, new object[] { a1, a2 });
        }

        public TResult Func<T, TResult>(T a)
        {
            return (TResult)mTranslator.ToCs(mTranslator.Call(Value, new object[] { a }), typeof(TResult));
        }

        public TResult Func<T1, T2, TResult>(T1 a1, T2 a2)
        {
            return (TResult)mTranslator.ToCs(mTranslator.Call(Value, new object[] { a1, a2 }), typeof(TResult));
        }

        public override string ToString()
        {
            return "function: " + Value.ReferenceID;
        }
    }
}
