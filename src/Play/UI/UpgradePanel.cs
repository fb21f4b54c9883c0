/*
 * A dialog that hosts four upgrade rows, one per road prop type, plus a rewarded-video button and
 * a close button. Init builds the rows against children of ResContent and subscribes to ad
 * readiness and ad finish events, so the video button's visibility follows the ad's ready state. A
 * rewarded ad grants 800 coins after a short delay. Show and Close put the panel on and take it
 * off the dialog layer through UIManager. Dispose removes the ad listeners and disposes each row
 * before the base cleanup.
 */
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UI.Play.System;
using Ads;
using Play.Road;

namespace Play.UI
{
    public class UpgradePanel : TopbarUIBase
    {
        private UpgradeItem[] mItems;
        private GameObject mBtnVideo;

        public UpgradePanel() : base("ui/upgradepanel")
        {
        }

        protected override void Init()
        {
            base.Init();

            // Rows are paired with their children by order, Item_1 to Item_4 matching the four
            // RoadProp types as listed.
            mItems = new UpgradeItem[]
            {
                new UpgradeItem(RoadProp.TYPE_MAGNET, ResContent.Find("Content/Item_1")),
                new UpgradeItem(RoadProp.TYPE_2xMultiple, ResContent.Find("Content/Item_2")),
                new UpgradeItem(RoadProp.TYPE_CLEANER, ResContent.Find("Content/Item_3")),
                new UpgradeItem(RoadProp.TYPE_SHIELD, ResContent.Find("Content/Item_4")),
            };

            mBtnVideo = ResContent.Find("BtnVideo").gameObject;
            Common.UI.ButtonClickTrigger.Get(mBtnVideo).AddClickListener(OnClickVideo);
            Common.UI.ButtonClickTrigger.Get(ResContent.Find("BtnClose")).AddClickListener(OnClickClose);

            // Set once here for the current state, then kept in step by OnAdReadyChange.
            mBtnVideo.SetActive(AdsManager.Instance.IsReady);

            AdsManager.Instance.AddReadyChangeListener(OnAdReadyChange);
            AdsManager.Instance.AddFinishListener(OnAdFinish);
        }

        private void OnAdReadyChange()
        {
            mBtnVideo.SetActive(AdsManager.Instance.IsReady);
        }

        private void OnAdFinish(bool reward)
        {
            if(reward)
            {
                // The grant runs after a 0.1 second timeout rather than inside the ad callback.
                // Nothing happens when the ad finishes without a reward.
                CoroutineManager.Instance.SetTimeOut(0.1f, () => {
                    TalkingDataFacade.ReportADGetCoin();
                    TalkingDataFacade.OnReward(800, TalkingDataFacade.REWARD_REASON_AD);
                    LocalStore.Coin += 800;
                    SystemPanel.ShowTips(string.Format("Get {0} coins", 800));
                });
            }
        }

        private void OnClickVideo()
        {
            AdsManager.Instance.Show();
        }

        private void OnClickClose()
        {
            Close();
        }

        public void Show()
        {
            global::UI.UIManager.Instance.AddUI(this, global::UI.UILayer.Dialog);
        }

        public void Close()
        {
            // RemoveUI is called with its default autoDispose, so closing also runs Dispose
            // through the UI container.
            global::UI.UIManager.Instance.RemoveUI(this);
        }

        public override void Dispose()
        {
            AdsManager.Instance.RemoveReadyChangeListener(OnAdReadyChange);
            AdsManager.Instance.RemoveFinishListener(OnAdFinish);

            for (int i = 0; i < mItems.Length; i++)
            {
                mItems[i].Dispose();
            }
            mItems = null;

            base.Dispose();
        }
    }
}
