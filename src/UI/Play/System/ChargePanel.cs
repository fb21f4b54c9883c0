/*
 * Purchase dialog loaded from "ui/system/chargepanel" with two buy buttons and a close button; it
 * is shown on the dialog layer, and closing removes it from UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.UI;
using UI;

namespace UI.Play.System
{
    public class ChargePanel : UIBase
    {
        public ChargePanel()
            : base("ui/system/chargepanel")
        {
        }

        protected override void Init()
        {
            base.Init();
            // Each path is looked up relative to the panel root, and Transform.Find returns null
            // when a node with that path is missing.
            ButtonClickTrigger.Get(ResTransform.Find("Container/Item_1/BtnBuy")).AddClickListener(OnClickBuyCoin);
            ButtonClickTrigger.Get(ResTransform.Find("Container/Item_2/BtnBuy")).AddClickListener(OnClickBuyGem);
            ButtonClickTrigger.Get(ResTransform.Find("Container/BtnClose")).AddClickListener(OnClickClose);
        }

        private void OnClickBuyCoin()
        {
        }

        private void OnClickBuyGem()
        {
        }

        private void OnClickClose()
        {
            Close();
        }

        public void Show()
        {
            UIManager.Instance.AddUI(this, UILayer.Dialog);
        }

        public void Close()
        {
            UIManager.Instance.RemoveUI(this);
        }
    }
}
