/*
 * Animates a background Image's color from a start color to a target over a countdown. Mode 1
 * fades toward FadeInColor, -1 toward FadeOutColor, and 0 is idle. Each start method captures the
 * image's current color in CurColor as the lerp start and activates the object so Update runs.
 * FadeInOut chains the phases: when the in-phase ends with a positive FadeOutTime, the out-phase
 * starts from the in-color, and a finished out-phase hides the object.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class UIFadeForm : MonoBehaviour
    {
        [SerializeField]
        private Image mBG;

        public Color FadeInColor
        {
            get;
            set;
        }

        public Color FadeOutColor
        {
            get;
            set;
        }

        public float FadeInTime
        {
            get;
            set;
        } = -1;

        public float FadeOutTime
        {
            get;
            set;
        } = -1;

        public float CurTime
        {
            get;
            set;
        } = -1;

        private Color CurColor;

        public int Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Arguments come in r, b, g, a order; the new color also becomes the start point of any
        /// running fade.
        /// </summary>
        public void SetCurColor(float r, float b, float g, float a)
        {
            CurColor.r = r;
            CurColor.b = b;
            CurColor.g = g;
            CurColor.a = a;

            mBG.color = CurColor;
        }

        public void FadeIn(float time, Color color)
        {
            FadeInTime = time;
            // Setting FadeOutTime to -1 stops the in-phase from chaining into a fade-out when it
            // ends.
            FadeOutTime = -1;
            FadeInColor = color;
            Mode = 1;
            CurTime = time;

            this.gameObject.SetActive(true);

            CurColor = mBG.color;
        }

        public void FadeOut(float time, Color color)
        {
            FadeOutTime = time;
            FadeInTime = -1;
            FadeOutColor = color;
            Mode = -1;
            CurTime = time;

            this.gameObject.SetActive(true);

            CurColor = mBG.color;
        }

        public void FadeInOut(float inTime, Color inColor, float outTime, Color outColor)
        {
            FadeInTime = inTime;
            FadeInColor = inColor;
            FadeOutTime = outTime;
            FadeOutColor = outColor;
            Mode = 1;
            CurTime = inTime;

            this.gameObject.SetActive(true);

            CurColor = mBG.color;
        }

        private void Update()
        {
            if (Mode == 1)
            {
                CurTime -= Time.deltaTime;
                // A time of 0 or less reaches this branch on the first frame and snaps to the
                // target, so the division below never sees a zero FadeInTime.
                if (CurTime <= 0)
                {
                    mBG.color = FadeInColor;
                    Mode = 0;
                    CurTime = -1;
                    FadeInTime = -1;
                    CurColor = FadeInColor;
                    if (FadeOutTime > 0)
                    {
                        CurTime = FadeOutTime;
                        Mode = -1;
                    }
                }
                else
                {
                    // CurTime / FadeInTime falls from 1 to 0; for example, 1.5 s left of 2 s gives
                    // 0.75, a color 75% start and 25% target.
                    mBG.color = Color.Lerp(FadeInColor, CurColor, Mathf.Clamp01(CurTime / FadeInTime));
                }
            }
            else if (Mode == -1)
            {
                CurTime -= Time.deltaTime;
                if (CurTime <= 0)
                {
                    mBG.color = FadeOutColor;
                    Mode = 0;
                    CurTime = -1;
                    FadeOutTime = -1;
                    CurColor = FadeOutColor;

                    // Deactivating stops Update calls until a fade method reactivates the object.
                    this.gameObject.SetActive(false);
                }
                else
                {
                    mBG.color = Color.Lerp(FadeOutColor, CurColor, Mathf.Clamp01(CurTime / FadeOutTime));
                }
            }
        }
    }
}
