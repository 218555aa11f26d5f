/*
 * Drives the game-data component and the shared UI pieces through a freshly built scene and checks
 * their results. Each test starts with Scene.Build, reaches the singletons through Game.GameData
 * and Game.UI, and advances frames with Scene.Step. Scene.SetField swaps private serialized fields
 * to reach edge cases such as missing assets or malformed text. Colors, mesh vertices and scales
 * are checked after a set number of frames, so the expected values follow from fade and animation
 * times expressed in frames.
 */
using System;
using System.IO;
using Callanor.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Xunit;

namespace Callanor.Tests
{
    /// <summary>
    /// Game data and the shared UI pieces (issue 6), each on a fresh scene from example/Scene.cs.
    /// </summary>
    public class GameDataUiTests
    {
        /// <summary>
        /// Per-channel tolerance for colors. Fades interpolate in floats, so exact equality would
        /// be brittle.
        /// </summary>
        private const float Eps = 1e-3f;

        /// <summary>
        /// Fails unless every RGBA channel is within Eps of the expected value. The message prints
        /// both colors so a failed fade shows how far it got.
        /// </summary>
        private static void AssertColor(float r, float g, float b, float a, Color actual)
        {
            Assert.True(Mathf.Abs(actual.r - r) < Eps && Mathf.Abs(actual.g - g) < Eps && Mathf.Abs(actual.b - b) < Eps
                && Mathf.Abs(actual.a - a) < Eps, "expected RGBA(" + r + ", " + g + ", " + b + ", " + a + "), got " + actual);
        }

        /// <summary>
        /// Compares only x and y, within 0.05, so the z of screen points and mesh vertices is
        /// ignored.
        /// </summary>
        private static void AssertNear(Vector2 expected, Vector3 actual)
        {
            Assert.True(Mathf.Abs(actual.x - expected.x) < 0.05f && Mathf.Abs(actual.y - expected.y) < 0.05f,
                "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Transform.Find returns null for an unknown path, so a renamed child fails here with a
        /// NullReferenceException rather than an assertion.
        /// </summary>
        private static T Part<T>(Component root, string path)
        {
            return root.transform.Find(path).GetComponent<T>();
        }

        // 1. Build info and dictionary

        [Fact]
        public void BuildInfoAndDictionaryParseFromTheSceneAssets()
        {
            Scene.Build();
            GameDataComponent data = Game.GameData;
            // Clearing the cached build info proves that InitGameData parses the text asset again
            // instead of keeping what the scene already loaded.
            Scene.SetField(data, "mBuildInfo", null);

            string log = ConsoleLog.Capture(() =>
            {
                data.InitGameData();
                data.InitDefaultDictionary();
            });

            Assert.Equal("0.1.0", data.BuildInfo.GameVersion);
            Assert.Equal(1, data.BuildInfo.InternalGameVersion);
            Assert.Equal("", data.BuildInfo.CheckVersionUrl);
            Assert.Equal("Callanor", Game.Localization.GetString("Game.Name"));
            Assert.Equal("Loading...", Game.Localization.GetString("Loading.Text"));
            // Both the build info and the dictionary parsed cleanly, so nothing in the captured
            // log is a warning.
            Assert.DoesNotContain("[Warning]", log);
        }

        [Fact]
        public void MissingBuildInfoIsOnlyLoggedAndKeepsThePreviousValue()
        {
            Scene.Build();
            GameDataComponent data = Game.GameData;
            BuildInfo before = data.BuildInfo;
            // With no build-info text asset, InitGameData has nothing to parse and has to fall
            // back.
            Scene.SetField(data, "mDataTextAsset", null);

            string log = ConsoleLog.Capture(data.InitGameData);

            Assert.Contains("[Info] Build info can not be found or empty.", log);
            // The missing asset is only logged at info level. The earlier BuildInfo object is
            // still the same reference, not a new default.
            Assert.Same(before, data.BuildInfo);

            // With no earlier value to keep, BuildInfo stays null instead of being filled with
            // defaults.
            Scene.SetField(data, "mBuildInfo", null);
            data.InitGameData();
            Assert.Null(data.BuildInfo);
        }

        [Fact]
        public void EmptyOrMalformedDictionaryIsLoggedAndLoadedStringsStay()
        {
            Scene.Build();
            GameDataComponent data = Game.GameData;

            // An empty TextAsset is treated like a missing one and reported at info level.
            Scene.SetField(data, "mDefaultDictionaryTextAsset", new TextAsset(""));
            string emptyLog = ConsoleLog.Capture(data.InitDefaultDictionary);
            Assert.Contains("[Info] Default dictionary can not be found or empty.", emptyLog);

            // The second String element has no Value, so parsing the whole dictionary fails, even
            // though its first entry is well formed.
            Scene.SetField(data, "mDefaultDictionaryTextAsset", new TextAsset(
                "<Dictionaries><Dictionary Language=\"English\"><String Key=\"Game.Name\" Value=\"Other\"/><String Key=\"Broken\"/></Dictionary></Dictionaries>"));
            string malformedLog = ConsoleLog.Capture(data.InitDefaultDictionary);
            Assert.Contains("[Warning] Parse default dictionary failure.", malformedLog);
            // The well-formed "Other" entry from the rejected dictionary is not applied, so the
            // name loaded by the scene survives.
            Assert.Equal("Callanor", Game.Localization.GetString("Game.Name"));
        }

        // 2. Fade overlay

        [Fact]
        public void FadeOverlayIsCreatedOnceUnderUiAndMovesToItsColor()
        {
            Scene.Build();
            // Makes the fade last two frames, so each Step(1) covers half of it.
            float time = 2 * Scene.FrameTime;

            UIFadeForm fade = Game.GameData.FadeIn(time, Color.black);
            Image bg = fade.GetComponent<Image>();
            Assert.Same(Game.UI.transform, fade.transform.parent);
            Assert.True(fade.gameObject.activeSelf);
            // The Image starts white and opaque, so the fade-in begins from (1,1,1,1), not from
            // black.
            AssertColor(1f, 1f, 1f, 1f, bg.color);

            Scene.Step(1);
            // One of two frames has passed, so each channel is halfway from 1 to 0: (0.5, 0.5,
            // 0.5, 1).
            AssertColor(0.5f, 0.5f, 0.5f, 1f, bg.color);
            Scene.Step(3);
            AssertColor(0f, 0f, 0f, 1f, bg.color);
            // The fade-in has finished, but the overlay stays active so it keeps covering the
            // screen.
            Assert.True(fade.gameObject.activeSelf);

            // FadeOut reuses the overlay that FadeIn created. Only alpha moves toward Color.clear,
            // from 1 to 0.5 after one frame.
            Assert.Same(fade, Game.GameData.FadeOut(time, Color.clear));
            Scene.Step(1);
            AssertColor(0f, 0f, 0f, 0.5f, bg.color);
            Scene.Step(3);
            AssertColor(0f, 0f, 0f, 0f, bg.color);
            // A fade that ends fully transparent deactivates the overlay.
            Assert.False(fade.gameObject.activeSelf);
            // The include-inactive search finds one overlay, so the fade in and the fade out
            // shared one instance.
            Assert.Single(Game.UI.GetComponentsInChildren<UIFadeForm>(true));
        }

        [Fact]
        public void FadeInOutChainsIntoTheFadeOutUnlessAFadeInReplacesIt()
        {
            Scene.Build();
            float time = 2 * Scene.FrameTime;

            UIFadeForm fade = Game.GameData.FadeInOut(time, Color.black, time, Color.clear);
            Image bg = fade.GetComponent<Image>();
            // After the two-frame fade-in the overlay is black, and Mode -1 shows that the chained
            // fade-out is now pending.
            Scene.Step(2);
            AssertColor(0f, 0f, 0f, 1f, bg.color);
            Assert.Equal(-1, fade.Mode);
            Assert.True(fade.gameObject.activeSelf);
            Scene.Step(1);
            // One frame into the two-frame fade-out, alpha is halfway from 1 to 0.
            AssertColor(0f, 0f, 0f, 0.5f, bg.color);
            Scene.Step(2);
            // The remaining frames end the fade-out and deactivate the overlay.
            Assert.False(fade.gameObject.activeSelf);

            Game.GameData.FadeInOut(time, Color.black, time, Color.clear);
            Scene.Step(1);
            // The overlay restarts from its last color (0,0,0,0), so one frame toward black gives
            // alpha 0.5.
            AssertColor(0f, 0f, 0f, 0.5f, bg.color);
            // A plain FadeIn issued during a FadeInOut returns the same overlay and replaces the
            // pending fade-out.
            Assert.Same(fade, Game.GameData.FadeIn(time, Color.white));
            Scene.Step(1);
            // The new fade starts from (0,0,0,0.5): one frame of two moves it halfway to white,
            // giving 0.5 for each color channel and 0.5 + 0.5 × 0.5 = 0.75 for alpha.
            AssertColor(0.5f, 0.5f, 0.5f, 0.75f, bg.color);
            Scene.Step(6);
            AssertColor(1f, 1f, 1f, 1f, bg.color);
            // Mode 0 after the fade ends and the overlay stays visible, so the fade-out chained by
            // FadeInOut never runs.
            Assert.Equal(0, fade.Mode);
            Assert.True(fade.gameObject.activeSelf);
        }

        [Fact]
        public void WithoutPrefabsFadesAndLoadingReturnNull()
        {
            Scene.Build();
            GameDataComponent data = Game.GameData;
            // With both prefab fields cleared, nothing can be instantiated.
            Scene.SetField(data, "mFadeFormAsset", null);
            Scene.SetField(data, "mLoadingFormAsset", null);

            Assert.Null(data.FadeIn(1f, Color.black));
            Assert.Null(data.FadeOut(1f, Color.black));
            Assert.Null(data.FadeInOut(1f, Color.black, 1f, Color.clear));
            Assert.Null(Game.UI.OpenLoadingUI());
            // Closing a loading screen that was never created must be harmless.
            UGUIExtension.CloseLoadingUI();
            Assert.Empty(Game.UI.GetComponentsInChildren<UIFadeForm>(true));
            Assert.Empty(Game.UI.GetComponentsInChildren<LoadingForm>(true));
        }

        // 3. Loading screen

        [Fact]
        public void LoadingScreenOpensStretchedShowsProgressAndResetsOnClose()
        {
            Scene.Build();

            LoadingForm loading = Game.UI.OpenLoadingUI();
            Assert.Same(Game.UI.transform, loading.transform.parent);
            Assert.True(loading.gameObject.activeSelf);
            Canvas canvas = loading.GetComponent<Canvas>();
            // The loading form draws through the game data's UI camera, not as a screen-space
            // overlay.
            Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
            Assert.Same(Game.GameData.UICamera, canvas.worldCamera);
            RectTransform rect = loading.GetComponent<RectTransform>();
            Assert.Equal(Vector2.zero, rect.anchorMin);
            Assert.Equal(Vector2.one, rect.anchorMax);
            Assert.Equal(Vector2.zero, rect.offsetMin);
            // Anchors at 0 and 1 with zero offsets stretch the form over the whole UI root.
            Assert.Equal(Vector2.zero, rect.offsetMax);

            Image bar = Part<Image>(loading, "Progress");
            Text text = Part<Text>(loading, "Description");
            // The built-in SetProgress writes the fraction into the bar's fillAmount and the
            // string into the Description text.
            loading.SetProgress(0.5f, "x");
            Assert.Equal(0.5f, bar.fillAmount);
            Assert.Equal("x", text.text);

            UGUIExtension.CloseLoadingUI();
            Assert.False(loading.gameObject.activeSelf);
            Assert.Equal(0f, bar.fillAmount);
            // Closing hides the form and resets it, so the next opening starts with an empty bar
            // and no text.
            Assert.Equal("", text.text);

            // Reopening returns the hidden instance instead of creating another.
            Assert.Same(loading, Game.UI.OpenLoadingUI());
            Assert.True(loading.gameObject.activeSelf);
        }

        [Fact]
        public void SavedLoadingCallbacksReplaceTheBarAndTextWork()
        {
            Scene.Build();
            LoadingForm loading = Game.UI.OpenLoadingUI();
            Image bar = Part<Image>(loading, "Progress");
            string shown = null;
            int resets = 0;
            // Saved functions are looked up by the method's name and replace the built-in behavior
            // of that method.
            loading.SaveFunction(nameof(LoadingForm.SetProgress), new LoadingForm.DFuncSetProgress((p, s) => shown = p + " " + s));
            loading.SaveFunction(nameof(LoadingForm.Reset), new Action(() => resets++));

            loading.SetProgress(0.25f, "y");
            UGUIExtension.CloseLoadingUI();

            // The saved SetProgress received the arguments, and the saved Reset ran once when the
            // form closed.
            Assert.Equal("0.25 y", shown);
            Assert.Equal(1, resets);
            // Neither built-in method touched the bar, so fillAmount keeps the value it already
            // had instead of 0.25 or 0.
            Assert.Equal(1f, bar.fillAmount);
            Assert.False(loading.gameObject.activeSelf);
        }

        // 4. Dialog

        [Fact]
        public void NativeDialogShowsParamsConfirmHidesAndReopenAppliesNewParams()
        {
            Scene.Build();
            int confirms = 0;
            int cancels = 0;
            // Only a confirm callback is given. The dialog is looked up afterwards because
            // OpenNativeDialog returns nothing.
            Game.UI.OpenNativeDialog(new DialogParams { Title = "T1", Message = "M1", OnClickConfirm = () => confirms++ });

            DialogForm dialog = Game.UI.GetComponentInChildren<DialogForm>(true);
            Assert.Same(Game.UI.transform, dialog.transform.parent);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal(RenderMode.ScreenSpaceCamera, dialog.GetComponent<Canvas>().renderMode);
            Assert.Equal("T1", Part<Text>(dialog, "Title").text);
            Assert.Equal("M1", Part<Text>(dialog, "Message").text);

            dialog.OnConfirmButtonClick();
            Assert.Equal(1, confirms);
            // Confirming runs the callback once and hides the dialog.
            Assert.False(dialog.gameObject.activeSelf);

            Game.UI.OpenNativeDialog(new DialogParams { Title = "T2", Message = "M2", OnClickCancel = () => cancels++ });
            // Reopening reuses the hidden dialog and shows the new title and message.
            Assert.Single(Game.UI.GetComponentsInChildren<DialogForm>(true));
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("T2", Part<Text>(dialog, "Title").text);
            Assert.Equal("M2", Part<Text>(dialog, "Message").text);

            dialog.OnCancelButtonClick();
            Assert.Equal(1, cancels);
            // Cancel runs only the cancel callback from the second opening. The confirm count is
            // unchanged.
            Assert.Equal(1, confirms);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void ReopenedDialogDropsTheEarlierCallbacks()
        {
            Scene.Build();
            int confirms = 0;
            Game.UI.OpenNativeDialog(new DialogParams { Title = "A", Message = "a", OnClickConfirm = () => confirms++ });
            // The second opening gives no confirm callback, and the first one must not carry over.
            Game.UI.OpenNativeDialog(new DialogParams { Title = "B", Message = "b" });
            DialogForm dialog = Game.UI.GetComponentInChildren<DialogForm>(true);

            dialog.OnConfirmButtonClick();

            // The earlier confirm callback is gone. Confirming still hides the dialog.
            Assert.Equal(0, confirms);
            Assert.False(dialog.gameObject.activeSelf);
        }

        // 5. Guide mask

        private static GuideMask MakeGuideMask(bool behindCamera, out RectTransform target, out RectTransform area)
        {
            // Builds a canvas holding a 200 × 100 target at (300, 200) and a guide mask stretched
            // over the whole canvas, with its private area and button fields wired by hand. When
            // behindCamera is true, the canvas is world-space and moved to z = -50. The test name
            // treats that target as one that cannot be mapped.
            GameObject canvasObject = new GameObject("GuideCanvas");
            Canvas canvas = canvasObject.AddComponent<Canvas>();
            canvas.renderMode = behindCamera ? RenderMode.WorldSpace : RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = Game.GameData.UICamera;
            if (behindCamera)
            {
                canvasObject.transform.position = new Vector3(0f, 0f, -50f);
            }

            target = (RectTransform)Scene.Child(canvasObject, "Target", typeof(Image)).transform;
            target.anchoredPosition = new Vector2(300f, 200f);
            target.sizeDelta = new Vector2(200f, 100f);

            GameObject maskObject = Scene.Prefab("GuideMask", typeof(GuideMask));
            // SetParent with false keeps local values, so the anchor and size set next apply
            // relative to the canvas.
            maskObject.transform.SetParent(canvasObject.transform, false);
            RectTransform maskRect = (RectTransform)maskObject.transform;
            maskRect.anchorMin = Vector2.zero;
            maskRect.anchorMax = Vector2.one;
            maskRect.sizeDelta = Vector2.zero;
            area = (RectTransform)Scene.Child(maskObject, "Area", typeof(RectTransform)).transform;
            GameObject button = Scene.Child(maskObject, "Button", typeof(RectTransform));
            // The button starts inactive, as the mask would find it before Play.
            button.SetActive(false);
            GuideMask mask = maskObject.GetComponent<GuideMask>();
            Scene.SetField(mask, "mTargetArea", area);
            Scene.SetField(mask, "mButton", button.transform);
            return mask;
        }

        /// <summary>
        /// Reads back a vertex position from the mesh the graphic last generated, in the graphic's
        /// local space.
        /// </summary>
        private static Vector3 Vertex(Graphic graphic, int index)
        {
            UIVertex vertex = default(UIVertex);
            graphic.vertexHelper.PopulateUIVertex(ref vertex, index);
            return vertex.position;
        }

        [Fact]
        public void GuideMaskOpensAHoleOverTheTargetAndCloseCollapsesIt()
        {
            Scene.Build();
            GuideMask mask = MakeGuideMask(false, out RectTransform target, out RectTransform area);
            Camera uiCamera = Game.GameData.UICamera;
            int actions = 0;

            // The action is stored, not called: the count stays 0 until the mask closes.
            mask.Play(target, () => actions++);

            Assert.True(mask.gameObject.activeSelf);
            Assert.Equal(0, actions);
            Vector2 inside = RectTransformUtility.WorldToScreenPoint(uiCamera, target.position);
            // The target center (300, 200) maps to screen (960 + 300, 540 + 200), consistent with
            // a canvas spanning ±960 by ±540 around its center.
            AssertNear(new Vector2(1260f, 740f), inside);
            // The hole blocks no raycasts. A point 95 by 45 from the center is still inside the
            // 100 by 50 half-size, while 105 to the right is outside and is caught by the mask.
            Assert.False(mask.IsRaycastLocationValid(inside, uiCamera));
            Assert.False(mask.IsRaycastLocationValid(inside + new Vector2(95f, 45f), uiCamera));
            Assert.True(mask.IsRaycastLocationValid(inside + new Vector2(105f, 0f), uiCamera));
            Assert.True(mask.IsRaycastLocationValid(new Vector2(100f, 100f), uiCamera));

            // Eight vertices and 24 indices (eight triangles) frame the hole with four quads.
            Assert.Equal(8, mask.vertexHelper.currentVertCount);
            Assert.Equal(24, mask.vertexHelper.currentIndexCount);
            // Vertices 0 and 5 are the outer corners of the mask. Vertices 1, 2, 4 and 6 are the
            // hole corners: the center (300, 200) plus or minus the half-size (100, 50).
            AssertNear(new Vector2(-960f, -540f), Vertex(mask, 0));
            AssertNear(new Vector2(200f, 150f), Vertex(mask, 1));
            AssertNear(new Vector2(400f, 150f), Vertex(mask, 2));
            AssertNear(new Vector2(400f, 250f), Vertex(mask, 4));
            AssertNear(new Vector2(960f, 540f), Vertex(mask, 5));
            AssertNear(new Vector2(200f, 250f), Vertex(mask, 6));

            // Close calls the stored action at once, but the mesh keeps the hole until the next
            // rebuild.
            mask.Close();
            Assert.Equal(1, actions);
            AssertNear(new Vector2(200f, 150f), Vertex(mask, 1));
            Scene.Step(1);
            // After one frame the hole corners collapse to the origin. The mask object itself
            // stays active.
            AssertNear(Vector2.zero, Vertex(mask, 1));
            AssertNear(Vector2.zero, Vertex(mask, 4));
            Assert.True(mask.gameObject.activeSelf);
        }

        [Fact]
        public void GuideMaskEndsAtOnceOnAnUnmappableTargetAndAHiddenAreaCollapsesTheHole()
        {
            Scene.Build();
            GuideMask lost = MakeGuideMask(true, out RectTransform lostTarget, out _);
            int lostActions = 0;
            lost.Play(lostTarget, () => lostActions++);
            // For the world-space canvas at z = -50, Play calls the action at once and the hole is
            // already collapsed.
            Assert.Equal(1, lostActions);
            AssertNear(Vector2.zero, Vertex(lost, 1));
            AssertNear(Vector2.zero, Vertex(lost, 4));

            GuideMask mask = MakeGuideMask(false, out RectTransform target, out RectTransform area);
            mask.Play(target, null);
            AssertNear(new Vector2(400f, 250f), Vertex(mask, 4));
            // Hiding the target area is enough for the next frame's rebuild to collapse the hole.
            area.gameObject.SetActive(false);
            Scene.Step(1);
            AssertNear(Vector2.zero, Vertex(mask, 1));
            AssertNear(Vector2.zero, Vertex(mask, 4));
        }

        // 6. Gray switch

        [Fact]
        public void GraySwitchCopiesTheMaterialOnceAndWritesTheClampedValue()
        {
            Scene.Build();
            GameObject go = new GameObject("Gray");
            Image image = go.AddComponent<Image>();
            // The shared material is given to the image directly, so the switch must copy it
            // before writing to it.
            Material shared = new Material(Shader.Find("UI/Gray"));
            image.material = shared;
            UIGraySwitch gray = go.AddComponent<UIGraySwitch>();
            Scene.SetField(gray, "mImage", image);

            // The value 2 is clamped to 1. The first write replaces the image's material with a
            // copy.
            gray.SetGray(2f);
            Material copy = image.material;
            Assert.NotSame(shared, copy);
            Assert.Equal(1f, copy.GetFloat("_GrayEnable"));
            // The shared material never receives the property, so other users of it are not
            // grayed.
            Assert.False(shared.HasProperty("_GrayEnable"));

            Scene.Step(1);
            // The value -0.5 is clamped to 0, and the copy from the first call is reused rather
            // than copied again.
            gray.SetGray(-0.5f);
            Assert.Same(copy, image.material);
            Assert.Equal(0f, copy.GetFloat("_GrayEnable"));
            gray.SetGray(0.3f);
            Assert.Equal(0.3f, copy.GetFloat("_GrayEnable"));
        }

        [Fact]
        public void GraySwitchCopiesAtStartAndLeavesImagesSharingTheMaterial()
        {
            Scene.Build();
            Material shared = new Material(Shader.Find("UI/Gray"));
            shared.SetFloat("_GrayEnable", 0f);
            Image other = new GameObject("Other").AddComponent<Image>();
            other.material = shared;
            GameObject go = new GameObject("Gray");
            Image image = go.AddComponent<Image>();
            image.material = shared;
            UIGraySwitch gray = go.AddComponent<UIGraySwitch>();
            Scene.SetField(gray, "mImage", image);

            // One frame runs Start, which copies the material before any SetGray call.
            Scene.Step(1);
            Material copy = image.material;
            Assert.NotSame(shared, copy);
            gray.SetGray(1f);

            Assert.Same(copy, image.material);
            Assert.Equal(1f, copy.GetFloat("_GrayEnable"));
            // The other image keeps the original material, and its gray value stays 0.
            Assert.Same(shared, other.material);
            Assert.Equal(0f, shared.GetFloat("_GrayEnable"));
        }

        // 7. Scale button

        [Fact]
        public void ScaleButtonShrinksOnPressAndRestoresOnRelease()
        {
            Scene.Build();
            ScaleButton button = new GameObject("Button").AddComponent<ScaleButton>();
            PointerEventData pointer = new PointerEventData(null);

            // Pressing starts an animated shrink. After one frame the scale is between ScaleSize
            // and 1.
            button.OnPointerDown(pointer);
            Scene.Step(1);
            Assert.InRange(button.transform.localScale.x, button.ScaleSize + 0.01f, 0.999f);
            Scene.Step(3);
            // After four frames the shrink has settled at 0.94 on all three axes.
            Assert.Equal(new Vector3(0.94f, 0.94f, 0.94f), button.transform.localScale);

            button.OnPointerUp(pointer);
            Scene.Step(4);
            // Releasing animates back to exactly one within four frames.
            Assert.Equal(Vector3.one, button.transform.localScale);
        }

        [Fact]
        public void ScaleButtonIgnoresPressWhenNotInteractableButAlwaysRestores()
        {
            Scene.Build();
            ScaleButton button = new GameObject("Button").AddComponent<ScaleButton>();
            PointerEventData pointer = new PointerEventData(null);

            button.interactable = false;
            button.OnPointerDown(pointer);
            Scene.Step(4);
            // A press on a non-interactable button does nothing.
            Assert.Equal(Vector3.one, button.transform.localScale);

            button.interactable = true;
            button.OnPointerDown(pointer);
            Scene.Step(4);
            button.interactable = false;
            // Releasing restores the scale even after the button became non-interactable while
            // pressed.
            button.OnPointerUp(pointer);
            Scene.Step(4);
            Assert.Equal(Vector3.one, button.transform.localScale);

            button.interactable = true;
            button.OnPointerDown(pointer);
            Scene.Step(4);
            // Leaving the button with the pointer also restores the scale, without a release.
            button.OnPointerExit(pointer);
            Scene.Step(4);
            Assert.Equal(Vector3.one, button.transform.localScale);
        }

        // 8. UI group depth

        [Fact]
        public void UiGroupsSortAtDepthTimesTenThousandAndStretch()
        {
            Scene.Build();
            // Every configured group is found under the instance root by the name "UI Group - "
            // plus its setting name.
            foreach (UIGroupSetting setting in Game.UI.UIGroups)
            {
                Transform group = Game.UI.InstanceRoot.Find("UI Group - " + setting.Name);
                Assert.NotNull(group.GetComponent<LuaGuiGroupHelper>());
                Canvas canvas = group.GetComponent<Canvas>();
                Assert.True(canvas.overrideSorting);
                // Each group overrides sorting at Depth × 10000. For example, depth 2 sorts at
                // 20000.
                Assert.Equal(setting.Depth * 10000, canvas.sortingOrder);
                Assert.NotNull(group.GetComponent<GraphicRaycaster>());
                RectTransform rect = (RectTransform)group;
                Assert.Equal(Vector2.zero, rect.anchorMin);
                Assert.Equal(Vector2.one, rect.anchorMax);
                Assert.Equal(Vector2.zero, rect.anchoredPosition);
                Assert.Equal(Vector2.zero, rect.sizeDelta);
            }
        }

        [Fact]
        public void UiGroupDepthSetLaterResortsAndStartKeepsAnEarlierOne()
        {
            Scene.Build();
            LuaGuiGroupHelper top = Game.UI.InstanceRoot.Find("UI Group - Top").GetComponent<LuaGuiGroupHelper>();
            // SetDepth on a running group re-sorts at once: 3 × 10000 = 30000.
            top.SetDepth(3);
            Assert.Equal(30000, top.GetComponent<Canvas>().sortingOrder);

            GameObject extra = new GameObject("UI Group - Extra");
            extra.transform.SetParent(Game.UI.InstanceRoot, false);
            LuaGuiGroupHelper helper = extra.AddComponent<LuaGuiGroupHelper>();
            // The depth is set before Start, and the sorting order is then overwritten with 7 by
            // hand.
            helper.SetDepth(4);
            Canvas canvas = extra.GetComponent<Canvas>();
            canvas.sortingOrder = 7;
            Scene.Step(1);
            // Start applies the earlier depth, so the hand-set 7 becomes 4 × 10000.
            Assert.Equal(40000, canvas.sortingOrder);
            Assert.True(canvas.overrideSorting);
        }
    }
}
