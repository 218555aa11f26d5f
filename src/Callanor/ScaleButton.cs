/*
 * Makes a Button shrink while it is pressed. Pointer down tweens the transform to ScaleSize over
 * ScaleSmallTime with DOTween, but only while the button is interactable. Pointer up and pointer
 * exit tween it back to scale 1 over ScaleRevertTime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Callanor
{
    public class ScaleButton : Button
    {
        /// <summary>
        /// Uniform scale while the button is held: 0.94 shows it at 94% of its size.
        /// </summary>
        public float ScaleSize = 0.94f;

        /// <summary>
        /// 缩小的时间
        /// </summary>
        public float ScaleSmallTime = 0.1f;

        /// <summary>
        /// 还原的时间
        /// </summary>
        public float ScaleRevertTime = 0.1f;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (interactable)
            {
                transform.DOScale(ScaleSize, ScaleSmallTime);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // This runs even when the button is not interactable, so a button disabled while held
            // still returns to full size.
            transform.DOScale(1, ScaleRevertTime);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            transform.DOScale(1, ScaleRevertTime);
        }
    }
}
