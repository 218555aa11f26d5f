/*
 * Keeps scene-wide game data and lazily built UI helpers. The fade, loading and dialog forms are
 * instantiated from serialized prefabs under Game.UI's transform on first use, cached, and
 * afterwards only reshown. A missing prefab makes the fade and loading calls return null. On first
 * creation the loading and dialog forms also get a camera-space canvas on UICamera and a
 * full-stretch layout. InitGameData and InitDefaultDictionary read serialized text assets into
 * BuildInfo and the localization component, logging and returning when an asset is absent, empty
 * or fails to parse.
 */
namespace Callanor
{
    using GameFramework;
    using UnityEngine;
    using UnityGameFramework.Runtime;

    public class GameDataComponent : GameFrameworkComponent
    {
        [SerializeField]
        private UIFadeForm mFadeFormAsset;

        private UIFadeForm mFadeUI;

        [SerializeField]
        private TextAsset mDataTextAsset;

        [SerializeField]
        private TextAsset mDefaultDictionaryTextAsset;

        [SerializeField]
        private LoadingForm mLoadingFormAsset;

        private LoadingForm mLoadingFormUI;

        [SerializeField]
        private DialogForm mDialogFormAsset;

        private DialogForm mDialogUI;

        public UIFadeForm FadeIn(float time, Color color)
        {
            // The three fade methods share this lazy creation, so one fade form serves all of them
            // and a new call replaces any fade already running.
            if (mFadeUI == null)
            {
                if (mFadeFormAsset == null)
                {
                    return null;
                }

                mFadeUI = GameObject.Instantiate(mFadeFormAsset, Game.UI.transform);
            }

            mFadeUI.FadeIn(time, color);
            return mFadeUI;
        }

        public UIFadeForm FadeOut(float time, Color color)
        {
            if (mFadeUI == null)
            {
                if (mFadeFormAsset == null)
                {
                    return null;
                }

                mFadeUI = GameObject.Instantiate(mFadeFormAsset, Game.UI.transform);
            }

            mFadeUI.FadeOut(time, color);
            return mFadeUI;
        }

        public UIFadeForm FadeInOut(float inTime, Color inColor, float outTime, Color outColor)
        {
            if (mFadeUI == null)
            {
                if (mFadeFormAsset == null)
                {
                    return null;
                }

                mFadeUI = GameObject.Instantiate(mFadeFormAsset, Game.UI.transform);
            }

            mFadeUI.FadeInOut(inTime, inColor, outTime, outColor);
            return mFadeUI;
        }

        /// <summary>
        /// Separate from the UICamera field; nothing in this component reads it.
        /// </summary>
        public Camera Camera { get; set; }

        public LoadingForm OpenLoadingUI()
        {
            // A cached form is only reactivated; the canvas and layout setup below runs once, at
            // creation.
            if (mLoadingFormUI != null)
            {
                mLoadingFormUI.gameObject.SetActive(true);
            }
            else if (mLoadingFormAsset != null)
            {
                mLoadingFormUI = GameObject.Instantiate<LoadingForm>(mLoadingFormAsset, Game.UI.transform);
                mLoadingFormUI.gameObject.SetActive(true);
                Canvas canvas = mLoadingFormUI.GetComponent<Canvas>();
                // The camera is read only here, so a UICamera assigned after the first open never
                // reaches this canvas.
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = this.UICamera;
                RectTransform trans = mLoadingFormUI.GetComponent<RectTransform>();
                trans.ForceUpdateRectTransforms();
                // Anchors at 0 and 1 with zero offsets stretch the form over its whole parent
                // rect.
                trans.anchorMin = Vector2.zero;
                trans.anchorMax = Vector2.one;
                trans.pivot = Vector2.zero;
                trans.offsetMax = Vector2.zero;
                trans.offsetMin = Vector2.zero;
                trans.ForceUpdateRectTransforms();
            }

            return mLoadingFormUI;
        }

        public void CloseLoadingUI()
        {
            if (mLoadingFormUI != null)
            {
                // Reset runs before hiding so the reused form starts from its reset state on the
                // next OpenLoadingUI; nothing happens if the form was never created.
                mLoadingFormUI.Reset();
                mLoadingFormUI.gameObject.SetActive(false);
            }
        }

        public void OpenDialog(DialogParams dialogParams)
        {
            if (mDialogUI != null)
            {
                mDialogUI.gameObject.SetActive(true);
            }
            else if (mDialogFormAsset != null)
            {
                mDialogUI = GameObject.Instantiate<DialogForm>(mDialogFormAsset, Game.UI.transform);
                mDialogUI.gameObject.SetActive(true);

                Canvas canvas = mDialogUI.GetComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = this.UICamera;

                RectTransform trans = mDialogUI.GetComponent<RectTransform>();
                trans.ForceUpdateRectTransforms();
                trans.anchorMin = Vector2.zero;
                trans.anchorMax = Vector2.one;
                trans.pivot = Vector2.zero;
                trans.offsetMax = Vector2.zero;
                trans.offsetMin = Vector2.zero;
                trans.ForceUpdateRectTransforms();
            }

            // OnOpen runs on every open, new or reused, so each call hands its own parameters to
            // the one dialog instance.
            mDialogUI.OnOpen(dialogParams);
        }

        public void CloseDialog()
        {
            if (mDialogUI != null)
            {
                mDialogUI.gameObject.SetActive(false);
            }
        }

        public Camera UICamera;

        private BuildInfo mBuildInfo = null;
        public BuildInfo BuildInfo
        {
            get
            {
                return mBuildInfo;
            }
        }

        public void InitGameData()
        {
            // On a missing or empty asset BuildInfo keeps its previous value, which is null if it
            // was never set.
            if (mDataTextAsset == null || string.IsNullOrEmpty(mDataTextAsset.text))
            {
                Log.Info("Build info can not be found or empty.");
                return;
            }

            // A parse yielding null only logs a warning, leaving BuildInfo null.
            mBuildInfo = Utility.Json.ToObject<BuildInfo>(mDataTextAsset.text);
            if (mBuildInfo == null)
            {
                Log.Warning("Parse build info failure.");
                return;
            }
        }

        public void InitDefaultDictionary()
        {
            if (mDefaultDictionaryTextAsset == null || string.IsNullOrEmpty(mDefaultDictionaryTextAsset.text))
            {
                Log.Info("Default dictionary can not be found or empty.");
                return;
            }

            // A false result from ParseData is only logged; nothing is retried.
            if (!Game.Localization.ParseData(mDefaultDictionaryTextAsset.text))
            {
                Log.Warning("Parse default dictionary failure.");
                return;
            }
        }

        public bool IsClientMode;
    }
}
