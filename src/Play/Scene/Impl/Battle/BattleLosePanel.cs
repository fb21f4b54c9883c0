/*
 * Offers a revive after the player loses, by paying diamonds or by watching a rewarded ad, or lets
 * the player quit. The diamond cost doubles with each earlier revive. The continue button is
 * greyed whenever the stored diamond count is below that cost, and it is refreshed through the
 * "diamond_update" store event. The video button follows the ad manager's ready state. Both revive
 * routes and quitting are reported only by raising mContinueEvent or mQuitEvent, and listeners
 * added through the public methods decide what happens. Dispose removes the ad and store listeners
 * that Init registered.
 */
using System;
using Common.Event;
using Common.Manager;
using Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play.Scene.Impl.Battle
{
    public class BattleLosePanel : global::UI.UIBase
    {
        /// <summary>
        /// Number of earlier revives after which the video route is withdrawn: with times 0, 1 or 2
        /// the ad button can appear, and from 3 on only diamonds remain.
        /// </summary>
        private const int VIDEO_TIMES = 3;

        private int mTimes;
        private int mCost;

        private GameObject mBtnVideo;
        private GameObject mBtnContinue;
        private int mCostDiamond;
        private Text mTxtDiamond;

        private UnityEvent mContinueEvent = new UnityEvent();
        private UnityEvent mQuitEvent = new UnityEvent();

        /// <summary>
        /// times is the count of revives already taken; the cost derived from it is fixed for the
        /// panel's lifetime.
        /// </summary>
        public BattleLosePanel(int times) : base("ui/battlelosepanel")
        {
            mTimes = times;
            mCost = GetCostDiamond(times);
        }

        protected override void Init()
        {
            base.Init();

            mTxtDiamond = ResTransform.Find("Container/Diamond/Image/TxtDiamond").GetComponent<Text>();
            UpdateTxtGem();

            Text txtCost = ResTransform.Find("Container/Container/BtnContinue/TxtDiamond").GetComponent<Text>();
            txtCost.text = mCost.ToString();

            mBtnVideo = ResTransform.Find("Container/Container/BtnVideo").gameObject;
            LocalStore.AddEventListener("diamond_update", OnGemUpdate);
            mBtnContinue = ResTransform.Find("Container/Container/BtnContinue").gameObject;
            UpdateBtnContinue();

            ButtonClickTrigger.Get(mBtnContinue).AddClickListener(OnClickContinue);
            ButtonClickTrigger.Get(mBtnVideo).AddClickListener(OnClickVideo);
            ButtonClickTrigger.Get(ResTransform.Find("Container/BtnQuit")).AddClickListener(OnClickQuit);

            if (mTimes < VIDEO_TIMES)
            {
                mBtnVideo.SetActive(Ads.AdsManager.Instance.IsReady);
                // The ad listeners are added only on this branch, and Dispose removes them on
                // either branch.
                Ads.AdsManager.Instance.AddReadyChangeListener(OnAdReadyChange);
                Ads.AdsManager.Instance.AddFinishListener(OnAdFinish);
            }
            else
            {
                mBtnVideo.SetActive(false);
            }
        }

        private int GetCostDiamond(int times)
        {
            // 2 to the power times + 1: times 0 costs 2, 1 costs 4, 2 costs 8, 3 costs 16.
            return (int)Math.Pow(2, times + 1);
        }

        private void OnGemUpdate(IEvent evt)
        {
            UpdateTxtGem();
            UpdateBtnContinue();
        }

        private void UpdateTxtGem()
        {
            mTxtDiamond.text = LocalStore.Diamond.ToString();
        }

        private void UpdateBtnContinue()
        {
            // The button is greyed rather than hidden, so it can still be clicked; OnClickContinue
            // repeats the balance check.
            if (LocalStore.Diamond < mCost)
            {
                Common.Utils.GrayImage(mBtnContinue.transform);
            }
            else
            {
                Common.Utils.UnGrayImage(mBtnContinue.transform);
            }
        }

        private void OnClickContinue()
        {
            // Below the cost the click is silently ignored. The analytics calls run before the
            // deduction and report the revive number as mTimes + 1, so a first revive reports 1.
            if (LocalStore.Diamond >= mCost)
            {
				TalkingDataFacade.ReportDiamondRevive(mTimes + 1);
                TalkingDataFacade.OnPurchase("Revive",1,mCost);
                LocalStore.Diamond -= mCost;
                mContinueEvent.Invoke();
            }
        }

        private void OnClickVideo()
        {
            Ads.AdsManager.Instance.Show();
        }

        private void OnAdReadyChange()
        {
            mBtnVideo.SetActive(Ads.AdsManager.Instance.IsReady);
        }

        private void OnAdLoadFail()
        {
            mBtnVideo.SetActive(false);
        }

        private void OnAdFinish(bool reward)
        {
            if (reward)
            {
                // A rewarded finish raises the continue event 0.1 seconds later through the
                // coroutine manager rather than at once; an unrewarded finish leaves the panel
                // open.
                CoroutineManager.Instance.SetTimeOut(0.1f, () => {
					TalkingDataFacade.ReportADRevive(this.mTimes + 1);
                    mContinueEvent.Invoke();
                });
            }
        }

        private void OnClickQuit()
        {
            mQuitEvent.Invoke();
        }
        
        public void AddContinueListener(UnityAction action)
        {
            mContinueEvent.AddListener(action);
        }

        public void RemoveContinueListener(UnityAction action)
        {
            mContinueEvent.RemoveListener(action);
        }
        
        public void AddQuitListener(UnityAction action)
        {
            mQuitEvent.AddListener(action);
        }

        public void RemoveQuitListener(UnityAction action)
        {
            mQuitEvent.RemoveListener(action);
        }

        public void Show()
        {
            global::UI.UIManager.Instance.AddUI(this, global::UI.UILayer.Dialog);
        }

        public void Close()
        {
            global::UI.UIManager.Instance.RemoveUI(this, true);
        }

        public override void Dispose()
        {
            Ads.AdsManager.Instance.RemoveReadyChangeListener(OnAdReadyChange);
            Ads.AdsManager.Instance.RemoveFinishListener(OnAdFinish);
            LocalStore.RemoveEventListener("diamond_update", OnGemUpdate);
            
            base.Dispose();
        }
    }
}
