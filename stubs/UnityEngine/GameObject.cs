// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour with coroutines (written from its callers in src/).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> mComponents = new List<Component>();
        [NonSerialized] internal bool mActive = true;
        [NonSerialized] private Transform mTransform;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            mTransform = rect ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            EngineLoop.sGameObjects.Add(this);
        }

        public Transform transform => mTransform;
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and reports an error for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be assigned here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => mActive;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.mActive)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActive == value || mDestroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            mActive = value;
            if (was != activeInHierarchy)
            {
                EngineLoop.ActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("Can not add component of type " + type);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(mTransform is RectTransform))
                {
                    SwapToRectTransform();
                }
                return mTransform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.RequiredType) == null)
                {
                    AddComponent(r.RequiredType);
                }
            }
            if ((typeof(Canvas).IsAssignableFrom(type) || typeof(UI.Graphic).IsAssignableFrom(type)) && !(mTransform is RectTransform))
            {
                SwapToRectTransform();
            }
            Component c = CreateComponent(type);
            if (activeInHierarchy)
            {
                EngineLoop.Awaken(c);
            }
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            EngineLoop.sComponents.Add(c);
            return c;
        }

        private void SwapToRectTransform()
        {
            var rt = new RectTransform();
            rt.mGameObject = this;
            mTransform.ReplaceWith(rt);
            mComponents[mComponents.IndexOf(mTransform)] = rt;
            mTransform.mDestroyed = true;
            mTransform = rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string typeName)
        {
            foreach (Component c in mComponents)
            {
                if (c.GetType().Name == typeName || c.GetType().FullName == typeName)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in mComponents)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            var list = new List<Component>();
            Collect(this, typeof(T), includeInactive, list);
            foreach (Component c in list)
            {
                result.Add((T)(object)c);
            }
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.mComponents)
            {
                if (type.IsInstanceOfType(c))
                {
                    result.Add(c);
                }
            }
            foreach (Transform child in go.mTransform.mChildren)
            {
                Collect(child.gameObject, type, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;
        [NonSerialized] internal bool mAwoken;
        [NonSerialized] internal bool mStarted;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.transform;

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public Component GetComponent(Type type) => mGameObject.GetComponent(type);
        public Component GetComponent(string typeName) => mGameObject.GetComponent(typeName);
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => mGameObject.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>(bool includeInactive = false) => mGameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (mAwoken && !mDestroyed && gameObject.activeInHierarchy)
                {
                    EngineLoop.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => mEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.sCoroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.sCoroutines.RemoveAll(c => c.mOwner == this && c.mRoutine == routine && c.Stop());
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && EngineLoop.sCoroutines.Remove(routine))
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            EngineLoop.sCoroutines.RemoveAll(c => c.mOwner == this && c.Stop());
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    /// <summary>
    /// A running IEnumerator: resumed once a frame; a yielded IEnumerator runs to its end first.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        private Coroutine mWaitFor;
        private float mResumeTime;
        private int mLastFrame = -1;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoutine = routine;
            mStack.Push(routine);
        }

        internal bool Stop()
        {
            mDone = true;
            return true;
        }

        internal bool Ready => !mDone && mLastFrame != Time.frameCount && Time.time >= mResumeTime && (mWaitFor == null || mWaitFor.mDone);

        internal void Advance()
        {
            mLastFrame = Time.frameCount;
            mWaitFor = null;
            while (mStack.Count > 0 && !mDone)
            {
                IEnumerator top = mStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!moved)
                {
                    mStack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    mStack.Push(nested);
                    continue;
                }
                // A WaitForEndOfFrame, like null or any other object that is neither a
                // WaitForSeconds nor a Coroutine, leaves no wait, so the routine resumes in the
                // coroutine pass of the next Step, between Update and LateUpdate; Unity resumes a
                // WaitForEndOfFrame at the end of the same frame, after rendering.
                mWaitFor = y as Coroutine;
                mResumeTime = y is WaitForSeconds w ? Time.time + w.mSeconds : 0f;
                return;
            }
            mDone = true;
            EngineLoop.sCoroutines.Remove(this);
        }
    }
}
