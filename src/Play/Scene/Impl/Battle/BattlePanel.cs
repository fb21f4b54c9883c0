/*
 * Draws the in-run heads-up display: score and coin counters, a tips overlay, a ten-segment magnet
 * timer and a shield charge counter. Every setter compares against a cached value and returns
 * early when nothing changed, so callers can push values every frame while the text or active
 * state is rewritten only on change. The caches start at -1 or true, which makes the first calls
 * in Init take effect: tips and magnet are hidden, and coin and score show 0. The panel is
 * non-modal and sits on the base layer rather than the dialog layer.
 */
using System;
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Play.Scene.Impl.Battle
{
    public class BattlePanel : global::UI.UIBase
    {
        private GameObject mTips;

        private Text mTxtScore;
        private Text mTxtCoin;

        private Transform mMagnetContainer;
        private Image[] mMagnetProgressImage;

        private Transform mShieldContainer;
        private Text mTxtShieldTime;

        /// <summary>
        /// Starts true so that SetTipsEnable(false) in Init passes the equality check and really
        /// hides the tips.
        /// </summary>
        private bool mEnableTips = true;
        private int mScore = -1;
        private int mCoin = -1;
        private bool mEnableMagnet = true;
        private int mMagnetCount = -1;

        /// <summary>
        /// Starts enabled and Init never disables it, so the shield container keeps its prefab
        /// visibility, and a first SetShieldEnable(true) changes nothing.
        /// </summary>
        private bool mShieldEnable = true;
        private int mShieldTimes = -1;

        public BattlePanel() : base("ui/battlepanel")
        {
            IsModal = false;
        }

        protected override void Init()
        {
            base.Init();

            Transform root = ResTransform;

            mTips = root.Find("Tips").gameObject;

            mTxtScore = root.Find("ScoreContainer/TxtScore").GetComponent<Text>();
            mTxtCoin = root.Find("CoinContainer/TxtCoin").GetComponent<Text>();

            mMagnetContainer = root.Find("PropContainer/Prop_Magnet");
            mMagnetProgressImage = new Image[10];
            for (int i = 0; i < mMagnetProgressImage.Length; i++)
            {
                // Segments are looked up by the child names Progress/1 to Progress/10, matching
                // the array size of 10.
                mMagnetProgressImage[i] = mMagnetContainer.Find("Progress/" + (i + 1)).GetComponent<Image>();
            }

            mShieldContainer = root.Find("PropContainer/Prop_Shield");
            mTxtShieldTime = mShieldContainer.Find("TxtTime").GetComponent<Text>();

            SetTipsEnable(false);
            SetMagnetEnable(false);
            SetCoin(0);
            SetScore(0);
        }

        public void SetTipsEnable(bool enable)
        {
            if (mEnableTips == enable)
            {
                return;
            }

            mEnableTips = enable;
            mTips.SetActive(mEnableTips);
        }

        public void SetCoin(int coin)
        {
            if (mCoin == coin)
            {
                return;
            }

            mCoin = coin;
            mTxtCoin.text = coin.ToString();
        }

        public void SetScore(int score)
        {
            if (mScore == score)
            {
                return;
            }

            mScore = score;
            mTxtScore.text = score.ToString();
        }

        public void SetMagnetEnable(bool enable)
        {
            if (mEnableMagnet == enable)
            {
                return;
            }

            mEnableMagnet = enable;
            mMagnetContainer.gameObject.SetActive(mEnableMagnet);
        }

        public void SetMagnetPercent(float percent)
        {
            // Calls are ignored while the magnet display is hidden, and the last drawn count stays
            // cached.
            if (!mEnableMagnet)
            {
                return;
            }

            // Rounds up so that any remaining time lights at least one segment: 0.35 gives
            // ceil(3.5) = 4 segments, 0.01 gives 1, and 0 gives none.
            int count = (int)Math.Ceiling(percent * mMagnetProgressImage.Length);
            if (mMagnetCount == count)
            {
                return;
            }

            mMagnetCount = count;
            for (int i = 0; i < mMagnetProgressImage.Length; i++)
            {
                mMagnetProgressImage[i].gameObject.SetActive(i < count);    
            }
        }

        public void SetShieldEnable(bool enable)
        {
            if (mShieldEnable == enable)
            {
                return;
            }

            mShieldEnable = enable;
            mShieldContainer.gameObject.SetActive(mShieldEnable);
        }

        public void SetShieldTimes(int times)
        {
            // Updates are dropped while the shield display is disabled; three charges display as
            // x3.
            if (!mShieldEnable || times == mShieldTimes)
            {
                return;
            }

            mShieldTimes = times;
            mTxtShieldTime.text = "x" + mShieldTimes;
        }

        public void Show()
        {
            global::UI.UIManager.Instance.AddUI(this, global::UI.UILayer.Base);
        }

        public void Close()
        {
            global::UI.UIManager.Instance.RemoveUI(this, true);
        }
    }
}
