// Stand-in for the Unity game framework's runtime core: Log, GameEntry, the component base, BaseComponent, the idle components and extensions (written from their callers in src/).
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public enum ShutdownType
    {
        None,
        Restart,
        Quit
    }

    /// <summary>
    /// Writes to the console: Debug and Info to standard output, the rest to standard error.
    /// Without arguments the format is written as it is.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// None of these methods carries a Conditional attribute, so every level is always written;
        /// the framework's Log drops calls at compile time unless its log symbols are defined.
        /// </summary>
        public static void Debug(string format, params object[] args)
        {
            Write("Debug", Console.Out, format, args);
        }

        public static void Info(string format, params object[] args)
        {
            Write("Info", Console.Out, format, args);
        }

        public static void Warning(string format, params object[] args)
        {
            Write("Warning", Console.Error, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("Error", Console.Error, format, args);
        }

        public static void Fatal(string format, params object[] args)
        {
            Write("Fatal", Console.Error, format, args);
        }

        private static void Write(string level, TextWriter writer, string format, object[] args)
        {
            string text = format;
            if (format != null && args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(format, args);
                }
                catch (FormatException)
                {
                    text = format + " " + string.Join(", ", args);
                }
            }

            writer.WriteLine("[" + level + "] " + text);
        }
    }

    /// <summary>
    /// Registry of the framework components, filled as they wake. A destroyed component is
    /// dropped, so a new scene can register its own.
    /// </summary>
    public static class GameEntry
    {
        private static readonly List<GameFrameworkComponent> s_Components = new List<GameFrameworkComponent>();

        public static T GetComponent<T>() where T : GameFrameworkComponent
        {
            return (T)GetComponent(typeof(T));
        }

        public static GameFrameworkComponent GetComponent(Type type)
        {
            GameFrameworkComponent assignable = null;
            foreach (GameFrameworkComponent component in s_Components)
            {
                if (component == null)
                {
                    continue;
                }

                if (component.GetType() == type)
                {
                    return component;
                }

                // Falls back to the first component of a derived type; the framework's GameEntry
                // matches the exact type only.
                if (assignable == null && type.IsInstanceOfType(component))
                {
                    assignable = component;
                }
            }

            return assignable;
        }

        public static void RegisterComponent(GameFrameworkComponent gameFrameworkComponent)
        {
            if (gameFrameworkComponent == null)
            {
                Log.Error("Game framework component is invalid.");
                return;
            }

            s_Components.RemoveAll(c => c == null);
            Type type = gameFrameworkComponent.GetType();
            foreach (GameFrameworkComponent component in s_Components)
            {
                if (component.GetType() == type)
                {
                    if (!ReferenceEquals(component, gameFrameworkComponent))
                    {
                        Log.Error("Game framework component type '{0}' is already exist.", type.FullName);
                    }

                    return;
                }
            }

            s_Components.Add(gameFrameworkComponent);
        }

        internal static void UnregisterComponent(GameFrameworkComponent gameFrameworkComponent)
        {
            s_Components.Remove(gameFrameworkComponent);
        }

        public static void Shutdown(ShutdownType shutdownType)
        {
            // The framework's Shutdown first shuts down BaseComponent and clears the component
            // list; this one does neither.
            Log.Info("Shutdown game framework ({0})...", shutdownType);
            if (shutdownType == ShutdownType.Quit)
            {
                Application.Quit();
            }
            else if (shutdownType == ShutdownType.Restart)
            {
                // Restart only logs a warning here; the framework's GameEntry reloads the first
                // scene.
                Log.Warning("Restart is not supported by this host.");
            }
        }

        /// <summary>
        /// Finds a type by full name in every loaded assembly.
        /// </summary>
        internal static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            Type type = Type.GetType(typeName);
            if (type != null)
            {
                return type;
            }

            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        internal static ResourceComponent Resource
        {
            get
            {
                ResourceComponent resource = GetComponent<ResourceComponent>();
                if (resource == null)
                {
                    Log.Error("Resource component is invalid.");
                }

                return resource;
            }
        }
    }

    public abstract class GameFrameworkComponent : MonoBehaviour
    {
        protected virtual void Awake()
        {
            GameEntry.RegisterComponent(this);
        }

        protected virtual void OnDestroy()
        {
            GameEntry.UnregisterComponent(this);
        }
    }

    /// <summary>
    /// The host sets EditorResourceMode and JsonHelperTypeName before the object wakes; Awake
    /// creates the json helper and hands it to Utility.Json.
    /// </summary>
    public sealed class BaseComponent : GameFrameworkComponent
    {
        /// <summary>
        /// Nothing in this stub reads this flag; the framework's BaseComponent uses it to load
        /// assets from editor files instead of resource packages.
        /// </summary>
        public bool EditorResourceMode = true;

        public string JsonHelperTypeName = null;

        protected override void Awake()
        {
            base.Awake();
            if (string.IsNullOrEmpty(JsonHelperTypeName))
            {
                return;
            }

            Type type = GameEntry.FindType(JsonHelperTypeName);
            if (type == null || !typeof(Utility.Json.IJsonHelper).IsAssignableFrom(type))
            {
                Log.Error("Can not find JSON helper type '{0}'.", JsonHelperTypeName);
                return;
            }

            Utility.Json.SetJsonHelper((Utility.Json.IJsonHelper)Activator.CreateInstance(type, true));
        }
    }

    /// <summary>
    /// These components are empty here; the framework's versions run the debugger window,
    /// downloads, FSMs, scenes, settings and web requests.
    /// </summary>
    public sealed class DebuggerComponent : GameFrameworkComponent
    {
    }

    public sealed class DownloadComponent : GameFrameworkComponent
    {
    }

    public sealed class FsmComponent : GameFrameworkComponent
    {
    }

    public sealed class SceneComponent : GameFrameworkComponent
    {
    }

    public sealed class SettingComponent : GameFrameworkComponent
    {
    }

    public sealed class WebRequestComponent : GameFrameworkComponent
    {
    }

    public static class UnityExtension
    {
        public static void SetPositionZ(this Transform transform, float newValue)
        {
            Vector3 position = transform.position;
            position.z = newValue;
            transform.position = position;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The framework's GetOrAddComponent, declared here because src/ calls it from files that do not
    /// import UnityGameFramework.Runtime (UIItemPool).
    /// </summary>
    public static class GameFrameworkExtension
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }

            return component;
        }
    }
}
