/*
 * Extension methods that forward dialog and loading-screen calls to the single forms kept by
 * Game.GameData; the UIComponent argument is ignored.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public static class UGUIExtension
    {
        public static void OpenNativeDialog(this UIComponent uiComponent, DialogParams dialogParams)
        {
            Game.GameData.OpenDialog(dialogParams);
        }

        public static LoadingForm OpenLoadingUI(this UIComponent uiComponent)
        {
            return Game.GameData.OpenLoadingUI();
        }

        /// <summary>
        /// Not an extension method: call it as UGUIExtension.CloseLoadingUI().
        /// </summary>
        public static void CloseLoadingUI()
        {
            Game.GameData.CloseLoadingUI();
        }
    }
}
