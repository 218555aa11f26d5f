/*
 * Exercises the Lua-bound entity, UI form and UI item pool code on the example scene. Each test
 * builds a scene, registers prefabs and Lua scripts, then drives frames with Scene.Step or
 * Scene.StepUntil and checks the order of hook calls that the Lua tables record in the global LOG
 * table. Form scripts also register each instance in the global FORMS table by tag, and Form and
 * FormTable read the C# controller back from there. Because LOG is one global, tests clear it just
 * before the step whose calls they want to check.
 */
using System;
using System.IO;
using System.Text;
using Callanor;
using Callanor.Example;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using XLua;
using Xunit;

namespace Callanor.Tests
{
    /// <summary>
    /// Issue 4, jobs 5-7: Lua entities, Lua UI forms and the UI item pool, on the example's scene.
    /// </summary>
    public class LuaUiTests
    {
        /// <summary>
        /// Used both as the Assets key for the test prefab and as the asset name passed to
        /// ShowEntity, so the two must match.
        /// </summary>
        private const string EntityPath = "Assets/BundleResources/Prefabs/LuaTestEntity.prefab";
        /// <summary>
        /// Serves as the prefab key, the UI name and the folder and file name in the script path
        /// game_lua/UI/&lt;name&gt;/&lt;name&gt;.
        /// </summary>
        private const string FormName = "LuaTestForm";

        // Every hook of a Lua entity table writes "<name>:<hook>" to LOG; OnShow keeps the logic it got.
        private const string EntityHooks = @"
LOG = {}
function Hooks(name)
    local t = { name = name, updates = 0 }
    for _, h in ipairs({ 'OnShow', 'AfterShow', 'OnHide', 'OnAttached', 'OnDetached', 'OnAttachTo', 'OnDetachFrom', 'OnRecycle' }) do
        t[h] = function(self, logic)
            table.insert(LOG, self.name .. ':' .. h)
            if logic ~= nil then self.logic = logic end
        end
    end
    t.OnUpdate = function(self) self.updates = self.updates + 1 end
    return t
end";

        // A form script with New: each instance gets its own table, tagged f1, f2, ... in FORMS.
        private const string FormScript = @"
local M = {}
function M.New(logic)
    COUNT = (COUNT or 0) + 1
    local o = setmetatable({ tag = 'f' .. COUNT, updates = 0, fromNew = true }, { __index = M })
    FORMS = FORMS or {}
    FORMS[o.tag] = o
    return o
end
local function log(self, what) table.insert(LOG, self.tag .. ':' .. what) end
function M:CInit(logic) self.initLogic = logic; self.initController = self.Controller; log(self, 'CInit') end
function M:CPreOpen(data) log(self, 'CPreOpen:' .. tostring(type(data) == 'table' and data.msg or data)) end
function M:CClose(isShutdown) log(self, 'CClose:' .. tostring(isShutdown)) end
function M:CRefocus(data) log(self, 'CRefocus:' .. tostring(data)) end
function M:OnUpdate() self.updates = self.updates + 1 end
for _, name in ipairs({ 'CPause', 'CResume', 'CCover', 'CReveal', 'CDepthChanged', 'OnOpenFadeDone' }) do
    M[name] = function(self) log(self, name) end
end
return M";

        // A UI item table: OnCo (when steps is given) sets Finished after that many runs.
        private const string ItemScript = @"
LOG = {}
function Item(name, steps)
    local t = { name = name, refreshes = 0, cos = 0 }
    function t:OnInit() table.insert(LOG, self.name .. ':OnInit') end
    function t:OnRefresh() self.refreshes = self.refreshes + 1 end
    function t:OnReset() table.insert(LOG, self.name .. ':OnReset') end
    if steps then
        function t:OnCo()
            self.cos = self.cos + 1
            if self.cos >= steps then self.this.Finished = true end
        end
    end
    return t
end";

        /// <summary>
        /// Returns whatever DoString returns; a chunk with several return values comes back as one
        /// object[], as the Crypt and ShowEntity checks below rely on.
        /// </summary>
        private static object Lua(string code)
        {
            object result = Game.Lua.DoString(code);
            // Any string result containing "Exception" fails the test with that string as the
            // message. A chunk that returns such text on purpose would fail too.
            Assert.False(result is string && ((string)result).Contains("Exception"), result as string);
            return result;
        }

        private static string LogText()
        {
            // Entries are joined with single spaces, giving strings such as "a:OnShow
            // a:AfterShow". LOG must already exist, set by EntityHooks, ItemScript or FormScene.
            return (string)Lua("return table.concat(LOG, ' ')");
        }

        private static void ClearLog()
        {
            // Replaces the table rather than emptying it. Hooks reach LOG as a global, so they
            // append to the new table.
            Lua("LOG = {}");
        }

        private static LuaTable Global(string name)
        {
            // Reads a Lua global as a LuaTable, both to hand tables to C# calls and to read back
            // fields the hooks wrote.
            return Game.Lua.Env.Global.Get<LuaTable>(name);
        }

        // ---- job 5: Lua entities ----

        private static void EntityScene()
        {
            Scene.Build();
            // Registers the prefab before any ShowEntity call, because loading looks it up by
            // EntityPath.
            Assets.Set(EntityPath, Scene.Prefab("LuaTestEntity"));
            // Defines Hooks and resets LOG to an empty table.
            Lua(EntityHooks);
        }

        /// <summary>
        /// Creates a hook table under a global name and shows an entity for it from C#. It then
        /// returns the loaded entity.
        /// </summary>
        private static Entity ShowShown(string tableName, string name)
        {
            Lua(tableName + " = Hooks('" + name + "')");
            // ShowEntity returns the id at once. The entity only exists after the loading frames,
            // so the next line waits up to 10 steps.
            int id = EntityExtension.ShowEntity(EntityPath, Global(tableName));
            Assert.True(Scene.StepUntil(() => Game.Entity.GetEntity(id) != null, 10));
            return Game.Entity.GetEntity(id);
        }

        [Fact]
        public void LuaEntityShownFromLuaRunsItsHooks()
        {
            EntityScene();
            // The id comes back as a Lua number, and Convert.ToInt32 turns it into an int whatever
            // numeric type arrives.
            int id = Convert.ToInt32(Lua("T = Hooks('a') return CS.Callanor.EntityExtension.ShowEntity('" + EntityPath + "', T)"));
            Assert.True(id < 0);
            Assert.True(Scene.StepUntil(() => Game.Entity.GetEntity(id) != null, 10));

            Entity entity = Game.Entity.GetEntity(id);
            LuaTable t = Global("T");
            // Checks the logic type, then the "LuaEntity" group. The table gets the logic under
            // _c, and OnShow received the same object as its argument and stored it as self.logic.
            Assert.IsType<LuaEntityLogic>(entity.Logic);
            Assert.Equal("LuaEntity", entity.EntityGroupName);
            Assert.Same(entity.Logic, t.Get<LuaEntityLogic>("_c"));
            Assert.Same(entity.Logic, t.Get<LuaEntityLogic>("logic"));
            // A first show fires only OnShow and AfterShow. No OnRecycle fires because no earlier
            // table used this instance.
            Assert.Equal("a:OnShow a:AfterShow", LogText());

            // Takes a baseline because OnUpdate may already have run during the StepUntil frames.
            // Each Scene.Step then adds exactly one call.
            int updates = t.Get<int>("updates");
            Scene.Step(3);
            Assert.Equal(updates + 3, t.Get<int>("updates"));
        }

        [Fact]
        public void LuaEntityHideAttachAndRecycleHooks()
        {
            EntityScene();
            Entity parent = ShowShown("P", "p");
            Entity child = ShowShown("C", "c");
            // The second show gets an id one lower than the first, e.g. parent -1 and child -2.
            Assert.Equal(parent.Id - 1, child.Id);

            ClearLog();
            // On attach, the child's OnAttachTo runs before the parent's OnAttached, and the
            // child's transform is reparented under the parent.
            Game.Entity.AttachEntity(child.Id, parent.Id);
            Assert.Same(parent.transform, child.transform.parent);
            Assert.Equal("c:OnAttachTo p:OnAttached", LogText());
            ClearLog();
            // Detach mirrors attach: the child's OnDetachFrom comes first, then the parent's
            // OnDetached.
            Game.Entity.DetachEntity(child.Id);
            Assert.Equal("c:OnDetachFrom p:OnDetached", LogText());

            ClearLog();
            Game.Entity.HideEntity(child.Id);
            Assert.Equal("c:OnHide", LogText());
            // After HideEntity, OnUpdate stops, so the count stays at the baseline over two steps.
            int updates = Global("C").Get<int>("updates");
            Scene.Step(2);
            Assert.Equal(updates, Global("C").Get<int>("updates"));

            // The hidden instance is reused: the old table hears OnRecycle, the new one is shown.
            ClearLog();
            Entity again = ShowShown("D", "d");
            // The hidden Entity object itself is handed out again. The same logic object becomes
            // _c on the new table D, while the old table C only hears OnRecycle.
            Assert.Same(child, again);
            Assert.Equal("c:OnRecycle d:OnShow d:AfterShow", LogText());
            Assert.Same(child.Logic, Global("D").Get<LuaEntityLogic>("_c"));
        }

        [Fact]
        public void LuaEntityWithoutHooksIsSkippedQuietly()
        {
            EntityScene();
            Entity other = ShowShown("P", "p");
            string log = ConsoleLog.Capture(() =>
            {
                // A table with no hook functions at all. Showing, updating, attaching, detaching,
                // hiding and reshowing it must log no error.
                Lua("E = { }");
                int id = EntityExtension.ShowEntity(EntityPath, Global("E"));
                Assert.True(Scene.StepUntil(() => Game.Entity.GetEntity(id) != null, 10));
                Assert.Same(Game.Entity.GetEntity(id).Logic, Global("E").Get<LuaEntityLogic>("_c"));
                Scene.Step(2);
                Game.Entity.AttachEntity(id, other.Id);
                Game.Entity.DetachEntity(id);
                Game.Entity.HideEntity(id);
                // Reshows with the same table after hiding it, which covers recycling an instance
                // whose table has no OnRecycle.
                int next = EntityExtension.ShowEntity(EntityPath, Global("E"));
                Assert.True(Scene.StepUntil(() => Game.Entity.GetEntity(next) != null, 10));
            });
            Assert.DoesNotContain("Error", log);
            // Only p's entries appear, so the parent's hooks still fire during attach and detach
            // while E's missing hooks are skipped.
            Assert.Equal("p:OnShow p:AfterShow p:OnAttached p:OnDetached", LogText());
        }

        // ---- job 6: Lua UI forms ----

        private static GameObject FormPrefab(string name, string script)
        {
            GameObject prefab = Scene.Prefab(name, typeof(Canvas), typeof(LuaUIFormLogic));
            Assets.Set(name, prefab);
            // AddScripts takes the script as bytes, so the source text is encoded as UTF-8.
            Game.Lua.AddScripts("game_lua/UI/" + name + "/" + name, Encoding.UTF8.GetBytes(script));
            return prefab;
        }

        private static void FormScene()
        {
            Scene.Build();
            Lua("LOG = {}");
            GameObject prefab = FormPrefab(FormName, FormScript);
            // Base orders 5 and 7. AssertOrders shows both shifted by the same amount depending on
            // group and stack position.
            prefab.GetComponent<Canvas>().sortingOrder = 5;
            GameObject panel = Scene.Child(prefab, "Panel");
            Scene.Child(panel, "Title", typeof(Text));
            Scene.Child(panel, "Inner", typeof(Canvas)).GetComponent<Canvas>().sortingOrder = 7;
        }

        private static LuaTable FormTable(string tag)
        {
            // FORMS is filled by M.New, which tags instances f1, f2, ... from the COUNT counter.
            return Global("FORMS").Get<LuaTable>(tag);
        }

        private static LuaUIFormLogic Form(string tag)
        {
            return FormTable(tag).Get<LuaUIFormLogic>("Controller");
        }

        private static LuaUIFormLogic Open(string group, object data, string tag)
        {
            UIExtension.Open(FormName, group, data);
            // Opening is asynchronous, so this waits until the form's CPreOpen has been logged
            // before reading the controller.
            Assert.True(Scene.StepUntil(() => LogText().Contains(tag + ":CPreOpen"), 10));
            return Form(tag);
        }

        private static void AssertOrders(LuaUIFormLogic form, int self, int inner)
        {
            // Depth equals the root canvas order. The nested canvas keeps its gap of 2, e.g. 5 and
            // 7 become 10005 and 10007.
            Assert.Equal(self, form.Depth);
            Assert.Equal(inner, form.transform.Find("Panel/Inner").GetComponent<Canvas>().sortingOrder);
        }

        [Fact]
        public void LuaFormOpenedFromLuaRunsItsScript()
        {
            FormScene();
            // The data is a Lua table, and CPreOpen logs its msg field, giving "CPreOpen:hi".
            Lua("CS.Callanor.UIExtension.Open('" + FormName + "', 'Default', { msg = 'hi' })");
            Assert.True(Scene.StepUntil(() => LogText().Contains("CPreOpen"), 10));

            LuaUIFormLogic form = Form("f1");
            LuaTable t = FormTable("f1");
            Assert.Equal(FormName, form.UIName);
            Assert.Equal("game_lua/UI/LuaTestForm/LuaTestForm", form.UIPath);
            // The form holds the table created by New, not the module table M; fromNew confirms
            // that New ran.
            Assert.True(t.Equals(form.mLuaTable));
            Assert.True(t.Get<bool>("fromNew"));
            Assert.Same(form, t.Get<LuaUIFormLogic>("initLogic"));
            Assert.Same(form, t.Get<LuaUIFormLogic>("initController"));
            // Open runs CInit, CPreOpen, then CDepthChanged. The CanvasGroup stays at alpha 0
            // until a FadeIn call.
            Assert.Equal("f1:CInit f1:CPreOpen:hi f1:CDepthChanged", LogText());
            Assert.Equal(0f, form.GetComponent<CanvasGroup>().alpha);

            int updates = t.Get<int>("updates");
            Scene.Step(2);
            Assert.Equal(updates + 2, t.Get<int>("updates"));
        }

        [Fact]
        public void LuaCallsPassStringsAsBytesGivenNilAndNumbersToTheNumericOverload()
        {
            FormScene();
            Assets.Set(EntityPath, Scene.Prefab("LuaTestEntity"));
            // Both return values arrive as one object[]. The encrypted value is a Lua string, and
            // decrypting it gives back the original text.
            Assert.Equal(new object[] { "string", "print(1)" },
                Lua("local e = CS.Callanor.Crypt.EncryptLuaScripts('print(1)') return type(e), CS.Callanor.Crypt.DecryptLuaScripts(e)"));

            // Nil data reaches CPreOpen as nil, which tostring logs as "nil".
            Lua("CS.Callanor.UIExtension.Open('" + FormName + "', 'Default', nil)");
            Assert.True(Scene.StepUntil(() => LogText().Contains("f1:CPreOpen:nil"), 10));

            // Passing a number as the second argument selects the numeric ShowEntity overload. The
            // entity given 20 ends up as sibling 0, ahead of the one given 10.
            object[] ids = (object[])Lua("local E = CS.Callanor.EntityExtension return E.ShowEntity('" + EntityPath + "', 10, {}), E.ShowEntity('" + EntityPath + "', 20, {})");
            Scene.Step(1);
            Entity low = Game.Entity.GetEntity(Convert.ToInt32(ids[0])), high = Game.Entity.GetEntity(Convert.ToInt32(ids[1]));
            Assert.Equal("LuaEntity", high.EntityGroupName);
            Assert.Equal(new[] { high.transform, low.transform }, new[] { low.transform.parent.GetChild(0), low.transform.parent.GetChild(1) });
        }

        [Fact]
        public void LuaFormsStackPauseRefocusAndSortByGroupAndPlace()
        {
            FormScene();
            LuaUIFormLogic f1 = Open("Default", null, "f1");
            // The first Default form sits at 10005 and 10007.
            AssertOrders(f1, 10005, 10007);
            f1.FadeIn(false);

            // A second Default form pauses and covers f1, which keeps alpha 1 and its orders. f2
            // lands 100 higher, at 10105 and 10107.
            LuaUIFormLogic f2 = Open("Default", "b", "f2");
            Assert.Contains("f1:CPause", LogText());
            Assert.Contains("f1:CCover", LogText());
            Assert.Equal(1f, f1.GetComponent<CanvasGroup>().alpha);
            AssertOrders(f1, 10005, 10007);
            AssertOrders(f2, 10105, 10107);

            // The Top group starts at 20005. Opening there neither pauses nor covers the Default
            // form f2.
            LuaUIFormLogic f3 = Open("Top", "c", "f3");
            AssertOrders(f3, 20005, 20007);
            Assert.DoesNotContain("f2:CPause", LogText());

            ClearLog();
            // Refocusing f1 resumes and reveals it and pauses and covers f2. The two swap orders,
            // and f1 is left at alpha 0 as after a fresh open.
            Game.UI.RefocusUIForm(f1.UIForm, "again");
            string log = LogText();
            foreach (string call in new[] { "f1:CRefocus:again", "f1:CResume", "f1:CReveal", "f1:CDepthChanged", "f2:CPause", "f2:CCover", "f2:CDepthChanged" })
            {
                Assert.Contains(call, log);
            }

            // The Top form is untouched by a refocus inside Default.
            Assert.DoesNotContain("f3:", log);
            Assert.Equal(0f, f1.GetComponent<CanvasGroup>().alpha);
            AssertOrders(f1, 10105, 10107);
            AssertOrders(f2, 10005, 10007);
        }

        [Fact]
        public void LuaFormFadesInAndClosesWithOrWithoutFade()
        {
            FormScene();
            LuaUIFormLogic form = Open("Default", "x", "f1");
            CanvasGroup group = form.GetComponent<CanvasGroup>();
            // FadeIn(true) already applies a first partial step, so alpha is between 0 and 1
            // before any frame. It then rises each step until OnOpenFadeDone fires at alpha 1.
            form.FadeIn(true);
            float first = group.alpha;
            Assert.InRange(first, 0.01f, 0.99f);
            Scene.Step(1);
            Assert.True(group.alpha > first);
            Assert.True(Scene.StepUntil(() => LogText().Contains("f1:OnOpenFadeDone"), 15));
            Assert.Equal(1f, group.alpha);

            int serialId = form.SerialId;
            // Close fades out over frames. After one step the form is still registered with a
            // partial alpha, then it leaves the UI manager at alpha 0.
            form.Close();
            Scene.Step(1);
            Assert.NotNull(Game.UI.GetUIForm(serialId));
            Assert.InRange(group.alpha, 0.01f, 0.99f);
            Assert.True(Scene.StepUntil(() => Game.UI.GetUIForm(serialId) == null, 20));
            Assert.Equal(0f, group.alpha);
            // CClose gets false, the object is deactivated and the Lua table reference is dropped.
            Assert.Contains("f1:CClose:false", LogText());
            Assert.False(form.gameObject.activeSelf);
            Assert.Null(form.mLuaTable);

            // Reopened: the instance is reused and the script starts over on a new table; closing
            // during the fade-in cancels it.
            Assert.Same(form, Open("Default", "y", "f2"));
            // The reopened form logs a full CInit, CPreOpen, CDepthChanged sequence for the new
            // table f2.
            Assert.EndsWith("f2:CInit f2:CPreOpen:y f2:CDepthChanged", LogText());
            form.FadeIn(true);
            Scene.Step(2);
            form.Close();
            // Waits for deactivation rather than for removal from the UI manager.
            Assert.True(Scene.StepUntil(() => !form.gameObject.activeSelf, 20));
            Assert.DoesNotContain("f2:OnOpenFadeDone", LogText());
            Assert.Contains("f2:CClose:false", LogText());

            // Open's return value is not needed because form is the reused instance.
            Open("Default", null, "f3");
            form.FadeIn(false);
            Assert.Equal(1f, group.alpha);
            serialId = form.SerialId;
            // Close(true) removes the form at once with no fade frames. CClose still receives
            // false.
            form.Close(true);
            Assert.Null(Game.UI.GetUIForm(serialId));
            Assert.EndsWith("f3:CClose:false", LogText());
            Assert.DoesNotContain("f3:OnOpenFadeDone", LogText());
        }

        [Fact]
        public void LuaFormGetControlAndPlayUISound()
        {
            FormScene();
            Assets.Set("Assets/BundleResources/Sounds/click.wav", new AudioClip());
            LuaUIFormLogic form = Open("Default", null, "f1");

            // GetControl takes a type name and a path. It returns the GameObject, the Transform or
            // a component found at that path.
            GameObject title = (GameObject)form.GetControl("GameObject", "Panel/Title");
            Assert.Equal("Title", title.name);
            Assert.Same(title.transform, form.GetControl("Transform", "Panel/Title"));
            Assert.Same(title.GetComponent<Text>(), form.GetControl("Text", "Panel/Title"));
            // An optional third argument changes the root the path is resolved from, here "Panel",
            // so "Title" is enough.
            Assert.Same(title.GetComponent<Text>(), form.GetControl("Text", "Title", form.transform.Find("Panel")));
            Assert.Same(title.GetComponent<Text>(), Lua("return FORMS.f1.Controller:GetControl('Text', 'Panel/Title')"));

            // A path that exists but lacks the requested component gives null with nothing logged.
            string log = ConsoleLog.Capture(() => Assert.Null(form.GetControl("Image", "Panel/Title")));
            Assert.Equal("", log);
            // A missing path gives null and logs "Control Error: " followed by the path. The
            // fourth argument false suppresses that message.
            log = ConsoleLog.Capture(() => Assert.Null(form.GetControl("Text", "Panel/Nope")));
            Assert.Contains("Control Error: Panel/Nope", log);
            log = ConsoleLog.Capture(() => Assert.Null(form.GetControl("Text", "Panel/Nope", null, false)));
            Assert.Equal("", log);

            // PlayUISound prefixes the Sounds asset folder to the file name and plays in the UI
            // sound group. It uses priority 64 and volume 1.
            Lua("FORMS.f1.Controller:PlayUISound('click.wav')");
            Assert.True(Scene.StepUntil(() => Game.Sound.PlayingSounds.Count == 1, 10));
            SoundComponent.PlayingSound sound = Game.Sound.PlayingSounds[0];
            Assert.Equal("Assets/BundleResources/Sounds/click.wav", sound.AssetName);
            Assert.Equal(SoundExtension.UISoundGroupName, sound.GroupName);
            Assert.Equal(64, sound.Priority);
            Assert.Equal(1f, sound.Volume);
        }

        [Fact]
        public void LuaFormScriptMissingWithoutNewOrWithoutCInit()
        {
            Scene.Build();
            Lua("LOG = {}");
            // This script has no New, so the returned table itself becomes the form's table and
            // still receives Controller.
            FormPrefab("LuaPlainForm", "PLAIN = { CInit = function(self) table.insert(LOG, 'plain:CInit') end } return PLAIN");
            // A script with no CInit logs "UI script not contain function CInit.".
            FormPrefab("LuaNoInit", "return { CPreOpen = function(self) table.insert(LOG, 'noinit:CPreOpen') end }");
            // No script is registered for this prefab. Import fails with a logged message, yet the
            // form opens, keeps its open data and can be closed.
            Assets.Set("LuaNoScript", Scene.Prefab("LuaNoScript", typeof(Canvas), typeof(LuaUIFormLogic)));
            string log = ConsoleLog.Capture(() =>
            {
                UIExtension.Open("LuaNoScript", "Default", "data");
                UIExtension.Open("LuaPlainForm", "Default", null);
                UIExtension.Open("LuaNoInit", "Top", null);
                Scene.Step(5);
            });

            Assert.Contains("Import UI Lua Script failed: game_lua/UI/LuaNoScript/LuaNoScript", log);
            LuaUIFormLogic[] forms = Game.UI.InstanceRoot.gameObject.GetComponentsInChildren<LuaUIFormLogic>();
            LuaUIFormLogic noScript = Array.Find(forms, f => f.UIName == "LuaNoScript");
            Assert.Equal("data", noScript.LastOnOpenArgs);
            noScript.Close();
            // Allows up to 60 steps for the close to finish.
            Assert.True(Scene.StepUntil(() => !noScript.gameObject.activeSelf, 60));

            LuaUIFormLogic plain = Global("PLAIN").Get<LuaUIFormLogic>("Controller");
            Assert.NotNull(plain);
            Assert.True(Global("PLAIN").Equals(plain.mLuaTable));
            Assert.Contains("UI script not contain function CInit.", log);
            // LOG holds only plain:CInit, so the CPreOpen of the table without CInit was not run.
            Assert.Equal("plain:CInit", LogText());
        }

        // ---- job 7: UI item pool ----

        private static UIItemPool PoolScene(out GameObject root)
        {
            Scene.Build();
            Lua(ItemScript);
            root = new GameObject("ItemRoot");
            // The root canvas uses ScreenSpaceCamera with the UI camera, which the world-to-screen
            // placement in the last test depends on.
            Canvas canvas = root.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = Game.GameData.UICamera;
            GameObject template = Scene.Prefab("Item", typeof(Image));
            // Items are parented under root, so childCount counts every pooled object created.
            return new UIItemPool("items", template, 2) { Parent = root.transform };
        }

        private static UIItem ShowItem(UIItemPool pool, string table, string lua)
        {
            // The table is stored as a global first, so the C# item the pool puts in its "this"
            // field can be read back.
            Lua(table + " = " + lua);
            pool.ShowItem(Global(table));
            return Global(table).Get<UIItem>("this");
        }

        [Fact]
        public void UIItemPoolShowsRunsRecyclesAndReuses()
        {
            GameObject root;
            UIItemPool pool = PoolScene(out root);
            // Showing runs OnInit and one OnRefresh at once. With steps given it also runs the
            // first OnCo.
            UIItem item = ShowItem(pool, "A", "Item('a', 3)");
            Assert.NotNull(item);
            Assert.Same(root.transform, item.transform.parent);
            Assert.True(item.gameObject.activeSelf);
            Assert.Equal("a:OnInit", LogText());
            Assert.Equal(1, Global("A").Get<int>("refreshes"));
            Assert.Equal(1, Global("A").Get<int>("cos"));

            // With steps 3, the third OnCo sets Finished. Two more steps leave cos at 3, so OnCo
            // stops once Finished is set.
            Assert.True(Scene.StepUntil(() => item.Finished, 10));
            Scene.Step(2);
            Assert.Equal(3, Global("A").Get<int>("cos"));

            // Update recycles finished items, calling OnReset and deactivating them.
            pool.Update();
            Assert.Equal("a:OnInit a:OnReset", LogText());
            Assert.False(item.gameObject.activeSelf);

            // The recycled instance is reused with Finished cleared, and no second child is
            // created.
            Assert.Same(item, ShowItem(pool, "B", "Item('b')"));
            Assert.True(item.gameObject.activeSelf);
            Assert.False(item.Finished);
            Assert.Equal(1, root.transform.childCount);
        }

        [Fact]
        public void UIItemPoolKeepsUnfinishedAndHidesOneOrAll()
        {
            GameObject root;
            UIItemPool pool = PoolScene(out root);
            UIItem a = ShowItem(pool, "A", "Item('a')");
            UIItem b = ShowItem(pool, "B", "Item('b')");
            Assert.NotSame(a, b);
            // Items without OnCo never finish. Each Update calls OnRefresh, so 1 at show plus 2
            // updates gives 3, and the item stays active.
            pool.Update();
            pool.Update();
            Assert.Equal(3, Global("A").Get<int>("refreshes"));
            Assert.True(a.gameObject.activeSelf);

            // HideItem resets and deactivates one item, and the next show reuses it for table C.
            pool.HideItem(a);
            Assert.Equal("a:OnInit b:OnInit a:OnReset", LogText());
            Assert.False(a.gameObject.activeSelf);
            Assert.Same(a, ShowItem(pool, "C", "Item('c')"));

            ClearLog();
            // HideAllItem resets the shown items in show order, b then c.
            pool.HideAllItem();
            Assert.Equal("b:OnReset c:OnReset", LogText());
            Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
            pool.Update();
            UIItem d = ShowItem(pool, "D", "Item('d')");
            pool.Update();
            Assert.True(d.gameObject.activeSelf);
            // d's OnInit runs although it reuses an instance, and the pool still holds two
            // objects.
            Assert.Equal("b:OnReset c:OnReset d:OnInit", LogText());
            Assert.Equal(2, root.transform.childCount);

            // Destroy resets the shown items and destroys every pooled object; the name is free again.
            pool.Destroy();
            // Destroy resets the shown item d. The pooled objects are gone after one step, as
            // Unity's null comparison on a and b shows.
            Assert.EndsWith("d:OnReset", LogText());
            Scene.Step(1);
            Assert.True(a == null && b == null);
            Assert.Equal(0, root.transform.childCount);
            // A new pool under the same name "items" can be created after Destroy.
            new UIItemPool("items", Scene.Prefab("Item", typeof(Image)), 1);
        }

        [Fact]
        public void UIItemFollowsWorldPointOnScreen()
        {
            GameObject root;
            UIItemPool pool = PoolScene(out root);
            // The world-to-screen conversion uses this camera.
            Game.GameData.Camera = Camera.main;
            UIItem item = ShowItem(pool, "A", "Item('a')");

            // The main camera at (0, 10, -10) looks along +z; (2, 12, 0) shows 2 * 540 / (10 * tan 30)
            // canvas units right of and above the screen centre.
            float expected = 2f * 540f / (10f * Mathf.Tan(30f * Mathf.Deg2Rad));
            float ox, oy;
            // A point straight ahead of the camera maps to the canvas centre.
            Assert.True(item.SetScreenPointByWorld(0f, 10f, 0f, out ox, out oy));
            Assert.Equal(0f, ox, 2);
            Assert.Equal(0f, oy, 2);
            Assert.True(item.SetScreenPointByWorld(2f, 12f, 0f, out ox, out oy));
            Assert.Equal(expected, ox, 2);
            Assert.Equal(expected, oy, 2);
            Assert.Equal(expected, item.RectTransform.localPosition.x, 2);
            Assert.Equal(expected, item.RectTransform.localPosition.y, 2);
            // A point behind the camera (z -20 with the camera at z -10) returns false and leaves
            // the position unchanged.
            Assert.False(item.SetScreenPointByWorld(0f, 10f, -20f, out ox, out oy));
            Assert.Equal(expected, item.RectTransform.localPosition.x, 2);

            // Back toward the centre at 3000 units a second: 100 a frame.
            Assert.False(item.ScreenScreenTowards(3000f, 0f, 10f, 0f));
            // The item sits on the diagonal with x = y = expected, so its distance from the centre
            // is expected times √2. One frame removes 100 of it, and dividing by √2 gives each
            // component back.
            float moved = expected * Mathf.Sqrt(2f) - 100f;
            Assert.Equal(moved / Mathf.Sqrt(2f), item.RectTransform.localPosition.x, 2);
            Assert.Equal(moved / Mathf.Sqrt(2f), item.RectTransform.localPosition.y, 2);
            // Returns true on the frame the item reaches the centre.
            Assert.True(Scene.StepUntil(() => item.ScreenScreenTowards(3000f, 0f, 10f, 0f), 5));
            Assert.Equal(0f, item.RectTransform.localPosition.x, 2);
            Assert.Equal(0f, item.RectTransform.localPosition.y, 2);
        }
    }
}
