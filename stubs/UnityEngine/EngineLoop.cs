// Stand-in for the Unity engine's player loop: the frame driver the host calls, lifecycle messages, destruction and quitting (written from its callers in src/).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host drives frames with Step. Lifecycle methods are found by name at any visibility.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> sGameObjects = new List<GameObject>();
        internal static readonly List<Component> sComponents = new List<Component>();
        internal static readonly List<Object> sPendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static bool sQuit;
        private static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested => sQuit;
        public static int FrameCount => Time.frameCount;

        public static void Step(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);
            Input.NextFrame();
            foreach (Component c in sComponents.ToArray())
            {
                if (Runs(c) && !c.mStarted)
                {
                    c.mStarted = true;
                    Call(c, "Start");
                }
            }
            // No FixedUpdate pass runs here; Unity calls FixedUpdate zero or more times per frame
            // before Update.
            ForEachStarted("Update");
            DG.Tweening.ShortcutExtensions.Tick(Time.deltaTime);
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    sCoroutines.Remove(co);
                }
                else if (co.Ready)
                {
                    co.Advance();
                }
            }
            ForEachStarted("LateUpdate");
            // Objects destroyed from an OnDestroy are taken in the next round of the same frame.
            while (sPendingDestroy.Count > 0)
            {
                Object[] pending = sPendingDestroy.ToArray();
                sPendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    DestroyNow(o);
                }
            }
            if (sQuit && sGameObjects.Count > 0)
            {
                foreach (Component c in sComponents.ToArray())
                {
                    if (c.mAwoken && !c.mDestroyed)
                    {
                        Call(c, "OnApplicationQuit");
                    }
                }
                DestroyAll();
            }
        }

        public static void SendApplicationFocus(bool focus) => Send("OnApplicationFocus", focus);
        public static void SendApplicationPause(bool pause) => Send("OnApplicationPause", pause);

        /// <summary>
        /// Destroys every live object (OnDestroy runs), then clears the engine's static state.
        /// Application paths are left as the host set them.
        /// </summary>
        public static void Reset()
        {
            DestroyAll();
            sGameObjects.Clear();
            sComponents.Clear();
            sPendingDestroy.Clear();
            sCoroutines.Clear();
            sQuit = false;
            Time.Reset();
            Input.Reset();
            Assets.Clear();
            LayerMask.ResetNames();
            Camera.sMain = null;
            EventSystems.EventSystem.current = null;
            Screen.width = 1920;
            Screen.height = 1080;
            Application.platform = RuntimePlatform.LinuxPlayer;
            DG.Tweening.ShortcutExtensions.Clear();
        }

        private static void Send(string method, bool value)
        {
            foreach (Component c in sComponents.ToArray())
            {
                if (c.mAwoken && !c.mDestroyed && c.gameObject.activeInHierarchy)
                {
                    Call(c, method, value);
                }
            }
        }

        private static bool Runs(Component c) => c.mAwoken && !c.mDestroyed && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy;

        private static void ForEachStarted(string method)
        {
            foreach (Component c in sComponents.ToArray())
            {
                if (c.mStarted && Runs(c))
                {
                    Call(c, method);
                }
            }
        }

        internal static void Call(Component c, string method, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), method, arg != null);
            if (m == null)
            {
                return;
            }
            try
            {
                // The return value is dropped, so a Start or other message declared to return
                // IEnumerator never runs its body here; Unity runs such a Start as a coroutine.
                m.Invoke(c, arg == null ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo Find(Type type, string method, bool boolArg)
        {
            if (sMethods.TryGetValue((type, method), out MethodInfo found))
            {
                return found;
            }
            Type[] args = boolArg ? new[] { typeof(bool) } : Type.EmptyTypes;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (found != null)
                {
                    break;
                }
            }
            sMethods[(type, method)] = found;
            return found;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        /// <summary>
        /// go has just become active in the hierarchy: Awake (first time) and OnEnable for its
        /// components, then for its active children.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.mDestroyed)
                {
                    Awaken(c);
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                if (child.gameObject.mActive && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Awaken(Component c)
        {
            if (!c.mAwoken)
            {
                c.mAwoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.mDestroyed && c.gameObject.activeInHierarchy)
            {
                Call(c, "OnEnable");
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                Disable(c);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                if (child.gameObject.mActive)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        private static void Disable(Component c)
        {
            if (c.mAwoken && c is Behaviour b && b.enabled)
            {
                Call(c, "OnDisable");
            }
            if (c is MonoBehaviour)
            {
                sCoroutines.RemoveAll(co => co.mOwner == c && co.Stop());
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                if (go.transform.mParent != null)
                {
                    go.transform.mParent.mChildren.Remove(go.transform);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject.");
            }
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Disable(c);
                }
                DestroyComponent(c);
                c.gameObject.mComponents.Remove(c);
            }
            else
            {
                obj.mDestroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.mDestroyed = true;
            sGameObjects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.mDestroyed)
            {
                return;
            }
            if (c.mAwoken)
            {
                Call(c, "OnDestroy");
            }
            c.mDestroyed = true;
            sComponents.Remove(c);
        }

        private static void DestroyAll()
        {
            foreach (GameObject go in sGameObjects.ToArray())
            {
                if (!go.mDestroyed && go.transform.mParent == null)
                {
                    DestroyNow(go);
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // The step is scaled by timeScale with no cap; Unity also clamps deltaTime to
            // Time.maximumDeltaTime, a third of a second by default. For example a 0.5 s step at
            // timeScale 1 gives deltaTime 0.5 here.
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// The host sets the mouse; button states are sampled at the start of each Step.
    /// </summary>
    public static class Input
    {
        private static readonly bool[] sDown = new bool[3];
        private static readonly bool[] sThisFrame = new bool[3];
        private static readonly bool[] sLastFrame = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(int button, bool down) => sDown[button] = down;
        public static bool GetMouseButton(int button) => sThisFrame[button];
        public static bool GetMouseButtonDown(int button) => sThisFrame[button] && !sLastFrame[button];
        public static bool GetMouseButtonUp(int button) => !sThisFrame[button] && sLastFrame[button];

        internal static void NextFrame()
        {
            Array.Copy(sThisFrame, sLastFrame, 3);
            Array.Copy(sDown, sThisFrame, 3);
        }

        internal static void Reset()
        {
            Array.Clear(sDown, 0, 3);
            Array.Clear(sThisFrame, 0, 3);
            Array.Clear(sLastFrame, 0, 3);
            mousePosition = Vector3.zero;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public static class Application
    {
        /// <summary>
        /// These paths start empty and can be set by the host, as can platform; in Unity they are
        /// read-only and filled in by the player.
        /// </summary>
        public static string persistentDataPath { get; set; } = "";
        public static string streamingAssetsPath { get; set; } = "";
        public static string dataPath { get; set; } = "";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Always false here; Unity reports true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>
        /// Unlike Unity, the process keeps running: Quit only sets a flag, then at the end of the
        /// next Step every awoken component gets OnApplicationQuit and all objects are destroyed,
        /// and QuitRequested stays true until Reset.
        /// </summary>
        public static void Quit() => EngineLoop.sQuit = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable and fixed at 1920 by 1080 unless the host changes them; in Unity width and
        /// height are read-only and report the current window or screen size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => LogError(exception);
    }

    public struct LayerMask
    {
        private static readonly string[] sNames = new string[32];
        private int mMask;

        static LayerMask()
        {
            ResetNames();
        }

        public int value { get => mMask; set => mMask = value; }

        public static implicit operator int(LayerMask mask) => mask.mMask;
        public static implicit operator LayerMask(int mask) => new LayerMask { mMask = mask };

        /// <summary>For the host: names a layer (0..31).</summary>
        public static void SetLayerName(int layer, string name) => sNames[layer] = name;
        public static int NameToLayer(string layerName) => Array.IndexOf(sNames, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? sNames[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        internal static void ResetNames()
        {
            Array.Clear(sNames, 0, 32);
            sNames[0] = "Default";
            sNames[1] = "TransparentFX";
            sNames[2] = "Ignore Raycast";
            sNames[4] = "Water";
            sNames[5] = "UI";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type RequiredType;

        public RequireComponent(Type requiredComponent)
        {
            RequiredType = requiredComponent;
        }
    }
}
