/*
 * Static helpers for UI code. Two coroutines interpolate a CanvasGroup alpha or a Slider value
 * over time. Thin wrappers open and close forms through Game.UI. Asset and sprite loaders turn
 * Game.Resource callbacks into events fired on Game.Event. Plain asset loads fire
 * LoadAssetSuccessEventArgs or LoadAssetFailureEventArgs with a null sender. Sprite loads fire
 * LoadSpriteSuccessEventArgs or LoadSpriteFailureEventArgs with the given image as sender.
 */
using System;
using System.Collections;
using GameFramework;
using UnityEngine;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Callanor
{
	public static class UIExtension
	{
        /// <summary>
        /// Moves alpha a little each frame, with t = time / duration, then sets the exact target
        /// and invokes CoOver. For example, with duration 0.3 and frames of 0.1 seconds, alpha
        /// passes 1/3, 2/3 and then reaches the target. With duration 0 or less the loop is skipped
        /// and alpha is set at once. Mathf.Lerp clamps t at 1, so a frame that passes duration
        /// cannot overshoot.
        /// </summary>
        public static IEnumerator FadeToAlpha(this CanvasGroup canvasGroup, float alpha, float duration, Action CoOver)
		{
			float time = 0f;
			float originalAlpha = canvasGroup.alpha;
			while (time < duration)
			{
				time += Time.deltaTime;
				canvasGroup.alpha = Mathf.Lerp(originalAlpha, alpha, time / duration);
				yield return new WaitForEndOfFrame();
			}

			canvasGroup.alpha = alpha;
            CoOver?.Invoke();
		}

        /// <summary>
        /// Uses the same per-frame interpolation as FadeToAlpha, applied to the slider value, with
        /// no completion callback.
        /// </summary>
        public static IEnumerator SmoothValue(this Slider slider, float value, float duration)
        {
            float time = 0f;
            float originalValue = slider.value;
            while (time < duration)
            {
                time += Time.deltaTime;
                slider.value = Mathf.Lerp(originalValue, value, time / duration);
                yield return new WaitForEndOfFrame();
            }

            slider.value = value;
        }

        public static void Open(string name, string group, object userdata)
        {
            Game.UI.OpenUIForm(name, group, userdata);
        }

        public static void CloseUIForm(LuaUIFormLogic uiForm)
        {
            Game.UI.CloseUIForm(uiForm.UIForm);
        }

        private static void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData)
        {
            // A load that succeeds but returns a null asset is reported as a failure with status
            // AssetError.
            if (asset == null)
            {
                Game.Event.Fire(null, LoadAssetFailureEventArgs.Create(assetName, LoadResourceStatus.AssetError, GameFramework.Utility.Text.Format("load asset:{0}, failed", assetName), userData));
                return;
            }

            Game.Event.Fire(null, LoadAssetSuccessEventArgs.Create(assetName, asset, duration, userData));
        }

        private static void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            Game.Event.Fire(null, LoadAssetFailureEventArgs.Create(assetName, status, errorMessage, userData));
        }

        /// <summary>
        /// One shared callbacks object serves every LoadAsset call. Each request is told apart by
        /// the args passed as userData, which comes back in the fired event.
        /// </summary>
        private static LoadAssetCallbacks sLoadAssetCallbacks = new LoadAssetCallbacks(LoadAssetSuccessCallback, LoadAssetFailureCallback);
        public static void LoadAsset(string assetpath, object args, int priority = 100)
        {
            Game.Resource.LoadAsset(assetpath, priority, sLoadAssetCallbacks, args);
        }

        /// <summary>
        /// 需要制定图片的格式，如png,psd等
        /// </summary>
        public static void LoadSprite(string spriteName, object image, int priority = 100)
        {
            // spriteName needs its file extension, such as .png, because the path is built
            // directly from it.
            string path = AssetUtility.GetUIImagePath(spriteName);
            Game.Resource.LoadAsset(path, typeof(Sprite), priority, new LoadAssetCallbacks
            (
                    (string assetName, object asset, float duration, object userdata) =>
                    {
                        var sprite = asset as Sprite;
                        if (sprite != null)
                        {
                            // The image goes out as the event sender, so listeners can tell which
                            // image asked for this sprite. The atlas fields are null for a loose
                            // sprite.
                            Game.Event.Fire(image, LoadSpriteSuccessEventArgs.Create(spriteName, null, sprite, null, duration, userdata));
                        }
                        else
                        {
                            Game.Event.Fire(image, LoadSpriteFailureEventArgs.Create(spriteName, null, LoadResourceStatus.AssetError, Utility.Text.Format("load sprite:{0}, failed", spriteName), userdata));
                        }

                    },
                    (string assetName, LoadResourceStatus status, string message, object userdata) =>
                    {
                        Game.Event.Fire(image, LoadSpriteFailureEventArgs.Create(spriteName, null, status, message, userdata));

                    }
            ));

        }

        /// <summary>
        /// assetName must contain a slash. The folder part becomes the atlas, and the file name
        /// without extension becomes the sprite. For example, "UI/Icons/sword.png" gives atlas
        /// "UI/Icons.spriteatlas" and sprite "sword".
        /// </summary>
        public static void LoadSpriteFromAtlas(string assetName, object image, int priority = 10000)
        {
            int slashIndex = assetName.LastIndexOf('/');
            string atlasName = Utility.Text.Format("{0}{1}", assetName.Substring(0, slashIndex), ".spriteatlas");
            int dotIndex = assetName.LastIndexOf('.');
            // A dot before the last slash belongs to the folder, not the file. So "a.b/c" gives
            // sprite "c" with nothing cut off.
            string spriteName = (dotIndex == -1 || dotIndex < slashIndex) ? assetName.Substring(slashIndex + 1) : assetName.Substring(slashIndex + 1, dotIndex - slashIndex - 1);

            string path = AssetUtility.GetUIImagePath(atlasName);
            Game.Resource.LoadAsset(path, typeof(SpriteAtlas), priority, new LoadAssetCallbacks
            (
                    (string loadedAssetName, object asset, float duration, object userdata) =>
                    {
                        var atlas = asset as SpriteAtlas;
                        if (atlas == null)
                        {
                            // A load that succeeds but returns something other than a SpriteAtlas
                            // is reported with status AssetError.
                            Game.Event.Fire(image, LoadSpriteFailureEventArgs.Create(spriteName, atlasName, LoadResourceStatus.AssetError, Utility.Text.Format("load sprite altas:{0}, failed", assetName), userdata));
                            return;
                        }

                        var sprite = atlas.GetSprite(spriteName);
                        if (sprite == null)
                        {
                            // The atlas loaded but holds no sprite with that name. This is
                            // reported as an AssetError naming both the sprite and the atlas.
                            Game.Event.Fire(image, LoadSpriteFailureEventArgs.Create(spriteName, atlasName, LoadResourceStatus.AssetError, Utility.Text.Format("load sprite altas:{0}, failed. sprite:{1} is not in altas:{2}", assetName, spriteName, atlasName), userdata));
                            return;
                        }

                        Game.Event.Fire(image, LoadSpriteSuccessEventArgs.Create(spriteName, atlasName, sprite, atlas, duration, userdata));
                        return;
                    },
                    (string loadedAssetName, LoadResourceStatus status, string message, object userdata) =>
                    {
                        Game.Event.Fire(image, LoadSpriteFailureEventArgs.Create(spriteName, atlasName, status, message, userdata));
                        return;
                    }
            ));
        }
    }
}
