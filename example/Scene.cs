// The engine's part of the game, played by this host: builds the scene the game's scripts run in
// (a GameEntry object with every framework component and its settings, the custom components, a
// main camera, the UI root) and fills the engine stand-in's asset table with blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Callanor;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace Callanor.Example
{
    /// <summary>
    /// Every frame goes through EngineLoop.Step with the fixed FrameTime, so all timing in the host
    /// is counted in 30ths of a second; Build has to run before the other helpers because it sets
    /// RootPath and GameEntryObject.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// 30 steps of this length make one second of game time.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Set by Build to the first directory, above the working or base directory, that holds
        /// Product/Lua.
        /// </summary>
        public static string RootPath { get; private set; }

        /// <summary>
        /// The GameEntry object made by Build; Program searches its children for the result screen.
        /// </summary>
        public static GameObject GameEntryObject { get; private set; }

        /// <summary>
        /// A fresh scene: the engine is reset, the working directory is the repo root (the game reads
        /// Product/ from there) and one frame has run, so every Game accessor is set.
        /// </summary>
        public static GameObject Build()
        {
            EngineLoop.Reset();
            RootPath = FindRoot();
            Directory.SetCurrentDirectory(RootPath);
            // AndroidUtility reads assets relative to this path, so packaged files come from the
            // repo's Product folder.
            Application.streamingAssetsPath = Path.Combine(RootPath, "Product");
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "callanor-persistent");
            // The temp folder is created up front, so writes under persistentDataPath find it.
            Directory.CreateDirectory(Application.persistentDataPath);
            // A fixed 1920 by 1080 screen gives the same screen points for the mouse drag on every
            // run.
            Screen.width = 1920;
            Screen.height = 1080;
            // Layer 8 is named Grid because AddCombatAssets looks it up by name for the block
            // colliders.
            LayerMask.SetLayerName(0, "Default");
            LayerMask.SetLayerName(5, "UI");
            LayerMask.SetLayerName(8, "Grid");

            GameObject mainCamera = new GameObject("Main Camera");
            // The tag is what the engine's main camera lookup goes by.
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            mainCamera.transform.position = new Vector3(0f, 10f, -10f);
            GameObject uiCamera = new GameObject("UI Camera");
            uiCamera.AddComponent<Camera>();

            GameObject entry = new GameObject("GameEntry");
            // GameEntry stays inactive while components are added and set up, so they start only
            // at activation, when their settings and serialized fields are already in place.
            entry.SetActive(false);
            entry.AddComponent<Game>();
            BaseComponent baseComponent = entry.AddComponent<BaseComponent>();
            baseComponent.EditorResourceMode = true;
            // Helper, procedure and UI group helper types are given by name as strings, so
            // renaming one of those classes means renaming it here too.
            baseComponent.JsonHelperTypeName = "Callanor.LitJsonHelper";
            entry.AddComponent<DebuggerComponent>();
            entry.AddComponent<DownloadComponent>();
            EntityComponent entity = entry.AddComponent<EntityComponent>();
            entity.EntityGroups = new string[] { "LuaEntity", "Effect", "Unit", "Default" };
            entry.AddComponent<EventComponent>();
            entry.AddComponent<FsmComponent>();
            entry.AddComponent<LocalizationComponent>();
            entry.AddComponent<NetworkComponent>();
            entry.AddComponent<ObjectPoolComponent>();
            ProcedureComponent procedure = entry.AddComponent<ProcedureComponent>();
            // The launch procedure is both the only available procedure and the entrance one.
            procedure.AvailableProcedureTypeNames = new string[] { "Callanor.ProcedureLaunch" };
            procedure.EntranceProcedureTypeName = "Callanor.ProcedureLaunch";
            entry.AddComponent<ResourceComponent>();
            entry.AddComponent<SceneComponent>();
            entry.AddComponent<SettingComponent>();
            SoundComponent sound = entry.AddComponent<SoundComponent>();
            sound.SoundGroups = new SoundGroupSetting[] { new SoundGroupSetting { Name = SoundExtension.UISoundGroupName, AgentCount = 4 } };
            UIComponent ui = entry.AddComponent<UIComponent>();
            ui.UIGroupHelperTypeName = "Callanor.LuaGuiGroupHelper";
            // Two UI groups, Default at depth 1 and Top at depth 2; LuaData.UIOpen opens its forms
            // in Default.
            ui.UIGroups = new UIGroupSetting[] { new UIGroupSetting { Name = "Default", Depth = 1 }, new UIGroupSetting { Name = "Top", Depth = 2 } };
            entry.AddComponent<WebRequestComponent>();
            entry.AddComponent<LuaComponent>();
            entry.AddComponent<TimerComponent>();
            entry.AddComponent<Callanor.EffectComponent>();
            GameDataComponent gameData = entry.AddComponent<GameDataComponent>();
            gameData.UICamera = uiCamera.GetComponent<Camera>();
            // The GameDataComponent's private serialized fields are filled by reflection from
            // Product files; a missing file throws from File.ReadAllText before the scene is
            // activated.
            SetField(gameData, "mDataTextAsset", new TextAsset(File.ReadAllText(Path.Combine(RootPath, "Product/BuildInfo.json"))));
            SetField(gameData, "mDefaultDictionaryTextAsset", new TextAsset(File.ReadAllText(Path.Combine(RootPath, "Product/DefaultDictionary.xml"))));
            // The fade, loading and dialog forms are built in code, and their own private UI
            // references are wired the same way.
            SetField(gameData, "mFadeFormAsset", MakeFadePrefab());
            SetField(gameData, "mLoadingFormAsset", MakeLoadingPrefab());
            SetField(gameData, "mDialogFormAsset", MakeDialogPrefab());

            // Assigned before activation, so it is already set while the components start up.
            GameEntryObject = entry;
            entry.SetActive(true);
            EngineLoop.Step(FrameTime);
            return entry;
        }

        /// <summary>
        /// Fills the asset table with the combat's prefabs: the level (with its camera), the grid
        /// block (a collider on layer "Grid", one cell wide), the units (moved by a NavMeshAgent,
        /// animated through AnimationInstancing, the hero through an Animator), the arrow and the
        /// two result screens.
        /// </summary>
        public static void AddCombatAssets()
        {
            GameObject level = Prefab("PassLevel1");
            // PassLevel.Camera finds the level's camera with GetComponentInChildren, so the level
            // prefab carries one as a child.
            Child(level, "Camera", typeof(Camera));
            // Keys go through AssetUtility.GetPrefabPath, the same helper used for every combat
            // prefab here except the result screens.
            Assets.Set(AssetUtility.GetPrefabPath("Level/PassLevel1"), level);

            GameObject grid = Prefab("grid");
            GameObject collider = Child(grid, "Collider", typeof(BoxCollider));
            // NameToLayer gives 8 here, the layer Build named Grid.
            collider.layer = LayerMask.NameToLayer("Grid");
            collider.GetComponent<BoxCollider>().size = new Vector3(2f, 0.1f, 2f);
            Assets.Set(AssetUtility.GetPrefabPath("grid"), grid);

            // Each unit type gets a player prefab and an _Enemy prefab, four in all:
            // Unit/Swordsman, Unit/Swordsman_Enemy, Unit/Archer and Unit/Archer_Enemy.
            foreach (string unit in new string[] { "Unit/Swordsman", "Unit/Archer" })
            {
                foreach (string asset in new string[] { unit, unit + "_Enemy" })
                {
                    // The NavMeshAgent is what Entity3D moves, and the AnimationInstancing is what
                    // Entity3DInstance animates.
                    GameObject go = Prefab(asset, typeof(NavMeshAgent), typeof(AnimationInstancing.AnimationInstancing));
                    // The clip names are the same strings that Anim3DState.ToString gives for
                    // Idle, Run, Attack and Victory, so PlayAnim(state) finds a clip for each of
                    // them.
                    go.GetComponent<AnimationInstancing.AnimationInstancing>().aniInfo = UnitAnimations();
                    Assets.Set(AssetUtility.GetPrefabPath(asset), go);
                }
            }

            // The hero carries an Animator instead, the component that Entity3D drives.
            Assets.Set(AssetUtility.GetPrefabPath("Hero/General"), Prefab("General", typeof(NavMeshAgent), typeof(Animator)));
            Assets.Set(AssetUtility.GetPrefabPath("Effects/ArcherArrow"), Prefab("ArcherArrow", typeof(TrailRenderer)));
            foreach (string form in new string[] { "CombatWin", "CombatLose" })
            {
                // Result screens are keyed by bare name and carry LuaUIFormLogic, the component
                // Program waits for to see that the combat has ended.
                Assets.Set(form, Prefab(form, typeof(Canvas), typeof(LuaUIFormLogic)));
            }
        }

        /// <summary>
        /// Builds a new list on each call, so the four unit prefabs share no list; every clip is 30
        /// frames long.
        /// </summary>
        private static List<AnimationInstancing.AnimationInfo> UnitAnimations()
        {
            List<AnimationInstancing.AnimationInfo> list = new List<AnimationInstancing.AnimationInfo>();
            foreach (string name in new string[] { "Idle", "Run", "Attack", "Victory" })
            {
                list.Add(new AnimationInstancing.AnimationInfo { animationName = name, totalFrame = 30 });
            }

            return list;
        }

        /// <summary>
        /// Drags the mouse with the left button from one screen point to another over a few
        /// frames, calling afterFrame after every frame (where a game script reads the input).
        /// </summary>
        public static void MouseDrag(Vector3 from, Vector3 to, Action afterFrame)
        {
            Input.mousePosition = from;
            Input.SetMouseButton(0, true);
            // The pointer moves after each afterFrame, so the pressed calls see it at from, 25%,
            // 50% and 75% of the way, and then at to; for example, from (0,0) to (100,0) gives x =
            // 0, 25, 50, 75 and then 100.
            for (int i = 1; i <= 4; i++)
            {
                EngineLoop.Step(FrameTime);
                afterFrame();
                Input.mousePosition = Vector3.Lerp(from, to, i / 4f);
            }

            EngineLoop.Step(FrameTime);
            afterFrame();
            // The script first sees the button held at to, then released in the sixth and last
            // frame.
            Input.SetMouseButton(0, false);
            EngineLoop.Step(FrameTime);
            afterFrame();
        }

        /// <summary>
        /// Steps that many frames of FrameTime each; zero or a negative count steps none.
        /// </summary>
        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Step(FrameTime);
            }
        }

        /// <summary>
        /// Steps frames until the condition holds; false when the cap is reached first.
        /// </summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames)
        {
            // The condition is checked before each step, so one that is already true returns with
            // no frame stepped; at the cap it is asked once more after the last step, so it runs
            // up to maxFrames + 1 times.
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }

                EngineLoop.Step(FrameTime);
            }

            return condition();
        }

        /// <summary>
        /// Sets a serialized field the way the engine fills it from the scene file.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            FindField(target, name).SetValue(target, value);
        }

        /// <summary>
        /// Reads a private field, e.g. the sides of a Combat, which the game keeps to itself.
        /// </summary>
        public static T GetField<T>(object target, string name)
        {
            // The cast throws InvalidCastException if the field holds a value of another type.
            return (T)FindField(target, name).GetValue(target);
        }

        /// <summary>
        /// Climbs from the runtime type through its base types, because GetField with these flags
        /// returns no private field declared on a base class; the most-derived match wins.
        /// </summary>
        private static FieldInfo FindField(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return field;
                }
            }

            throw new ArgumentException("No field " + name + " on " + target.GetType().FullName);
        }

        /// <summary>
        /// A blank prefab: an inactive object with just the components the code looks up.
        /// </summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            // Left inactive so the engine does not start the template object's components.
            go.SetActive(false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }

            return go;
        }

        /// <summary>
        /// Unlike Prefab, the child stays active; SetParent with false keeps its local transform
        /// under the parent rather than its world position.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }

            return go;
        }

        private static UIFadeForm MakeFadePrefab()
        {
            GameObject go = Prefab("UIFadeForm", typeof(Canvas), typeof(Image), typeof(UIFadeForm));
            UIFadeForm form = go.GetComponent<UIFadeForm>();
            // mBG is wired to the Image on the form's own object.
            SetField(form, "mBG", go.GetComponent<Image>());
            return form;
        }

        private static LoadingForm MakeLoadingPrefab()
        {
            GameObject go = Prefab("LoadingForm", typeof(Canvas), typeof(LoadingForm));
            LoadingForm form = go.GetComponent<LoadingForm>();
            SetField(form, "mDescriptionText", Child(go, "Description", typeof(Text)).GetComponent<Text>());
            // mProgressSlider is given an Image child, not a slider component.
            SetField(form, "mProgressSlider", Child(go, "Progress", typeof(Image)).GetComponent<Image>());
            return form;
        }

        private static DialogForm MakeDialogPrefab()
        {
            GameObject go = Prefab("DialogForm", typeof(Canvas), typeof(DialogForm));
            DialogForm form = go.GetComponent<DialogForm>();
            SetField(form, "mTitleText", Child(go, "Title", typeof(Text)).GetComponent<Text>());
            SetField(form, "mMessageText", Child(go, "Message", typeof(Text)).GetComponent<Text>());
            return form;
        }

        /// <summary>
        /// Tries the working directory first and then the program's base directory, climbing each
        /// to the filesystem root; the first directory holding Product/Lua wins, so a run from a
        /// build output folder still finds the repo.
        /// </summary>
        private static string FindRoot()
        {
            foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "Product", "Lua")))
                    {
                        return dir.FullName;
                    }
                }
            }

            throw new DirectoryNotFoundException("Product/Lua not found above " + Directory.GetCurrentDirectory());
        }
    }
}
