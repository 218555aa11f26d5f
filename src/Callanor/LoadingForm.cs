using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class LoadingForm : UGuiForm
    {
        [SerializeField]
        private Text mDescriptionText;

        [SerializeField]
        private Image mProgressSlider;

        /// <summary>
        /// The callback stored under "SetProgress" must have exactly this delegate type; any other
        /// type makes the cast below throw.
        /// </summary>
        public delegate void DFuncSetProgress(float progress, string status);

        /// <summary>
        /// The lookup key comes from nameof, so renaming this method also renames the key. When
        /// nothing is stored under that key, the bar and the text are set here.
        /// Progress goes straight to Image.fillAmount, which Unity clamps to 0..1. For example, 0.5
        /// shows the bar half filled.
        /// </summary>
        public void SetProgress(float progress, string status)
        {
            //设置游戏进度条为xx，内容xx
            if (m_saveFunctions.TryGetValue(nameof(SetProgress), out var save))
            {
                ((DFuncSetProgress)save).Invoke(progress, status);
            }
            else
            {
                mProgressSlider.fillAmount = progress;
                mDescriptionText.text = status;
            }
        }

        /// <summary>
        /// The stored callback must be a parameterless System.Action, or the cast throws.
        /// </summary>
        public void Reset()
        {
            //重置进度条为0
            if (m_saveFunctions.TryGetValue(nameof(Reset), out var save))
            {
                ((System.Action)save).Invoke();
            }
            else
            {
                mProgressSlider.fillAmount = 0;
                mDescriptionText.text = "";
            }
        }
    }
}
