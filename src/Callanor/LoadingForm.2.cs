using UnityEngine;
using UnityEngine.UI;

namespace Callanor
{
    public class LoadingForm : MonoBehaviour
    {
        [SerializeField]
        private Text mDescriptionText;

        [SerializeField]
        private Image mProgressSlider;

        /// <summary>
        /// Progress goes straight to Image.fillAmount, which Unity clamps to 0..1. For example, 0.5
        /// shows the bar half filled.
        /// </summary>
        public void SetProgress(float progress, string description)
        {
            mProgressSlider.fillAmount = progress;
            mDescriptionText.text = description;
        }

        public void Reset()
        {
            mProgressSlider.fillAmount = 0;
            mDescriptionText.text = "";
        }
    }
}
