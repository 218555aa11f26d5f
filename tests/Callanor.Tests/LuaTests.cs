/*
 * Runs Lua through the game's Lua runtime and checks what comes back across the boundary between
 * Lua and C#. A built scene provides Game.Lua. LuaSandbox points script lookup at a temp folder,
 * either as the editor product folder or as the persistent and streaming folders of a player.
 * LuaProbe's static list lets Lua code report calls that C# then asserts. Together the tests cover
 * DoString results, script caching and hot reload, loader search order and decryption, queued
 * events, and generated wrappers for engine and game types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AnimationInstancing;
using Callanor;
using Callanor.Example;
using UnityEngine;
using UnityEngine.LowLevel;
using UnityEngine.UI;
using Xunit;

namespace Callanor.Tests
{
    /// <summary>
    /// What Lua scripts report back to the tests (called from Lua as CS.Callanor.Tests.LuaProbe.Note).
    /// </summary>
    public static class LuaProbe
    {
        /// <summary>
        /// Shared by every test that uses it and never cleared automatically. Each test that
        /// asserts on it clears it first.
        /// </summary>
        public static readonly List<string> Notes = new List<string>();

        public static void Note(string text)
        {
            Notes.Add(text);
        }
    }

    /// <summary>
    /// A temp folder for Lua scripts: as the product folder of editor mode (the working directory) or as the
    /// persistent and streaming folders of a player build. Deleted on dispose.
    /// </summary>
    internal sealed class LuaSandbox : IDisposable
    {
        /// <summary>
        /// Each sandbox gets its own folder, named from a fresh GUID formatted as 32 hex digits
        /// without hyphens.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "callanor-lua-" + Guid.NewGuid().ToString("N"));

        public LuaSandbox(bool editorMode)
        {
            Directory.CreateDirectory(Root);
            // Switches the whole game between editor and player lookup. This is global state, so
            // it lasts beyond the sandbox.
            Game.Base.EditorResourceMode = editorMode;
            if (editorMode)
            {
                // In editor mode, relative script paths resolve against the process's working
                // directory.
                Directory.SetCurrentDirectory(Root);
            }
            else
            {
                // In player mode, the loader searches these two folders under the sandbox instead.
                Application.persistentDataPath = Path.Combine(Root, "persistent");
                Application.streamingAssetsPath = Path.Combine(Root, "streaming");
            }
        }

        /// <summary>
        /// Creates any missing parent folders and returns the full path so the test can later
        /// rewrite or delete the file.
        /// </summary>
        public string Write(string relative, byte[] bytes)
        {
            string path = Path.Combine(Root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        public string Write(string relative, string text)
        {
            // Encoding.GetBytes adds no byte order mark, so the file holds only the given text.
            return Write(relative, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Restores the working directory before deleting, so the process is not left inside a
        /// folder that no longer exists.
        /// </summary>
        public void Dispose()
        {
            Directory.SetCurrentDirectory(Scene.RootPath);
            Directory.Delete(Root, true);
        }
    }

    public class LuaTests
    {
        /// <summary>
        /// Passes null through, so a missing script compares as null instead of throwing.
        /// </summary>
        private static string Text(byte[] bytes)
        {
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        private static object Lua(string code)
        {
            return Game.Lua.DoString(code);
        }

        // ---- The jobs, through the scene ----

        [Fact]
        public void LuaRuntimeRunsTheSceneScripts()
        {
            Scene.Build();
            object[] values = Assert.IsType<object[]>(Lua("return type(ClientInit), 1 + 2"));
            // Lua integers come back as long, so 1 + 2 is compared as 3L.
            Assert.Equal(new object[] { "function", 3L }, values);
        }

        [Fact]
        public void LuaLoaderRunsAPlayerScript()
        {
            Scene.Build();
            using (LuaSandbox box = new LuaSandbox(false))
            {
                box.Write("streaming/Lua/t4a/hello.dat", "return 'hello ' .. 6 * 7");
                // The loader looks for the .dat file under streaming/Lua, and CallScript returns
                // the chunk's single value.
                Assert.Equal("hello 42", LuaLoader.CallScript("t4a/hello"));
            }
        }

        [Fact]
        public void LuaEventsReachALuaHandler()
        {
            Scene.Build();
            Lua("got = {} function onEvt(sender, e) got[#got + 1] = e.EventType .. ':' .. e.UserData end "
                + "CS.Callanor.LuaCallStatic.AddEvent(CS.Callanor.LuaSendEventArgs.EventId, onEvt) "
                + "CS.Callanor.LuaCallStatic.FireEvent(42, nil, 'payload')");
            // The event is queued and reaches the Lua handler only after a frame, as
            // "type:userdata".
            Scene.Step(1);
            Assert.Equal("42:payload", Lua("return table.concat(got, ',')"));
        }

        [Fact]
        public void LoadingFormWrapReachesTheOpenedForm()
        {
            Scene.Build();
            // The form opened from Lua is the same instance that C# gets back from OpenLoadingUI.
            LoadingForm form = Assert.IsType<LoadingForm>(Lua("local f = CS.Callanor.Game.GameData:OpenLoadingUI() f:SetProgress(0.5, 'half') return f"));
            Assert.Same(Game.GameData.OpenLoadingUI(), form);
            Assert.Equal(0.5f, form.transform.Find("Progress").GetComponent<Image>().fillAmount);
            Assert.Equal("half", form.transform.Find("Description").GetComponent<Text>().text);
            // Reset called from Lua clears the bar and the text, just like closing the form.
            Lua("CS.Callanor.Game.GameData:OpenLoadingUI():Reset()");
            Assert.Equal(0f, form.transform.Find("Progress").GetComponent<Image>().fillAmount);
            Assert.Equal("", form.transform.Find("Description").GetComponent<Text>().text);
        }

        // ---- 1. Lua runtime (Game.Lua) ----

        [Fact]
        public void DoStringGivesOneValueSeveralAsArrayErrorAsText()
        {
            Scene.Build();
            Assert.Equal(7L, Lua("return 7"));
            // Several return values come back as an object array, and no return value gives an
            // empty array, not null.
            Assert.Equal(new object[] { 1L, "a", true }, Assert.IsType<object[]>(Lua("return 1, 'a', true")));
            Assert.Empty(Assert.IsType<object[]>(Lua("local x = 1")));
            // A Lua error is returned as its message text, mentioning LuaException, instead of
            // being thrown into C#.
            string error = Assert.IsType<string>(Lua("error('bad thing')"));
            Assert.Contains("bad thing", error);
            Assert.Contains("LuaException", error);
        }

        [Fact]
        public void GetScriptsReadsEditorProductOnceAndRequireSharesTheCache()
        {
            Scene.Build();
            using (LuaSandbox box = new LuaSandbox(true))
            {
                string file = box.Write("Product/Lua/a/b/c.lua", "return 'v1'");
                Assert.Equal("return 'v1'", Text(Game.Lua.GetScripts("a.b.c")));
                File.WriteAllText(file, "return 'v2'");
                // The first read is cached: changing the file has no effect, and the dotted and
                // slashed names share one entry.
                Assert.Equal("return 'v1'", Text(Game.Lua.GetScripts("a.b.c")));
                Assert.Equal("return 'v1'", Text(Game.Lua.GetScripts("a/b/c")));

                string module = box.Write("Product/Lua/m/req.lua", "return { n = 5 }");
                // require goes through the same cache, so the module still loads after its file is
                // deleted, once package.loaded is cleared.
                Assert.Equal(5L, Lua("return require('m.req').n"));
                File.Delete(module);
                Assert.Equal("return { n = 5 }", Text(Game.Lua.GetScripts("m.req")));
                Assert.Equal(5L, Lua("package.loaded['m.req'] = nil return require('m.req').n"));
            }
        }

        [Fact]
        public void StartLuaRunsAScriptAndHotReloadDropsItsBytes()
        {
            Scene.Build();
            using (LuaSandbox box = new LuaSandbox(true))
            {
                string file = box.Write("Product/Lua/h/mod.lua", "return 'old'");
                Assert.Equal("old", Game.Lua.StartLua("h.mod"));
                File.WriteAllText(file, "return 'new'");
                // StartLua also uses the cached bytes, so the edit is not seen yet.
                Assert.Equal("old", Game.Lua.StartLua("h.mod"));

                Lua("function luahotload(path) CS.Callanor.Tests.LuaProbe.Note('hotload ' .. path) end");
                LuaProbe.Notes.Clear();
                // HotReLoad calls the Lua global luahotload with the slashed path and drops the
                // cached bytes, so the next StartLua reads the new file.
                Game.Lua.HotReLoad("h/mod");
                Assert.Equal(new[] { "hotload h/mod" }, LuaProbe.Notes);
                Assert.Equal("new", Game.Lua.StartLua("h.mod"));
            }
        }

        [Fact]
        public void SubscribeFireAndUnSubscribeFromLua()
        {
            Scene.Build();
            // The same Lua function is subscribed twice, yet Fire below records "one" only once.
            Lua("seen = {} function onFire(data) seen[#seen + 1] = data end "
                + "CS.Callanor.Game.Lua:Subscribe(7, onFire) CS.Callanor.Game.Lua:Subscribe(7, onFire)");
            List<object> csSeen = new List<object>();
            Action<object> csHandler = data => csSeen.Add(data);
            Game.Lua.Subscribe(7, csHandler);

            Game.Lua.Fire(7, "one");
            Game.Lua.Fire(8, "other id");
            // Firing id 8 reaches neither handler, so delivery is by id.
            Assert.Equal("one", Lua("return table.concat(seen, ',')"));
            Assert.Equal(new object[] { "one" }, csSeen);

            Lua("CS.Callanor.Game.Lua:UnSubscribe(7, onFire)");
            Game.Lua.Fire(7, "two");
            // Unsubscribing from Lua removes only the Lua handler. The C# handler still receives
            // "two".
            Assert.Equal("one", Lua("return table.concat(seen, ',')"));
            Assert.Equal(new object[] { "one", "two" }, csSeen);
            Game.Lua.UnSubscribe(7, csHandler);
            Game.Lua.Fire(7, "three");
            // After its own UnSubscribe, the C# handler misses "three".
            Assert.Equal(2, csSeen.Count);
        }

        [Fact]
        public void ApplicationFocusPauseAndQuitReachLuaGlobals()
        {
            Scene.Build();
            LuaProbe.Notes.Clear();
            Lua("local note = CS.Callanor.Tests.LuaProbe.Note "
                + "function OnApplicationFocus(f) note('focus ' .. tostring(f)) end "
                + "function OnApplicationPause(p) note('pause ' .. tostring(p)) end "
                + "function OnApplicationQuit() note('quit') end");
            EngineLoop.SendApplicationFocus(false);
            EngineLoop.SendApplicationPause(true);
            // Quitting takes effect on the next frame, after the focus and pause messages have
            // reached their Lua globals in order.
            Game.Quit();
            Scene.Step(1);
            Assert.Equal(new[] { "focus false", "pause true", "quit" }, LuaProbe.Notes);
            // Once the quit hook has run, the Lua environment is released and Env is null.
            Assert.Null(Game.Lua.Env);
        }

        [Fact]
        public void UpdateRunsTheLuaGcOnceTheIntervalHasPassed()
        {
            Scene.Build();
            LuaComponent lua = Game.Lua;
            // The interval of 0.09 lies past two frames but within three.
            lua.m_UnloadUnusedAssetsInterval = 0.09f;
            lua.m_LastOperationElapse = 0f;
            // Elapsed time still grows with timeScale at 0, so the timer does not follow scaled
            // time.
            Time.timeScale = 0f;
            Scene.Step(2);
            Assert.Equal(2 * Scene.FrameTime, lua.m_LastOperationElapse, 4);
            int collections = GC.CollectionCount(GC.MaxGeneration);
            Scene.Step(1);
            Assert.Equal(0f, lua.m_LastOperationElapse);
            // The third frame crosses the interval, which resets the timer and forces at least one
            // full collection.
            Assert.True(GC.CollectionCount(GC.MaxGeneration) > collections);

            // A negative interval never triggers, so the elapsed time just keeps accumulating.
            lua.m_UnloadUnusedAssetsInterval = -1f;
            Scene.Step(5);
            Assert.Equal(5 * Scene.FrameTime, lua.m_LastOperationElapse, 4);
            Time.timeScale = 1f;
        }

        // ---- 2. Script loading (LuaLoader) ----

        [Fact]
        public void PersistentScriptWinsOverStreamingAsset()
        {
            Scene.Build();
            using (LuaSandbox box = new LuaSandbox(false))
            {
                box.Write("streaming/Lua/p/s.dat", "return 'streaming'");
                string persistent = box.Write("persistent/Lua/p/s.dat", "return 'persistent'");
                box.Write("streaming/Lua/p/s.lua", "return 'lua file'");
                // Only .dat files count: the .lua file is ignored, and the persistent copy wins
                // over the streaming one.
                Assert.Equal("return 'persistent'", Text(LuaLoader.LoadScript("p/s")));
                File.Delete(persistent);
                Assert.Equal("return 'streaming'", Text(LuaLoader.LoadScript("p/s")));
                // On Android the packaged streaming asset is read through AndroidUtility.
                Application.platform = RuntimePlatform.Android;
                Assert.Equal("return 'streaming'", Text(LuaLoader.LoadScript("p/s")));
                // A script in neither folder gives null.
                Assert.Null(LuaLoader.LoadScript("p/none"));
                Application.platform = RuntimePlatform.LinuxPlayer;
            }
        }

        [Fact]
        public void BomIsStrippedAndEncryptedScriptsAreDecrypted()
        {
            Scene.Build();
            using (LuaSandbox box = new LuaSandbox(false))
            {
                byte[] plain = Encoding.UTF8.GetBytes("return 'bom'");
                byte[] withBom = new byte[plain.Length + 3];
                withBom[0] = 0xEF;
                withBom[1] = 0xBB;
                withBom[2] = 0xBF;
                Array.Copy(plain, 0, withBom, 3, plain.Length);
                box.Write("streaming/Lua/e/bom.dat", withBom);
                // The loader drops the three UTF-8 byte order mark bytes, leaving exactly the
                // plain text.
                Assert.Equal(plain, LuaLoader.LoadScript("e/bom"));

                byte[] secret = Encoding.UTF8.GetBytes("return 'secret ' .. 1");
                // Passing a clone keeps secret unchanged whatever the encryptor does with its
                // input, so the decrypted result can be compared to it.
                box.Write("persistent/Lua/e/sealed.dat", Crypt.EncryptLuaScripts((byte[])secret.Clone()));
                Assert.Equal(secret, LuaLoader.LoadScript("e/sealed"));
                Assert.Equal("secret 1", Game.Lua.StartLua("e.sealed"));
            }
        }

        [Fact]
        public void MissingScriptWarnsAndFailingChunkIsLogged()
        {
            Scene.Build();
            using (LuaSandbox box = new LuaSandbox(false))
            {
                byte[] bytes = new byte[] { 1 };
                string log = ConsoleLog.Capture(() => bytes = LuaLoader.LoadScript("no/such"));
                Assert.Null(bytes);
                // A missing script returns null and logs a warning naming the .dat path it looked
                // for.
                Assert.Contains("[Warning] File not exit:Lua/no/such.dat", log);

                object result = "unset";
                byte[] bad = Encoding.UTF8.GetBytes("error('chunk broke')");
                log = ConsoleLog.Capture(() => result = LuaLoader.DoString(bad, "bad/chunk"));
                // A chunk that raises an error returns null and logs the chunk name along with the
                // Lua message.
                Assert.Null(result);
                Assert.Contains("[Error] DoString failed.bad/chunk", log);
                Assert.Contains("chunk broke", log);
                // The bytes are cached under the chunk name even though running them failed.
                Assert.Same(bad, Game.Lua.GetScripts("bad/chunk"));
            }
        }

        // ---- 3. Lua <-> C# events ----

        [Fact]
        public void LuaEventArrivesNextFrameWithItsSenderAndStopsAfterRemove()
        {
            Scene.Build();
            Lua("got = {} S = CS.Callanor.LuaCallStatic ID = CS.Callanor.LuaSendEventArgs.EventId "
                + "function onEvt(sender, e) got[#got + 1] = { sender = sender, args = e, t = e.EventType, d = e.UserData } end "
                + "function other(sender, e) end "
                + "S.AddEvent(ID, onEvt) S.AddEvent(ID, other) S.RemoveEvent(ID, other) "
                + "S.FireEvent(5, 'me', { k = 'v' })");
            // FireEvent only queues the event, so nothing has arrived before a frame passes.
            Assert.Equal(0L, Lua("return #got"));
            Scene.Step(1);
            // The handler gets the sender, the event type, the user-data table and a
            // LuaSendEventArgs. The other handler was removed before the fire.
            Assert.Equal(new object[] { 1L, "me", 5L, "v", true },
                Assert.IsType<object[]>(Lua("local g = got[1] return #got, g.sender, g.t, g.d.k, g.args:GetType() == typeof(CS.Callanor.LuaSendEventArgs)")));

            Lua("S.RemoveEvent(ID, onEvt) S.FireEvent(6, nil, nil)");
            Scene.Step(2);
            // After RemoveEvent, the later fire reaches no handler, even after two frames.
            Assert.Equal(1L, Lua("return #got"));
        }

        // ---- 4. Generated wraps from Lua ----

        [Fact]
        public void WrappedConstructorsMakeInstancesAndRejectArgumentsCatchably()
        {
            Scene.Build();
            Assert.IsType<LoadingForm>(Lua("return CS.Callanor.LoadingForm()"));
            // Bad constructor arguments raise a Lua error that pcall can catch, with a message
            // naming the type.
            object[] values = Assert.IsType<object[]>(Lua("return pcall(function() return CS.Callanor.LoadingForm(1) end)"));
            Assert.Equal(false, values[0]);
            Assert.Contains("invalid arguments to Callanor.LoadingForm constructor!", (string)values[1]);
        }

        [Fact]
        public void LoadEventArgsCreateGettersAndEventIds()
        {
            Scene.Build();
            TextAsset asset = new TextAsset("x");
            Game.Lua.Env.Global.Set("asset", asset);
            object[] asset3 = Assert.IsType<object[]>(Lua("local C = CS.Callanor.LoadAssetSuccessEventArgs "
                + "local a = C.Create('ui/a.prefab', asset, 0.25, 'u') "
                + "return C.EventId, a.Id, a.AssetName, a.Asset, a.Duration, a.UserData"));
            // For each class, EventId matches the created instance's Id, and Create fills the
            // getters in argument order. Lua numbers come back as double or long.
            Assert.Equal(new object[] { 200003L, 200003L, "ui/a.prefab", asset, 0.25, "u" }, asset3);

            Sprite sprite = new Sprite();
            Game.Lua.Env.Global.Set("sprite", sprite);
            object[] sprite5 = Assert.IsType<object[]>(Lua("local C = CS.Callanor.LoadSpriteSuccessEventArgs "
                + "local a = C.Create('sword', 'UI/Icons', sprite, nil, 0.5, 7) "
                + "return C.EventId, a.Id, a.SpriteName, a.AtlasName, a.Sprite, a.SpriteAtlas, a.Duration, a.UserData"));
            // The nil atlas argument comes back as null.
            Assert.Equal(new object[] { 200005L, 200005L, "sword", "UI/Icons", sprite, null, 0.5, 7L }, sprite5);

            object[] sprite4 = Assert.IsType<object[]>(Lua("local C = CS.Callanor.LoadSpriteFailureEventArgs "
                + "local a = C.Create('axe', 'UI/Icons', CS.GameFramework.Resource.LoadResourceStatus.AssetError, 'no axe', nil) "
                + "return C.EventId, a.Id, a.SpriteName, a.AtlasName, a.Status == CS.GameFramework.Resource.LoadResourceStatus.AssetError, a.Message, a.UserData"));
            Assert.Equal(new object[] { 200004L, 200004L, "axe", "UI/Icons", true, "no axe", null }, sprite4);
        }

        [Fact]
        public void AnimationInstancingWrapsFromLua()
        {
            Scene.Build();
            GameObject go = new GameObject("unit");
            AnimationInstancing.AnimationInstancing ai = go.AddComponent<AnimationInstancing.AnimationInstancing>();
            Game.Lua.Env.Global.Set("ai", ai);
            object[] values = Assert.IsType<object[]>(Lua("local A = CS.AnimationInstancing.AnimationInstancing "
                + "ai.playSpeed = 2.5 "
                + "ai:Prepare({ { animationName = 'idle', totalFrame = 10 }, { animationName = 'run', totalFrame = 20 } }, nil) "
                + "ai:PlayAnimation('run') "
                + "local lod = A.LodInfo() lod.lodLevel = 2 ai.lodInfo = { lod } "
                + "local mat = A.CharactorMatPro() mat:SetFloatValue('_SheenVal', 0.75) ai.m_ChaMatPro:CopyFrom(mat) "
                + "return ai.playSpeed, ai:GetAnimationCount(), ai.aniIndex, ai:IsPlaying(), ai.lodInfo.Length, ai.m_ChaMatPro.SheenVal, A.MatProData()"));
            // 'run' is the second prepared animation, so aniIndex is 1. The last value is checked
            // apart from the rest because it is a new struct with no fixed value to compare.
            Assert.Equal(new object[] { 2.5, 2L, 1L, true, 1L, 0.75 }, values[0..6]);
            Assert.IsType<AnimationInstancing.AnimationInstancing.MatProData>(values[6]);
            Assert.Equal(2.5f, ai.playSpeed);
            Assert.Equal(2, Assert.Single(ai.lodInfo).lodLevel);
            // The writes made from Lua are visible on the C# object afterwards.
            Assert.Equal(0.75f, ai.m_ChaMatPro.SheenVal);
        }

        [Fact]
        public void PlayerLoopSystemFieldsFromLua()
        {
            Scene.Build();
            LuaProbe.Notes.Clear();
            PlayerLoopSystem system = Assert.IsType<PlayerLoopSystem>(Lua("local P = CS.UnityEngine.LowLevel.PlayerLoopSystem "
                + "local s = P() s.type = typeof(CS.Callanor.Game) s.subSystemList = { P(), P() } "
                + "s.updateDelegate = function() CS.Callanor.Tests.LuaProbe.Note('tick') end "
                + "assert(s.type == typeof(CS.Callanor.Game) and s.subSystemList.Length == 2) return s"));
            // The struct built and filled in Lua comes back with its type and its two subsystems.
            Assert.Equal(typeof(Game), system.type);
            Assert.Equal(2, system.subSystemList.Length);
            // The Lua function stored as updateDelegate runs when C# calls it and notes "tick".
            system.updateDelegate();
            Assert.Equal(new[] { "tick" }, LuaProbe.Notes);
        }
    }
}
