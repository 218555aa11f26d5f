/*
 * Fills the dialog's title and message from DialogParams and keeps its two callbacks. Each click
 * closes the dialog through Game.GameData first and then runs its callback. The callbacks are null
 * until OnOpen runs, and a null callback is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Callanor
{
    /// <summary>
    /// The dialog prefab's behaviour. Its buttons call OnConfirmButtonClick and OnCancelButtonClick.
    /// </summary>
    public class DialogForm : MonoBehaviour
    {
        [SerializeField]
        private Text mTitleText;

        [SerializeField]
        private Text mMessageText;

        private Action mOnClickConfirm;

        private Action mOnClickCancel;

        public void OnOpen(DialogParams dialogParams)
        {
            mTitleText.text = dialogParams.Title;
            mMessageText.text = dialogParams.Message;
            mOnClickConfirm = dialogParams.OnClickConfirm;
            mOnClickCancel = dialogParams.OnClickCancel;
        }

        public void OnConfirmButtonClick()
        {
            Game.GameData.CloseDialog();
            mOnClickConfirm?.Invoke();
        }

        public void OnCancelButtonClick()
        {
            Game.GameData.CloseDialog();
            mOnClickCancel?.Invoke();
        }
    }
}
