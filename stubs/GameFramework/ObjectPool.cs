// Stand-in for the game framework's object pools: ObjectBase, IObjectPool and the object pool component (written from their callers in src/).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.ObjectPool;

namespace GameFramework.ObjectPool
{
    public abstract class ObjectBase : IReference
    {
        public object Target { get; private set; }

        protected void Initialize(object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            Target = target;
        }

        public virtual void Clear()
        {
            Target = null;
        }

        protected internal abstract void Release(bool isShutdown);
    }

    public interface IObjectPool<T> where T : ObjectBase
    {
        string Name { get; }

        int Count { get; }

        void Register(T obj, bool spawned);

        T Spawn();

        void Unspawn(object target);

        void ReleaseAllUnused();
    }

    /// <summary>
    /// Single-spawn pool: an object is either spawned or free; the capacity is not enforced.
    /// Objects whose engine target was destroyed are dropped when met.
    /// </summary>
    internal sealed class ObjectPool<T> : IObjectPool<T> where T : ObjectBase
    {
        private sealed class Slot
        {
            public T Object;
            public bool Spawned;
        }

        private readonly List<Slot> mSlots = new List<Slot>();

        public ObjectPool(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int Count => mSlots.Count;

        public void Register(T obj, bool spawned)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            mSlots.Add(new Slot { Object = obj, Spawned = spawned });
        }

        public T Spawn()
        {
            for (int i = 0; i < mSlots.Count; i++)
            {
                Slot slot = mSlots[i];
                if (slot.Spawned)
                {
                    continue;
                }

                UnityEngine.Object target = slot.Object.Target as UnityEngine.Object;
                if (!ReferenceEquals(target, null) && target == null)
                {
                    mSlots.RemoveAt(i--);
                    Release(slot.Object, false);
                    continue;
                }

                slot.Spawned = true;
                return slot.Object;
            }

            return null;
        }

        public void Unspawn(object target)
        {
            // Matches either the ObjectBase itself or its target; the framework's object pool
            // looks objects up by their target only.
            Slot slot = mSlots.Find(s => ReferenceEquals(s.Object, target) || ReferenceEquals(s.Object.Target, target));
            if (slot == null)
            {
                // An unknown target only logs a warning here and leaves the pool as it was; the
                // framework's object pool throws a GameFrameworkException instead.
                UnityGameFramework.Runtime.Log.Warning("Object pool '{0}' does not hold that object.", Name);
                return;
            }

            slot.Spawned = false;
        }

        public void ReleaseAllUnused()
        {
            foreach (Slot slot in mSlots.ToArray())
            {
                if (!slot.Spawned)
                {
                    mSlots.Remove(slot);
                    Release(slot.Object, false);
                }
            }
        }

        internal void Shutdown()
        {
            foreach (Slot slot in mSlots.ToArray())
            {
                Release(slot.Object, true);
            }

            mSlots.Clear();
        }

        private static void Release(T obj, bool isShutdown)
        {
            obj.Release(isShutdown);
            ReferencePool.Release(obj);
        }
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class ObjectPoolComponent : GameFrameworkComponent
    {
        private readonly Dictionary<KeyValuePair<Type, string>, object> mPools = new Dictionary<KeyValuePair<Type, string>, object>();

        public IObjectPool<T> CreateSingleSpawnObjectPool<T>(string name, int capacity) where T : ObjectBase
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(typeof(T), name ?? string.Empty);
            if (mPools.ContainsKey(key))
            {
                // A second pool of the same type and name throws InvalidOperationException here;
                // the framework throws a GameFrameworkException for this case.
                throw new InvalidOperationException("Object pool '" + typeof(T).FullName + "." + name + "' is already exist.");
            }

            ObjectPool<T> pool = new ObjectPool<T>(name ?? string.Empty);
            mPools.Add(key, pool);
            return pool;
        }

        /// <summary>
        /// Releases every object still in the pool (isShutdown true) and forgets the pool.
        /// </summary>
        public bool DestroyObjectPool<T>(string name) where T : ObjectBase
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(typeof(T), name ?? string.Empty);
            object pool;
            if (!mPools.TryGetValue(key, out pool))
            {
                return false;
            }

            mPools.Remove(key);
            ((ObjectPool<T>)pool).Shutdown();
            return true;
        }
    }
}
