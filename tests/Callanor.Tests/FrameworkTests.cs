/*
 * Drives the game framework inside a built scene. Scene.Build creates the entry object whose
 * components the Game accessors return, Assets.Set registers objects under asset paths, and
 * Scene.Step(n) advances n frames so that loads, shows, timers and effect lifetimes move on.
 * Entities, effects, load events and the scaled and unscaled timer wheels are checked through what
 * they leave on Unity transforms, particle systems and shared lists. Lifecycle callbacks append to
 * lists, so the tests can assert the order of calls and not only that the calls happened.
 */
using System;
using System.Collections.Generic;
using Callanor.Example;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using XLua;
using Xunit;

namespace Callanor.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// This is the full path the short name "Box" resolves to, built with the same
        /// Assets/BundleResources/Prefabs prefix and .prefab suffix that AssetUtility.GetPrefabPath
        /// uses.
        /// </summary>
        private const string BoxPrefab = "Assets/BundleResources/Prefabs/Box.prefab";

        /// <summary>
        /// A CEntity that writes its lifecycle calls into a shared log as "name:Hook".
        /// </summary>
        private sealed class ProbeEntity : CEntity
        {
            private readonly string mTag;
            /// <summary>
            /// Every probe in a test shares this list, so it records the order of calls across
            /// entities.
            /// </summary>
            private readonly List<string> mLog;

            /// <summary>
            /// Passing cfg to the base constructor is enough to queue the show: the tests never
            /// call a show method, yet the entity is loaded after the next Scene.Step.
            /// </summary>
            public ProbeEntity(string tag, List<string> log, Config cfg) : base(cfg)
            {
                mTag = tag;
                mLog = log;
            }

            /// <summary>
            /// The base show runs first, so the log entry is written only after it finishes.
            /// </summary>
            public override void OnShow(CEntityLogic ent)
            {
                base.OnShow(ent);
                mLog.Add(mTag + ":Show");
            }

            public override void OnHide()
            {
                base.OnHide();
                mLog.Add(mTag + ":Hide");
            }

            /// <summary>
            /// Attach and detach hooks fire on both sides. AttachParent logs the child's AttachTo
            /// before the parent's Attached, and DetachParent logs the child's DetachFrom before
            /// the parent's Detached.
            /// </summary>
            public override void OnAttached() => mLog.Add(mTag + ":Attached");
            public override void OnDetached() => mLog.Add(mTag + ":Detached");
            public override void OnAttachTo() => mLog.Add(mTag + ":AttachTo");
            public override void OnDetachFrom() => mLog.Add(mTag + ":DetachFrom");
        }

        /// <summary>
        /// What a load event carried, copied in the handler (the args go back to the pool after it).
        /// </summary>
        private sealed class Got
        {
            public object Sender;
            public string Name;
            public string Atlas;
            public object Asset;
            public SpriteAtlas SpriteAtlas;
            /// <summary>
            /// Only the failure handlers set Status, and only the success handlers set Duration and
            /// Success, so a failed load reads Success false.
            /// </summary>
            public LoadResourceStatus Status;
            public float Duration;
            public bool Success;
        }

        /// <summary>
        /// Takes a Config from ReferencePool and fills in the asset and transform; Group and
        /// Priority are not touched here.
        /// </summary>
        private static CEntity.Config Cfg(string asset, Vector3 pos, Vector3 euler, Vector3 scale)
        {
            CEntity.Config cfg = ReferencePool.Acquire<CEntity.Config>();
            cfg.Asset = asset;
            cfg.Pos = pos;
            cfg.Euler = euler;
            cfg.Scale = scale;
            return cfg;
        }

        /// <summary>
        /// Compares by distance within 1e-3, because positions and angles pass through rotations
        /// and come back with float error.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
        }

        /// <summary>
        /// Goes from a CEntity to the framework entity by id; once the entity is hidden, GetEntity
        /// returns null, so this works only while the entity is shown.
        /// </summary>
        private static Transform Unit(CEntity e) => Game.Entity.GetEntity(e.GetID()).transform;

        /// <summary>
        /// When name matches the parent's name, the system goes on the root itself; otherwise it
        /// goes on a new child of that name. The delay, lifetime and loop set here feed the effect
        /// duration checks.
        /// </summary>
        private static ParticleSystem AddSystem(GameObject parent, string name, float delay, float life, bool loop)
        {
            GameObject go = parent.name == name ? parent : Scene.Child(parent, name);
            ParticleSystem ps = go.AddComponent<ParticleSystem>();
            ParticleSystem.MainModule main = ps.main;
            main.startDelay = delay;
            main.startLifetime = life;
            main.loop = loop;
            return ps;
        }

        private static Effect NewEffect(string asset, float customDuration, Action onStop)
        {
            Effect.EffConfig cfg = ReferencePool.Acquire<Effect.EffConfig>();
            cfg.Asset = asset;
            cfg.CustomDuration = customDuration;
            cfg.OnStop = onStop;
            return Game.Effect.Create(cfg);
        }

        [Fact]
        public void BootSetsEveryAccessorAndQuitShutsDown()
        {
            // Scene.Build returns the entry object, and every accessor below must be a component
            // on that same object.
            GameObject entry = Scene.Build();
            object[] accessors =
            {
                Game.Base, Game.Debugger, Game.Download, Game.Entity, Game.Event, Game.Fsm, Game.Localization,
                Game.Network, Game.ObjectPool, Game.Procedure, Game.Resource, Game.Scene, Game.Setting, Game.Sound,
                Game.UI, Game.WebRequest, Game.Lua, Game.Timer, Game.Effect, Game.GameData
            };
            foreach (object accessor in accessors)
            {
                Component component = Assert.IsAssignableFrom<Component>(accessor);
                Assert.Same(entry, component.gameObject);
            }

            bool quitSeen = false;
            // A C# delegate set as a Lua global lets the Lua quit hook report back into the test.
            Game.Lua.Env.Global.Set("quitProbe", (Action)(() => quitSeen = true));
            Game.Lua.DoString("function OnApplicationQuit() quitProbe() end");
            // The reference is kept because the check after quit reads Env through it rather than
            // through Game.Lua.
            LuaComponent lua = Game.Lua;

            // Quit only raises the request flag. The shutdown itself happens on the next
            // Scene.Step: it calls the Lua OnApplicationQuit, drops the Lua environment, removes
            // the components and destroys the entry.
            Game.Quit();
            Assert.True(EngineLoop.QuitRequested);
            Scene.Step(1);
            Assert.True(quitSeen);
            Assert.Null(lua.Env);
            Assert.Null(GameEntry.GetComponent<EventComponent>());
            // Unity's overloaded == reports a destroyed object as equal to null while the C#
            // reference still exists, which Assert.Null would not see.
            Assert.True(entry == null);
        }

        [Fact]
        public void SceneRunPlacesEntitiesWhereTheirConfigsSaid()
        {
            Scene.Build();
            Assets.Set(BoxPrefab, Scene.Prefab("Box"));
            var log = new List<string>();
            Vector3 createdAt = Vector3.one;
            CEntity.Config cfg = Cfg("Box", new Vector3(1, 2, 3), new Vector3(0, 90, 0), new Vector3(2, 2, 2));
            ProbeEntity e = null;
            // The callback reads e, which is assigned only after the constructor returns; this
            // works because OnCreate runs on a later step, not inside the constructor.
            cfg.OnCreate = () =>
            {
                createdAt = e.GetPosition();
                log.Add("Create");
            };
            e = new ProbeEntity("a", log, cfg);
            var other = new ProbeEntity("b", log, Cfg("Box", new Vector3(-5, 0, 7), Vector3.zero, Vector3.one));

            Assert.False(e.IsLoaded());
            Assert.Equal("Box", e.GetName());
            // Before load, the setters write into the config itself and GetPosition still returns
            // zero, because there is no transform yet.
            e.SetPosition(new Vector3(4, 5, 6));
            e.SetEuler(new Vector3(0, 45, 0));
            e.SetScale(new Vector3(3, 3, 3));
            Assert.Equal(new Vector3(4, 5, 6), cfg.Pos);
            Assert.Equal(new Vector3(0, 45, 0), cfg.Euler);
            Assert.Equal(new Vector3(3, 3, 3), cfg.Scale);
            Assert.Equal(Vector3.zero, e.GetPosition());

            // One step loads both entities. OnCreate runs before OnShow and already sees the
            // position set while the entity was pending, and the shows follow construction order.
            Scene.Step(1);
            Assert.True(e.IsLoaded() && other.IsLoaded());
            Near(new Vector3(4, 5, 6), Unit(e).localPosition);
            Near(new Vector3(0, 45, 0), Unit(e).localEulerAngles);
            Near(new Vector3(3, 3, 3), Unit(e).localScale);
            // With no parent, the world position equals the configured local one.
            Near(new Vector3(-5, 0, 7), other.GetPosition(true));
            Near(new Vector3(4, 5, 6), createdAt);
            Assert.Equal(new[] { "Create", "a:Show", "b:Show" }, log);
            Assert.True(e.IsActive());
        }

        [Fact]
        public void EntityWorldLocalNameAttachDetachAndDestroy()
        {
            Scene.Build();
            Assets.Set(BoxPrefab, Scene.Prefab("Box"));
            var log = new List<string>();
            var parent = new ProbeEntity("p", log, Cfg("Box", new Vector3(10, 0, 0), new Vector3(0, 90, 0), Vector3.one));
            var child = new ProbeEntity("c", log, Cfg("Box", new Vector3(1, 0, 0), Vector3.zero, Vector3.one));
            Assert.True(Scene.StepUntil(() => parent.IsLoaded() && child.IsLoaded(), 5));
            log.Clear();

            child.SetName("Hero");
            Assert.Equal("Hero", child.GetName());
            Assert.Equal("Hero", Unit(child).gameObject.name);

            // Attaching keeps the child's local coordinates rather than its world position. Local
            // (1,0,0) under a parent at (10,0,0) turned 90 degrees about y lands at world
            // (10,0,-1).
            child.AttachParent(parent);
            Assert.Equal(new[] { "c:AttachTo", "p:Attached" }, log);
            Assert.Same(Unit(parent), Unit(child).parent);
            Near(new Vector3(1, 0, 0), child.GetPosition());
            Near(new Vector3(10, 0, -1), child.GetPosition(true));

            // A world target is turned into local space: (10,0,5) minus the parent's position is
            // (0,0,5), and undoing the 90-degree turn gives (-5,0,0). Local (0,0,2) maps back to
            // world (12,0,0).
            child.SetPosition(new Vector3(10, 0, 5), true);
            Near(new Vector3(-5, 0, 0), child.GetPosition());
            child.SetPosition(new Vector3(0, 0, 2));
            Near(new Vector3(12, 0, 0), child.GetPosition(true));
            // A world yaw of 30 under a parent at yaw 90 gives a local yaw of -60, reported as
            // 300; a local yaw of 10 gives a world yaw of 100.
            child.SetEuler(new Vector3(0, 30, 0), true);
            Assert.Equal(30f, Unit(child).eulerAngles.y, 2);
            Assert.Equal(300f, Unit(child).localEulerAngles.y, 2);
            child.SetEuler(new Vector3(0, 10, 0));
            Assert.Equal(100f, Unit(child).eulerAngles.y, 2);

            log.Clear();
            // Detaching keeps the world position, so the child stays at (12,0,0).
            child.DetachParent();
            Assert.Equal(new[] { "c:DetachFrom", "p:Detached" }, log);
            Assert.NotSame(Unit(parent), Unit(child).parent);
            Near(new Vector3(12, 0, 0), child.GetPosition(true));

            log.Clear();
            GameObject unit = Unit(child).gameObject;
            // On a detached child, Destroy logs only Hide. The GameObject is deactivated rather
            // than destroyed, and the framework no longer knows the id.
            child.Destroy();
            Assert.Equal(new[] { "c:Hide" }, log);
            Assert.False(child.IsLoaded());
            Assert.False(unit.activeSelf);
            Assert.Null(Game.Entity.GetEntity(child.GetID()));
        }

        [Fact]
        public void EntityExtensionIdsPathsGroupsAndPriorities()
        {
            Scene.Build();
            Assets.Set(BoxPrefab, Scene.Prefab("Box"));
            Assets.Set("Raw/box.prefab", Scene.Prefab("RawBox"));
            LuaTable table = (LuaTable)Game.Lua.DoString("return {}");

            // Each ShowEntity call takes the next id downward from a negative start, one per call
            // across all the overloads.
            int a = EntityExtension.ShowEntity<CEntityLogic>("Box", null);
            int b = EntityExtension.ShowEntity<CEntityLogic>("Box", 50, null);
            // The Lua-table overloads keep the asset path as given and use LuaEntityLogic, while
            // the generic overloads expand the short name into the prefab path.
            int c = EntityExtension.ShowEntity("Raw/box.prefab", table);
            int d = EntityExtension.ShowEntity<CEntityLogic>("Box", "Unit", null);
            int f = EntityExtension.ShowEntity("Raw/box.prefab", "Unit", table);
            Assert.True(a < 0);
            Assert.Equal(new[] { a - 1, a - 2, a - 3, a - 4 }, new[] { b, c, d, f });
            Scene.Step(1);

            UnityGameFramework.Runtime.Entity ea = Game.Entity.GetEntity(a), eb = Game.Entity.GetEntity(b);
            UnityGameFramework.Runtime.Entity ec = Game.Entity.GetEntity(c), ed = Game.Entity.GetEntity(d), ef = Game.Entity.GetEntity(f);
            Assert.Equal(BoxPrefab, ea.EntityAssetName);
            Assert.Equal(BoxPrefab, eb.EntityAssetName);
            Assert.Equal("Raw/box.prefab", ec.EntityAssetName);
            Assert.IsType<CEntityLogic>(ea.Logic);
            Assert.IsType<LuaEntityLogic>(ec.Logic);
            Assert.IsType<LuaEntityLogic>(ef.Logic);
            // Overloads that take no group name place their entities in "LuaEntity".
            Assert.Equal(new[] { "LuaEntity", "LuaEntity", "LuaEntity", "Unit", "Unit" },
                new[] { ea.EntityGroupName, eb.EntityGroupName, ec.EntityGroupName, ed.EntityGroupName, ef.EntityGroupName });

            // Shown in priority order, so they sit in their group in that order: c (100), b (50), a (0).
            Transform group = ea.transform.parent;
            Assert.Equal(new[] { ec.transform, eb.transform, ea.transform }, new[] { group.GetChild(0), group.GetChild(1), group.GetChild(2) });
            // In the Unit group, f, made by the Lua-table overload like c, sits ahead of d even
            // though it was shown after it.
            Assert.Equal(new[] { ef.transform, ed.transform }, new[] { ed.transform.parent.GetChild(0), ed.transform.parent.GetChild(1) });
        }

        [Fact]
        public void CEntityGroupAndPriorityBranches()
        {
            Scene.Build();
            Assets.Set(BoxPrefab, Scene.Prefab("Box"));
            var log = new List<string>();
            CEntity.Config plain = Cfg("Box", Vector3.zero, Vector3.zero, Vector3.one);
            CEntity.Config grouped = Cfg("Box", Vector3.zero, Vector3.zero, Vector3.one);
            grouped.Group = "Unit";
            CEntity.Config urgent = Cfg("Box", Vector3.zero, Vector3.zero, Vector3.one);
            urgent.Group = "Unit";
            // Priority 5 lets the last-created entity show first, ahead of the two whose priority
            // was not set.
            urgent.Priority = 5;
            var e1 = new ProbeEntity("plain", log, plain);
            var e2 = new ProbeEntity("grouped", log, grouped);
            var e3 = new ProbeEntity("urgent", log, urgent);
            Scene.Step(1);

            Assert.Equal("LuaEntity", Game.Entity.GetEntity(e1.GetID()).EntityGroupName);
            Assert.Equal("Unit", Game.Entity.GetEntity(e2.GetID()).EntityGroupName);
            Assert.Equal("Unit", Game.Entity.GetEntity(e3.GetID()).EntityGroupName);
            Assert.Equal(BoxPrefab, Game.Entity.GetEntity(e3.GetID()).EntityAssetName);
            Assert.Equal("urgent:Show", log[0]);
        }

        [Fact]
        public void EffectGroupNameLayerAndDurationFromParticles()
        {
            Scene.Build();
            GameObject fx = Scene.Prefab("Fx");
            AddSystem(fx, "Fx", 0.5f, 2f, false);
            AddSystem(fx, "Hidden", 0f, 4f, false).GetComponent<ParticleSystemRenderer>().enabled = false;
            ParticleSystem.EmissionModule mute = AddSystem(fx, "Mute", 1f, 3f, false).emission;
            mute.enabled = false;
            fx.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            Assets.Set("Assets/BundleResources/Prefabs/Fx.prefab", fx);
            GameObject spark = Scene.Prefab("Spark");
            AddSystem(spark, "Spark", 0f, 0.5f, false);
            Assets.Set("Assets/BundleResources/Prefabs/Spark.prefab", spark);

            var stopped = new List<string>();
            Effect.EffConfig cfg = ReferencePool.Acquire<Effect.EffConfig>();
            cfg.Asset = "Fx";
            cfg.Group = "Unit";
            cfg.Name = "Boom";
            cfg.Layer = 8;
            cfg.CustomDuration = 1f;
            cfg.Scale = new Vector3(2f, 2f, 2f);
            cfg.OnStop = () => stopped.Add("Fx");
            Effect fxEffect = Game.Effect.Create(cfg);
            // Create replaces the requested group with "Effect".
            Assert.Equal("Effect", cfg.Group);
            Effect sparkEffect = NewEffect("Spark", 2f, () => stopped.Add("Spark"));

            Scene.Step(1);
            Transform unit = Unit(fxEffect);
            Assert.Equal("Effect", Game.Entity.GetEntity(fxEffect.GetID()).EntityGroupName);
            Assert.Equal("Boom", fxEffect.GetName());
            // The layer reaches the root and the muted child but not the child whose renderer is
            // off, which keeps layer 0.
            Assert.Equal(8, unit.gameObject.layer);
            Assert.Equal(0, unit.Find("Hidden").gameObject.layer);
            Assert.Equal(8, unit.Find("Mute").gameObject.layer);
            // cfg.Scale replaces the prefab's 0.5 while the effect is shown.
            Assert.Equal(2f, unit.localScale.x);

            // Fx: 0.5 + 2 = 2.5 s (the hidden and muted systems don't count, CustomDuration 1 is shorter);
            // Spark: 0.5 s lengthened to its CustomDuration of 2 s.
            Scene.Step(56);
            Assert.Empty(stopped);
            // The step counts place each check on either side of a stop time: Spark's 2 s falls
            // within these six steps, and Fx's 2.5 s within the last four.
            Scene.Step(6);
            Assert.Equal(new[] { "Spark" }, stopped);
            Scene.Step(11);
            Assert.Equal(new[] { "Spark" }, stopped);
            Scene.Step(4);
            Assert.Equal(new[] { "Spark", "Fx" }, stopped);
            Assert.False(fxEffect.IsLoaded());
            Assert.False(unit.gameObject.activeSelf);
            // The prefab's own scale is put back on destroy.
            Assert.Equal(0.5f, unit.localScale.x);
        }

        [Fact]
        public void LoopingEffectsLiveUntilDeletedThenRunTheirDurationOut()
        {
            Scene.Build();
            Assets.Set("Assets/BundleResources/Prefabs/Empty.prefab", Scene.Prefab("Empty"));
            GameObject loop = Scene.Prefab("Loop");
            AddSystem(loop, "Loop", 0f, 1f, true);
            Assets.Set("Assets/BundleResources/Prefabs/Loop.prefab", loop);
            GameObject once = Scene.Prefab("Once");
            AddSystem(once, "Once", 0f, 5f, false);
            Assets.Set("Assets/BundleResources/Prefabs/Once.prefab", once);

            var stopped = new List<string>();
            // Empty has no particle systems and Loop loops, so neither stops on its own, whatever
            // its CustomDuration. Once lasts 5 s, which the 90 steps fall short of.
            Effect empty = NewEffect("Empty", 0.5f, () => stopped.Add("Empty"));
            Effect looping = NewEffect("Loop", 0f, () => stopped.Add("Loop"));
            Effect oneShot = NewEffect("Once", 0f, () => stopped.Add("Once"));
            Scene.Step(90);
            Assert.Empty(stopped);
            ParticleSystem loopSystem = Unit(looping).GetComponent<ParticleSystem>();

            // Delete with false lets an effect run out: Loop's emission turns off at once, then
            // Empty stops after its 0.5 s and Loop after its 1 s particle lifetime. Delete with no
            // flag stops Once by the next step.
            Game.Effect.Delete(empty, false);
            Game.Effect.Delete(looping, false);
            Game.Effect.Delete(oneShot);
            Assert.False(loopSystem.emission.enabled);
            Scene.Step(1);
            Assert.Equal(new[] { "Once" }, stopped);
            Scene.Step(12);
            Assert.Equal(new[] { "Once" }, stopped);
            Scene.Step(4);
            Assert.Equal(new[] { "Once", "Empty" }, stopped);
            Scene.Step(14);
            Assert.Equal(new[] { "Once", "Empty", "Loop" }, stopped);
            // The emission turned off by Delete is put back as it was on show.
            Assert.True(loopSystem.emission.enabled);
        }

        [Fact]
        public void EffectPauseResumeAndClear()
        {
            Scene.Build();
            GameObject fx = Scene.Prefab("Fx");
            AddSystem(fx, "Fx", 0f, 1f, false);
            Assets.Set("Assets/BundleResources/Prefabs/Fx.prefab", fx);
            var stopped = new List<string>();
            Effect eff = NewEffect("Fx", 0f, () => stopped.Add("a"));
            Scene.Step(15);
            ParticleSystem ps = Unit(eff).GetComponent<ParticleSystem>();

            // PauseAll pauses the particle systems and the effect clock together: 60 paused steps
            // bring no stop, and the remaining lifetime runs down only after ResumeAll.
            Game.Effect.PauseAll();
            Assert.True(ps.isPaused);
            Scene.Step(60);
            Assert.Empty(stopped);
            Game.Effect.ResumeAll();
            Assert.True(ps.isPlaying);
            Scene.Step(12);
            Assert.Empty(stopped);
            Scene.Step(6);
            Assert.Equal(new[] { "a" }, stopped);

            NewEffect("Fx", 0f, () => stopped.Add("shown"));
            Scene.Step(1);
            Effect pending = NewEffect("Fx", 0f, () => stopped.Add("pending"));
            // Clear stops every effect before it returns, calling OnStop in creation order for
            // shown effects and for one still waiting to load; the pending one is never shown
            // afterwards.
            Game.Effect.Clear();
            Assert.Equal(new[] { "a", "shown", "pending" }, stopped);
            Scene.Step(2);
            Assert.Null(Game.Entity.GetEntity(pending.GetID()));
        }

        private static Dictionary<object, Got> ListenToLoads()
        {
            var got = new Dictionary<object, Got>();
            // Asset results are keyed by their user data, and sprite results by the sender, which
            // is the Image the sprite was loaded for.
            Game.Event.Subscribe(LoadAssetSuccessEventArgs.EventId, (s, e) =>
            {
                var a = (LoadAssetSuccessEventArgs)e;
                got[a.UserData] = new Got { Sender = s, Name = a.AssetName, Asset = a.Asset, Duration = a.Duration, Success = true };
            });
            Game.Event.Subscribe(LoadAssetFailureEventArgs.EventId, (s, e) =>
            {
                var a = (LoadAssetFailureEventArgs)e;
                got[a.UserData] = new Got { Sender = s, Name = a.AssetName, Status = a.Status };
            });
            Game.Event.Subscribe(LoadSpriteSuccessEventArgs.EventId, (s, e) =>
            {
                var a = (LoadSpriteSuccessEventArgs)e;
                got[s] = new Got { Sender = s, Name = a.SpriteName, Atlas = a.AtlasName, Asset = a.Sprite, SpriteAtlas = a.SpriteAtlas, Duration = a.Duration, Success = true };
            });
            Game.Event.Subscribe(LoadSpriteFailureEventArgs.EventId, (s, e) =>
            {
                var a = (LoadSpriteFailureEventArgs)e;
                got[s] = new Got { Sender = s, Name = a.SpriteName, Atlas = a.AtlasName, Status = a.Status };
            });
            return got;
        }

        private static Image NewImage(string name) => new GameObject(name).AddComponent<Image>();

        [Fact]
        public void AssetAndSpriteLoadsFireSuccessEvents()
        {
            Scene.Build();
            var text = new TextAsset("hello");
            var icon = new Sprite { name = "icon" };
            var sword = new Sprite { name = "sword" };
            var atlas = new SpriteAtlas(new Sprite { name = "shield" }, sword);
            Assets.Set("Data/hello.txt", text);
            Assets.Set("Assets/BundleResources/UI/icon.png", icon);
            Assets.Set("Assets/BundleResources/UI/UI/Icons.spriteatlas", atlas);
            Dictionary<object, Got> got = ListenToLoads();
            Image image1 = NewImage("i1"), image2 = NewImage("i2");
            object args = new object();

            // LoadAsset uses the path as given, and LoadSprite looks under
            // Assets/BundleResources/UI. LoadSpriteFromAtlas takes the last segment, without its
            // extension, as the sprite name and loads the rest plus .spriteatlas, so
            // UI/Icons/sword.png asks for sword in UI/Icons.spriteatlas.
            UIExtension.LoadAsset("Data/hello.txt", args);
            UIExtension.LoadSprite("icon.png", image1);
            UIExtension.LoadSpriteFromAtlas("UI/Icons/sword.png", image2);
            Assert.True(Scene.StepUntil(() => got.Count == 3, 5));

            Assert.True(got[args].Success);
            // Asset events carry no sender, and the reported duration equals one Scene.FrameTime.
            Assert.Null(got[args].Sender);
            Assert.Equal("Data/hello.txt", got[args].Name);
            Assert.Same(text, got[args].Asset);
            Assert.Equal(Scene.FrameTime, got[args].Duration, 3);
            Assert.True(got[image1].Success);
            Assert.Equal("icon.png", got[image1].Name);
            Assert.Same(icon, got[image1].Asset);
            Assert.True(got[image2].Success);
            Assert.Equal("sword", got[image2].Name);
            Assert.Equal("UI/Icons.spriteatlas", got[image2].Atlas);
            Assert.Same(sword, got[image2].Asset);
            Assert.Same(atlas, got[image2].SpriteAtlas);
        }

        [Fact]
        public void AssetAndSpriteLoadFailuresCarryTheirStatus()
        {
            Scene.Build();
            // A null registered under a path fails as AssetError, while an unregistered path fails
            // as NotExist.
            Assets.Set("Data/null.txt", null);
            Assets.Set("Assets/BundleResources/UI/null.png", null);
            Assets.Set("Assets/BundleResources/UI/text.png", new TextAsset("not a sprite"));
            Assets.Set("Assets/BundleResources/UI/UI/Icons.spriteatlas", new SpriteAtlas(new Sprite { name = "shield" }));
            Assets.Set("Assets/BundleResources/UI/UI/Bad.spriteatlas", new TextAsset("not an atlas"));
            Assets.Set("Assets/BundleResources/UI/UI/v1.0.spriteatlas", new SpriteAtlas(new Sprite { name = "sword" }));
            Dictionary<object, Got> got = ListenToLoads();
            // Separate user data objects keep the two asset failures apart in the result map.
            object missing = "missing", nullAsset = "null";
            Image[] images = new Image[7];
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = NewImage("i" + i);
            }

            UIExtension.LoadAsset("Data/none.txt", missing);
            UIExtension.LoadAsset("Data/null.txt", nullAsset);
            UIExtension.LoadSprite("none.png", images[0]);
            UIExtension.LoadSprite("null.png", images[1]);
            UIExtension.LoadSprite("text.png", images[2]);
            // The atlas loads but holds no sprite named sword, so the failure is AssetError with
            // the sprite and atlas names filled in.
            UIExtension.LoadSpriteFromAtlas("UI/Icons/sword.png", images[3]);
            UIExtension.LoadSpriteFromAtlas("UI/Bad/sword.png", images[4]);
            UIExtension.LoadSpriteFromAtlas("UI/None/sword.png", images[5]);
            UIExtension.LoadSpriteFromAtlas("UI/v1.0/sword", images[6]);
            // Nine events are expected: two asset loads and seven sprite loads.
            Assert.True(Scene.StepUntil(() => got.Count == 9, 5));

            Assert.Equal(LoadResourceStatus.NotExist, got[missing].Status);
            Assert.Equal(LoadResourceStatus.AssetError, got[nullAsset].Status);
            Assert.False(got[missing].Success || got[nullAsset].Success);
            Assert.Equal("Data/null.txt", got[nullAsset].Name);
            Assert.Equal(LoadResourceStatus.NotExist, got[images[0]].Status);
            Assert.Equal(LoadResourceStatus.AssetError, got[images[1]].Status);
            // DESIGN: an asset of the wrong type fails in the resource component with TypeError.
            Assert.Equal(LoadResourceStatus.TypeError, got[images[2]].Status);
            Assert.False(got[images[3]].Success);
            Assert.Equal(LoadResourceStatus.AssetError, got[images[3]].Status);
            Assert.Equal("sword", got[images[3]].Name);
            Assert.Equal("UI/Icons.spriteatlas", got[images[3]].Atlas);
            Assert.Equal(LoadResourceStatus.TypeError, got[images[4]].Status);
            Assert.Equal(LoadResourceStatus.NotExist, got[images[5]].Status);
            // The last '.' before the last '/': nothing is stripped from the sprite name.
            Assert.True(got[images[6]].Success);
            Assert.Equal("sword", got[images[6]].Name);
            Assert.Equal("UI/v1.0.spriteatlas", got[images[6]].Atlas);
        }

        [Fact]
        public void TimersFollowScaledAndUnscaledTime()
        {
            Scene.Build();
            var fired = new List<string>();
            // At normal time scale both wheels fire after 200 ms, and the scaled timer fires first
            // within the same step.
            Game.Timer.Add(200, 0, sn => { fired.Add("scaled"); return 0; });
            Game.Timer.AddUnscaled(200, 0, sn => { fired.Add("unscaled"); return 0; });
            Scene.Step(5);
            Assert.Empty(fired);
            Scene.Step(3);
            Assert.Equal(new[] { "scaled", "unscaled" }, fired);

            fired.Clear();
            Game.Timer.Add(200, 0, sn => { fired.Add("scaled"); return 0; });
            Game.Timer.AddUnscaled(200, 0, sn => { fired.Add("unscaled"); return 0; });
            // With timeScale 0 only unscaled time moves, and the scaled timer needs its full 200
            // ms once the scale is back to 1. Setting it back to 1 also restores the shared static
            // value for later tests.
            Time.timeScale = 0f;
            Scene.Step(30);
            Assert.Equal(new[] { "unscaled" }, fired);
            Time.timeScale = 1f;
            Scene.Step(8);
            Assert.Equal(new[] { "unscaled", "scaled" }, fired);
        }

        [Fact]
        public void TimerRepeatDeleteAndDeleteAll()
        {
            Scene.Build();
            // Clearing first makes the ids restart at 1 on both wheels.
            Game.Timer.DeleteAll();
            int repeats = 0, once = 0, kept = 0, deleted = 0, unscaledKept = 0, dropped = 0;
            // The first two calls return 100 and repeat the timer; the third returns 0, giving
            // three calls at about 100, 200 and 300 ms.
            int stopAfterThree = Game.Timer.Add(100, 0, sn => ++repeats < 3 ? 100 : 0);
            Game.Timer.Add(100, 500, sn => { once++; return 0; });
            int scaledId = Game.Timer.Add(100, 0, sn => { deleted++; return 0; });
            int unscaledId = Game.Timer.AddUnscaled(100, 0, sn => { unscaledKept++; return 0; });
            int unscaledDeleted = Game.Timer.AddUnscaled(100, 0, sn => { deleted++; return 0; });
            int scaledKept = Game.Timer.Add(100, 0, sn => { kept++; return 0; });
            // In call order, the scaled wheel hands out ids 1, 2, 3, 4 and the unscaled wheel 1,
            // 2.
            Assert.Equal(new[] { 1, 3, 1, 2, 4 }, new[] { stopAfterThree, scaledId, unscaledId, unscaledDeleted, scaledKept });

            // Ids are per wheel: Delete(3) and DeleteUnscaled(2) touch only their own wheel.
            Game.Timer.Delete(scaledId);
            Game.Timer.DeleteUnscaled(unscaledDeleted);
            Scene.Step(45);
            Assert.Equal(3, repeats);
            Assert.Equal(1, once);
            Assert.Equal(0, deleted);
            Assert.Equal(1, kept);
            Assert.Equal(1, unscaledKept);

            Game.Timer.Add(100, 0, sn => { dropped++; return 0; });
            Game.Timer.AddUnscaled(100, 0, sn => { dropped++; return 0; });
            // DeleteAll drops pending timers on both wheels and resets their ids, so the next Add
            // and AddUnscaled each return 1.
            Game.Timer.DeleteAll();
            Scene.Step(15);
            Assert.Equal(0, dropped);
            Assert.Equal(1, Game.Timer.Add(100, 0, sn => 0));
            Assert.Equal(1, Game.Timer.AddUnscaled(100, 0, sn => 0));
        }
    }
}
