/*
 * Owns one Lua environment for the game, built in Awake with a loader that serves scripts from an
 * in-memory cache keyed by slash-separated names. On a cache miss the loader reads the script
 * through LuaLoader.LoadScript and stores the result. Initialize starts the main script and then
 * calls its ClientInit global. Update runs a Lua garbage collection on a fixed real-time interval.
 * Application quit, focus and pause are forwarded to same-named Lua globals when they exist. A
 * small event pool keyed by integer ids lets code subscribe handlers and fire them with one
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using XLua;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using LitJson;
using GameFramework.Resource;
using UnityEngine.Networking;

namespace Callanor
{
    public class LuaComponent : GameFrameworkComponent
    {
        /// <summary>
        /// Seconds between automatic Lua collections. A negative value turns them off, and 0
        /// collects on every Update.
        /// </summary>
        public float m_UnloadUnusedAssetsInterval = 60f;

        /// <summary>
        /// Unscaled seconds since the last automatic collection; reset to 0 after each one.
        /// </summary>
        public float m_LastOperationElapse;

        private LuaEnv m_Lua;
        public LuaEnv Env
        { get { return m_Lua; } }

        /// <summary>
        /// The loader is registered here, so every Lua require is resolved through GetScripts.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_Lua = new LuaEnv();
            m_Lua.AddLoader(Loader);
        }

        /// <summary>
        /// Must run after Awake. The ClientInit lookup happens after the main script runs, so that
        /// script has to define the global for the call to happen.
        /// </summary>
        public void Initialize()
        {
            StartLua("callanor_lua.main");
            LuaFunction clientInit = m_Lua.Global.Get<LuaFunction>("ClientInit");
            if (clientInit != null)
            {
                clientInit.Call();
            }
        }

        /// <summary>
        /// The caches are cleared before the environment is disposed, and m_Lua is nulled so the
        /// focus and pause handlers return early afterwards.
        /// </summary>
        void OnDestroy()
        {

            m_Scripts.Clear();


            eventPool.Clear();

            //释放对象
            System.GC.Collect();
            if (m_Lua != null)
            {
                m_Lua.Dispose();
                m_Lua = null;
            }
        }

        /// <summary>
        /// Unscaled time is used, so a time scale of 0 does not delay collections. With the default
        /// 60, a collection runs on the first frame after 60 real seconds.
        /// </summary>
        private void Update()
        {
            m_LastOperationElapse += Time.unscaledDeltaTime;

            // 每隔一段时间，自动执行一次无用资源释放
            if (m_UnloadUnusedAssetsInterval >= 0f && m_LastOperationElapse >= m_UnloadUnusedAssetsInterval)
            {
                m_Lua.GC();
                m_LastOperationElapse = 0f;
            }

        }

        void OnApplicationQuit()
        {
            LuaFunction fun = m_Lua.Global.Get<LuaFunction>("OnApplicationQuit");
            if (fun != null)
            {
                fun.Call();
            }
        }

        /// <summary>
        /// Keys are slash-separated script names, for example "callanor_lua/main".
        /// </summary>
        private Dictionary<string, byte[]> m_Scripts = new Dictionary<string, byte[]>();


        private byte[] Loader(ref string fn)
        {
            return GetScripts(fn);
        }

        /// <summary>
        /// Replaces the bytes of a name that is already cached.
        /// </summary>
        public void AddScripts(string assetName, byte[] bytes)
        {
            if (!m_Scripts.ContainsKey(assetName))
            {
                m_Scripts.Add(assetName, bytes);
            }
            else
            {
                m_Scripts[assetName] = bytes;
            }
        }

        /// <summary>
        /// The path is used as given, with no dot-to-slash conversion, so it must already be in
        /// slash form to match a cached key.
        /// </summary>
        public void removeScripts(string path)
        {
            m_Scripts.Remove(path);
        }

        /// <summary>
        /// For example, "callanor_lua.main" becomes "callanor_lua/main" before lookup. A failed
        /// load is logged and not cached, so the next request tries LuaLoader again.
        /// </summary>
        public byte[] GetScripts(string fn)
        {
            fn = fn.Replace('.', '/');
            if (m_Scripts.ContainsKey(fn))
            {
                return m_Scripts[fn];
            }

            //从本地回读script
            byte[] contents = Callanor.LuaLoader.LoadScript(fn);
          
            if (contents!=null)
            {
                AddScripts(fn, contents);
                return contents;
            }

            Log.Error("not find "+fn);
            
            return null;
        }

        /// <summary>
        /// The dotted name is converted to slash form and run through LuaLoader, not through the
        /// cache above.
        /// </summary>
        public System.Object StartLua(string fileName)
        {
           return Callanor.LuaLoader.CallScript(fileName.Replace('.', '/'));
        }

        
        /// <summary>
        /// Dropping the cached bytes first makes the Lua side's reload read the script again
        /// through LuaLoader. The path must be in slash form, for example "callanor_lua/main", or
        /// the stale entry stays.
        /// </summary>
        public void HotReLoad(string releativePath)
        {
            removeScripts(releativePath);
            LuaFunction  reload = m_Lua.Global.Get<LuaFunction>("luahotload");
            if (reload!=null)
            {
                reload.Action<string>(releativePath);
            }
                
        }

        /// <summary>
        /// Handler lists per event id; an id with no handlers left is removed.
        /// </summary>
        private Dictionary<int, List<Action<System.Object>>> eventPool = new Dictionary<int, List<Action<System.Object>>>();

        /// <summary>
        /// A delegate already in the list for that id is not added twice.
        /// </summary>
        public void Subscribe(int EventID, Action<System.Object> handler)
        {
            if (!eventPool.ContainsKey(EventID))
            {
                eventPool.Add(EventID, new List<Action<System.Object>>());
            }
            if (!eventPool[EventID].Contains(handler))
            {
                eventPool[EventID].Add(handler);
            }
        }

        /// <summary>
        /// Unknown ids and handlers not in the list are ignored.
        /// </summary>
        public void UnSubscribe(int EventID, Action<System.Object> handler)
        {
            List<Action<System.Object>> handlers = null;
            if (eventPool.TryGetValue(EventID, out handlers))
            {
                handlers.Remove(handler);
                if (handlers.Count == 0)
                {
                    eventPool.Remove(EventID);
                }
            }
        }
        void OnApplicationFocus(bool focus)
        {
            if (m_Lua == null)
            {
                return;
            }
            LuaFunction fun = m_Lua.Global.Get<LuaFunction>("OnApplicationFocus");
            if (fun != null)
            {
                fun.Call(focus);
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (m_Lua == null)
            {
                return;
            }
            LuaFunction fun = m_Lua.Global.Get<LuaFunction>("OnApplicationPause");
            if (fun != null)
            {
                fun.Call(pause);
            }
        }

        /// <summary>
        /// An unknown id does nothing. A handler that throws stops the handlers after it.
        /// </summary>
        public void Fire(int EventId, System.Object UserData)
        {
            // A copy is walked, so a handler may subscribe or unsubscribe while being called.
            List<Action<System.Object>> handlers = null;
            if (eventPool.TryGetValue(EventId, out handlers))
            {
                foreach (Action<System.Object> handler in handlers.ToArray())
                {
                    handler(UserData);
                }
            }
        }

        /// <summary>
        /// A single return value is unwrapped. No result, or several, comes back as the raw array,
        /// which may be null. An exception is returned as its text, so callers cannot tell it from
        /// a Lua string result by type alone.
        /// </summary>
        public System.Object DoString(string stringCode, string file = "code")
        {
            
            System.Object ret = null;
            try
            {
                var values = Env.DoString(Encoding.UTF8.GetBytes(stringCode), file);
                if (values != null && values.Length == 1)
                {
                    ret = values[0];
                }
                else
                {
                    ret = values;
                }
            }
            catch (System.Exception ex)
            {
                return ex.ToString();
            }


            return ret;
        }

    }
}
