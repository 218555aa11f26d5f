// Stand-in for the game framework's core types: references and their pool, event args, actions, Utility (written from their callers in src/).
using System;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace GameFramework
{
    public interface IReference
    {
        void Clear();
    }

    /// <summary>
    /// One pool per concrete type. Release clears the reference and keeps it for the next Acquire;
    /// a reference already in its pool is not added twice.
    /// </summary>
    public static class ReferencePool
    {
        private sealed class Pool
        {
            /// <summary>
            /// This stack hands back the reference released last, whereas the framework's pool
            /// keeps a queue and hands back the oldest.
            /// </summary>
            public readonly Stack<IReference> Free = new Stack<IReference>();
            public readonly HashSet<IReference> Members = new HashSet<IReference>(ReferenceEqualityComparer.Instance);
        }

        private static readonly Dictionary<Type, Pool> s_Pools = new Dictionary<Type, Pool>();

        public static T Acquire<T>() where T : class, IReference, new()
        {
            return (T)Acquire(typeof(T));
        }

        public static IReference Acquire(Type referenceType)
        {
            if (referenceType == null || referenceType.IsAbstract || !typeof(IReference).IsAssignableFrom(referenceType))
            {
                throw new ArgumentException("Reference type is invalid: " + referenceType);
            }

            lock (s_Pools)
            {
                Pool pool;
                if (s_Pools.TryGetValue(referenceType, out pool) && pool.Free.Count > 0)
                {
                    IReference reference = pool.Free.Pop();
                    pool.Members.Remove(reference);
                    return reference;
                }
            }

            return (IReference)Activator.CreateInstance(referenceType, true);
        }

        public static void Release(IReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException(nameof(reference));
            }

            reference.Clear();
            lock (s_Pools)
            {
                Pool pool;
                if (!s_Pools.TryGetValue(reference.GetType(), out pool))
                {
                    pool = new Pool();
                    s_Pools.Add(reference.GetType(), pool);
                }

                if (!pool.Members.Add(reference))
                {
                    Log.Warning("Reference '{0}' is already in the pool.", reference.GetType().FullName);
                    return;
                }

                pool.Free.Push(reference);
            }
        }
    }

    public abstract class GameFrameworkEventArgs : EventArgs
    {
    }

    public abstract class BaseEventArgs : GameFrameworkEventArgs
    {
    }

    public delegate void GameFrameworkAction<in T1, in T2>(T1 arg1, T2 arg2);

    public static class Utility
    {
        public static class Text
        {
            /// <summary>
            /// Without arguments the format comes back as it is.
            /// </summary>
            public static string Format(string format, params object[] args)
            {
                if (format == null)
                {
                    throw new ArgumentNullException(nameof(format));
                }

                return args == null || args.Length == 0 ? format : string.Format(format, args);
            }
        }

        /// <summary>
        /// Forwards to the helper that BaseComponent creates from its JsonHelperTypeName setting.
        /// </summary>
        public static class Json
        {
            public interface IJsonHelper
            {
                string ToJson(object obj);

                T ToObject<T>(string json);

                object ToObject(Type objectType, string json);
            }

            private static IJsonHelper s_JsonHelper = null;

            public static void SetJsonHelper(IJsonHelper jsonHelper)
            {
                s_JsonHelper = jsonHelper;
            }

            public static string ToJson(object obj)
            {
                return Helper.ToJson(obj);
            }

            public static T ToObject<T>(string json)
            {
                return Helper.ToObject<T>(json);
            }

            public static object ToObject(Type objectType, string json)
            {
                if (objectType == null)
                {
                    throw new ArgumentNullException(nameof(objectType));
                }

                return Helper.ToObject(objectType, json);
            }

            private static IJsonHelper Helper
            {
                get
                {
                    if (s_JsonHelper == null)
                    {
                        // The framework raises its own GameFrameworkException here, so a handler
                        // written for that type will not catch this InvalidOperationException.
                        throw new InvalidOperationException("JSON helper is invalid.");
                    }

                    return s_JsonHelper;
                }
            }
        }
    }
}
