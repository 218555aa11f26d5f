/*
 * Gives static access to the framework components and the project's own components through
 * properties filled once in Start. The built-in components are looked up first, then GameData, and
 * every property reads null until Start has run. The path and extension constants are shared
 * settings for assets and Lua scripts.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Relative path; EditorProductPath resolves it against the process's current directory.
        /// </summary>
        public static readonly string ProductPath = "Product";

        /// <summary>
        /// Path.GetFullPath is evaluated on every read, so the result follows any change to the
        /// current directory, for example &lt;current directory&gt;/Product.
        /// </summary>
        public static string EditorProductPath
        {
            get {
                return System.IO.Path.GetFullPath(ProductPath);
            }
        }

        /// <summary>
        /// Extension shared by asset bundle files.
        /// </summary>
        public static readonly string ABExt = ".dat";

        public static readonly string LuaPath = "Lua";
        public static readonly string LuaUIPath = "game_lua/UI";

        /// <summary>
        /// Components are fetched here rather than in Awake, so other scripts must not read these
        /// properties from their own Awake.
        /// </summary>
        void Start()
        {
            InitGameComponents();
            InitCustomComponents();
        }

        /// <summary>
        /// Shuts down through the framework rather than through Application.Quit directly.
        /// </summary>
        public static void Quit()
        {
            GameEntry.Shutdown(ShutdownType.Quit);
        }

        void OnApplicationQuit()
		{
        }


        /// <summary>
        /// Each setter is private, so only the init methods below assign these references.
        /// </summary>
        public static BaseComponent Base
        {
            get;
            private set;
        }

        public static DebuggerComponent Debugger
        {
            get;
            private set;
        }
        public static DownloadComponent Download
        {
            get;
            private set;
        }

        public static EntityComponent Entity
        {
            get;
            private set;
        }

        public static EventComponent Event
        {
            get;
            private set;
        }

        public static FsmComponent Fsm
        {
            get;
            private set;
        }


        public static LocalizationComponent Localization
        {
            get;
            private set;
        }

        public static NetworkComponent Network
        {
            get;
            private set;
        }

        public static ObjectPoolComponent ObjectPool
        {
            get;
            private set;
        }


        public static ProcedureComponent Procedure
        {
            get;
            private set;
        }

        public static ResourceComponent Resource
        {
            get;
            private set;
        }

        public static SceneComponent Scene
        {
            get;
            private set;
        }

        public static SettingComponent Setting
        {
            get;
            private set;
        }

        public static SoundComponent Sound
        {
            get;
            private set;
        }

        public static UIComponent UI
        {
            get;
            private set;
        }

        public static WebRequestComponent WebRequest
        {
            get;
            private set;
        }


        public static LuaComponent Lua
        {
            get;
            private set;
        }

        public static TimerComponent Timer
        {
            get;
            private set;
        }

        /// <summary>
        /// Qualified so the type is the Callanor EffectComponent.
        /// </summary>
        public static Callanor.EffectComponent Effect
        {
            get;
            private set;
        }

       
        public static GameDataComponent GameData
        {
            get;
            private set;
        }



        /// <summary>
        /// Runs after InitGameComponents in Start.
        /// </summary>
        private static void InitCustomComponents()
        {
            GameData = GameEntry.GetComponent<GameDataComponent>();
        }

        private void InitGameComponents()
        {
            Base = GameEntry.GetComponent<BaseComponent>();
            Debugger = GameEntry.GetComponent<DebuggerComponent>();
            Download = GameEntry.GetComponent<DownloadComponent>();
            Entity = GameEntry.GetComponent<EntityComponent>();
            Event = GameEntry.GetComponent<EventComponent>();
            Fsm = GameEntry.GetComponent<FsmComponent>();
            Localization = GameEntry.GetComponent<LocalizationComponent>();
            Network = GameEntry.GetComponent<NetworkComponent>();
            ObjectPool = GameEntry.GetComponent<ObjectPoolComponent>();
            Procedure = GameEntry.GetComponent<ProcedureComponent>();
            Resource = GameEntry.GetComponent<ResourceComponent>();
            Scene = GameEntry.GetComponent<SceneComponent>();
            Setting = GameEntry.GetComponent<SettingComponent>();
            Sound = GameEntry.GetComponent<SoundComponent>();
            UI = GameEntry.GetComponent<UIComponent>();
            WebRequest = GameEntry.GetComponent<WebRequestComponent>();

            // Lua, Timer and Effect are fetched in the same pass as the framework components,
            // unlike GameData.
            Lua = GameEntry.GetComponent<LuaComponent>();
            Timer = GameEntry.GetComponent<TimerComponent>();
            // Inside namespace Callanor this resolves to Callanor.EffectComponent, which matches the
            // property type.
            Effect = GameEntry.GetComponent<EffectComponent>();
        }
    }
}
