/*
 * Shows a non-modal overlay for the ball scene with two buttons: close returns to the main scene,
 * and the video button plays an ad. The video button is visible only while the ad manager reports
 * an ad ready, and a rewarded finish grants coins. Init wires the ad listeners and Dispose removes
 * them, so the panel must be disposed to stop receiving ad callbacks.
 */
namespace Play.Scene.Impl.Ball
{
    using UI;
    using UnityEngine;
    using Common.UI;
    using Ads;
    using UnityEngine.Events;
    using Common.Manager;
    using global::UI.Play.System;
    using Audio;

    public class BallPanel : TopbarUIBase
    {
        private GameObject mBtnVideo;

        public BallPanel() : base("ui/ballpanel")
        {
            IsModal = false;
        }

        protected override void Init()
        {
            base.Init();

            mBtnVideo = ResContent.Find("BtnVideo").gameObject;

            ButtonClickTrigger.Get(mBtnVideo).AddClickListener(OnClickVideo);
            ButtonClickTrigger.Get(ResContent.Find("BtnClose")).AddClickListener(OnClickClose);

            // Sets the visibility once here; the ready-change listener below keeps it in step
            // afterwards.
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
            if (reward)
            {
                // The reward is applied after a 0.1-second delay. Each rewarded finish reports the
                // reward and adds 800 coins to the local store.
                CoroutineManager.Instance.SetTimeOut(0.1f, () =>
                {
                    TalkingDataFacade.ReportADGetCoin();
                    TalkingDataFacade.OnReward(800d, TalkingDataFacade.REWARD_REASON_AD);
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
            SceneLoader.Instance.LoadScene(SceneNames.Main);
        }

        public void Show()
        {
            global::UI.UIManager.Instance.AddUI(this, global::UI.UILayer.Base);
        }

        public void Close()
        {
            global::UI.UIManager.Instance.RemoveUI(this);
        }

        public override void Dispose()
        {
            // Unsubscribes before base disposal so the ad manager keeps no callbacks into a
            // disposed panel.
            AdsManager.Instance.RemoveReadyChangeListener(OnAdReadyChange);
            AdsManager.Instance.RemoveFinishListener(OnAdFinish);
            base.Dispose();
        }
    }
}
