/*
 * Shows a prompt text with confirm and close buttons on the Top layer, and runs the matching
 * optional callback when one is clicked. The constructor only stores the values; Init fills the
 * text and wires the buttons once the panel is added.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Play.System
{
    public class ConfirmPanel : UIBase
    {
        private string mTips;
        private Action mConfirmCallback;
        private Action mCancelCallback;

        public ConfirmPanel(string tips, Action confirmCallback, Action cancelCallback) : base("ui/system/confirmpanel")
        {
            mTips = tips;
            mConfirmCallback = confirmCallback;
            mCancelCallback = cancelCallback;
        }

        protected override void Init()
        {
            base.Init();

            Text txtTips = ResTransform.Find("Container/TxtTips").GetComponent<Text>();
            txtTips.text = mTips;

            Common.UI.ButtonClickTrigger.Get(ResTransform.Find("Container/BtnConfirm")).AddClickListener(OnClickConfirm);
            Common.UI.ButtonClickTrigger.Get(ResTransform.Find("Container/BtnClose")).AddClickListener(OnClickClose);
        }

        /// <summary>
        /// The panel is removed before the callback runs, and a null callback is skipped.
        /// </summary>
        private void OnClickConfirm()
        {
            Close();

            if (mConfirmCallback != null)
            {
                mConfirmCallback();
            }
        }

        /// <summary>
        /// Same order as confirm: remove first, then the cancel callback if one was given.
        /// </summary>
        private void OnClickClose()
        {
            Close();

            if (mCancelCallback != null)
            {
                mCancelCallback();
            }
        }

        public void Show()
        {
            UIManager.Instance.AddUI(this, UILayer.Top);
        }

        public void Close()
        {
            UIManager.Instance.RemoveUI(this);
        }
    }
}
