// Stand-in for the Unity engine's Object base class, Instantiate/Destroy and the host-filled asset table (written from its callers in src/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] private string mName;
        [NonSerialized] internal bool mDestroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : mName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    mName = value;
                }
            }
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.mDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// This compares reference identity only, so a destroyed object never equals null through
        /// Equals here, though Unity's Equals treats it as equal to null, as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineLoop.sPendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        /// <summary>
        /// Deep-clones a GameObject hierarchy (given it or one of its components): fields are
        /// copied, references into the cloned hierarchy point at the clones, others stay.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays);
        }

        private static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcGo = original is Component sc ? sc.gameObject : original as GameObject;
            if (srcGo == null)
            {
                var copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in pairs)
            {
                CopyFields(kv.Key, kv.Value, map);
            }
            Transform t = root.transform;
            Transform src = srcGo.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            if (parent == null ? src.parent != null : worldStays)
            {
                t.position = src.position;
                t.rotation = src.rotation;
            }
            root.mActive = srcGo.activeSelf;
            if (root.activeInHierarchy)
            {
                EngineLoop.Activate(root);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.mActive = map.Count > 0 && src.activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            foreach (Component c in src.mComponents)
            {
                Component copy = c is Transform ? go.transform : go.CreateComponent(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.mChildren)
            {
                CloneTree(child.gameObject, map, pairs).transform.SetParentRaw(go.transform);
            }
            return go;
        }

        /// <summary>
        /// Every instance field not marked NonSerialized is copied, private ones included, and
        /// Remap also deep-copies dictionaries and keeps delegates. Unity's Instantiate copies only
        /// serialized fields, so private unmarked fields and dictionaries are not carried over
        /// there.
        /// </summary>
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized)
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            if (map.TryGetValue(v, out object done))
            {
                return done;
            }
            if (v is Object)
            {
                return v;
            }
            Type type = v.GetType();
            if (v is Array a)
            {
                Array na = (Array)a.Clone();
                map[v] = na;
                if (!type.GetElementType().IsPrimitive)
                {
                    for (int i = 0; i < na.Length; i++)
                    {
                        na.SetValue(Remap(a.GetValue(i), map), i);
                    }
                }
                return na;
            }
            if (type.IsGenericType && v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (object e in list)
                {
                    nl.Add(Remap(e, map));
                }
                return nl;
            }
            if (type.IsGenericType && v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(type);
                map[v] = nd;
                foreach (DictionaryEntry e in dict)
                {
                    nd[Remap(e.Key, map)] = Remap(e.Value, map);
                }
                return nd;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly && (type.IsClass || type.IsValueType))
            {
                object copy = type.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                if (type.IsClass)
                {
                    map[v] = copy;
                }
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }

    /// <summary>
    /// The asset table the host fills (path -> asset); the framework's resource loading reads it.
    /// </summary>
    public static class Assets
    {
        private static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

        public static void Set(string path, Object asset)
        {
            sAssets[path] = asset;
        }

        public static Object Get(string path) => path != null && sAssets.TryGetValue(path, out Object a) ? a : null;
        public static bool Contains(string path) => path != null && sAssets.ContainsKey(path);
        public static void Clear() => sAssets.Clear();
    }
}
