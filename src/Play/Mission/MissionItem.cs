/*
 * Binds one daily mission's MissionProgress to a UI row under the given Transform. The constructor
 * finds child objects by path, fills in the fixed description and reward icon once, wires the
 * bonus button, and draws the first state. Update redraws the progress text, the fill bar and the
 * button state, so it has to be called again whenever the progress changes. Clicking the bonus on
 * a completed mission reports it to MissionManager, credits the reward to LocalStore and shows a
 * tip.
 */
using Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Play.Mission
{
	public class MissionItem
	{
        private Transform mTransform;
        private MissionProgress mProgress;

        private Text mTxtDesc;
        private Text mTxtProgress;
        private Image mImgProgress;
        private Text mTxtBonus;
        private GameObject mBtnBonus;
        private GameObject mBtnCompleted;

        public MissionItem(Transform transform, MissionProgress progress)
        {
            mTransform = transform;
            mProgress = progress;
            MissionInfo info = mProgress.GetMissionInfo();

            mTxtDesc = mTransform.Find("TxtDesc").GetComponent<Text>();
            mTxtDesc.text = info.Desc;
            mTxtProgress = mTransform.Find("TxtProgress").GetComponent<Text>();
            mImgProgress = mTransform.Find("Progress").GetComponent<Image>();
            mTxtBonus = mTransform.Find("BtnBonus/Text").GetComponent<Text>();
            // Shows the coin amount when the mission pays coins, otherwise the diamond amount,
            // matching the branch OnClickBonus takes.
            mTxtBonus.text = info.Coin > 0 ? info.Coin.ToString() : info.Diamond.ToString();
            GameObject coin = mTransform.Find("BtnBonus/Coin").gameObject;
            GameObject diamond = mTransform.Find("BtnBonus/Diamond").gameObject;
            coin.SetActive(info.Coin > 0);
            diamond.SetActive(info.Diamond > 0);

            mBtnBonus = mTransform.Find("BtnBonus").gameObject;
            mBtnCompleted = mTransform.Find("BtnCompleted").gameObject;
            ButtonClickTrigger.Get(mBtnBonus).AddClickListener(OnClickBonus);
            // Draws the initial progress and button state so the row is correct before any
            // external refresh.
            Update();
        }

        private void OnClickBonus()
        {
            // An incomplete mission's button is only grayed, not disabled, so clicks still arrive
            // and are ignored here.
            if (mProgress.IsCompleted())
            {
                MissionManager.Instance.OnGetMissionBonus(mProgress.id);

                var info = mProgress.GetMissionInfo();
                string tips;
                if (info.Coin > 0)
                {
                    tips = string.Format("获得{0}金币", info.Coin);
                    // This goes through the LocalStore.Coin setter, so the new total is saved and
                    // "coin_update" is sent.
                    LocalStore.Coin += info.Coin;
                    TalkingDataFacade.OnReward(info.Coin, TalkingDataFacade.REWARD_REASON_MISSION_COIN);
                }
                else
                {
                    tips = string.Format("获得{0}钻石", info.Diamond);
                    LocalStore.Diamond += info.Diamond;
                    TalkingDataFacade.OnReward(info.Diamond, TalkingDataFacade.REWARD_REASON_MISSION_DIAMOND);
                }

                global::UI.Play.System.SystemPanel.ShowTips(tips);
            }
        }

        public void Update()
        {
            MissionInfo info = mProgress.GetMissionInfo();
            mTxtProgress.text = mProgress.progress + "/" + info.TotalProgress;
            // The float cast avoids integer division, e.g. 2500 / 5000 gives 0.5 instead of 0.
            // Every table entry has TotalProgress of at least 1.
            mImgProgress.fillAmount = (float)mProgress.progress / info.TotalProgress;

            // A mission in the OVER state swaps the bonus button for the completed marker.
            if (mProgress.state == MissionState.OVER)
            {
                mBtnBonus.SetActive(false);
                mBtnCompleted.SetActive(true);
            }
            else
            {
                mBtnBonus.SetActive(true);
                mBtnCompleted.SetActive(false);
                // Before OVER, the bonus stays visible and is grayed until IsCompleted becomes
                // true.
                if (mProgress.IsCompleted())
                {
                    Common.Utils.UnGrayImage(mBtnBonus.transform);
                }
                else
                {
                    Common.Utils.GrayImage(mBtnBonus.transform);
                }
            }
        }

        public void Dispose()
        {

        }
	}
}
