/*
 * Keeps the current day's missions, saves them in PlayerPrefs as JSON and turns end-of-game
 * statistics into progress. Init must run first: it loads or regenerates the group and builds one
 * trigger per progress entry. OnGameOverTrigger feeds the statistics to every trigger, saves when
 * anything changed, raises the state event with the mission id and queues newly finished missions
 * for a completion toast. Toasts are shown one at a time through a FIFO list and the single
 * mTipsPanel slot, and OnGetMissionBonus moves a completed mission to OVER.
 */
using System;
using System.Collections.Generic;
using Common.Event;
using UnityEngine;
using UnityEngine.Events;

namespace Play.Mission
{
    /// <summary>
    /// 任务状态事件
    /// int为任务ID
    /// </summary>
    public class MissionStateEvent : UnityEvent<int> { }

    /// <summary>
    /// 任务管理
    /// </summary>
    public class MissionManager
	{
		private static MissionManager mInstance;

        private const string MISSION_KEY = "mission";

        private MissionGroup mGroup;
        private MissionTrigger[] mTriggers;

        /// <summary>
        /// Ids of missions finished but not yet toasted, drained front first by
        /// CheckShowMissionCompleted.
        /// </summary>
        private List<int> mCompletedMissions = new List<int>();
        /// <summary>
        /// Toast currently on screen, or null; a non-null value holds back further toasts until it
        /// reports completion.
        /// </summary>
        private MissionCompletedTipsPanel mTipsPanel;

        private MissionStateEvent mStateEvent = new MissionStateEvent();

        private MissionManager() { }

        /// <summary>
        /// 单例获取
        /// </summary>
        public static MissionManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new MissionManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 任务分组
        /// </summary>
        public MissionGroup Group
        {
            get { return mGroup; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            string json = PlayerPrefs.GetString(MISSION_KEY, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                mGroup = MissionGroup.CreateMissionGroup();
                SaveMission();
                OnMissionBegin();
            }
            else
            {
                mGroup = JsonUtility.FromJson<MissionGroup>(json);
                DateTime now = DateTime.Now;
                // A stored group from an earlier local calendar day is discarded, so progress
                // resets when the date changes: a group stamped on the 3rd is replaced on the 4th
                // even if unfinished.
                if (now.Year != mGroup.year || now.Month != mGroup.month || now.Day != mGroup.day)
                {
                    mGroup = MissionGroup.CreateMissionGroup();
                    SaveMission();
                    OnMissionBegin();
                }
            }

            // Triggers share the MissionProgress objects of mGroup, so their updates land directly
            // in the data SaveMission writes; they are built after any regeneration above so they
            // point at the group in use.
            mTriggers = new MissionTrigger[mGroup.progresses.Length];
            for (int i = 0; i < mGroup.progresses.Length; i++)
            {
                mTriggers[i] = MissionTriggerFactory.GetMissionTrigger(mGroup.progresses[i]);
            }
        }

        private void OnMissionBegin()
        {
            for (int i = 0; i < mGroup.progresses.Length; i++)
            {
                var progress = mGroup.progresses[i];
                TalkingDataFacade.OnMissionBegin(progress.id.ToString());
            }
        }

        private void SaveMission()
        {
            PlayerPrefs.SetString(MISSION_KEY, JsonUtility.ToJson(mGroup));
        }

        public void OnGameOverTrigger(MissionStatis statis)
        {
            // Once every mission has reached its total, game results are ignored entirely.
            if (IsAllMissionCompleted())
            {
                return;
            }
            bool dataChange = false;
            for (int i = 0; i < mTriggers.Length; i++)
            {
                var trigger = mTriggers[i];
                if (trigger.OnGameOverTrigger(statis))
                {
                    dataChange = true;
                    // UpdateProgress returns false for a mission already at its total, so a
                    // mission is queued and reported here only on the game that pushes it over the
                    // threshold.
                    if (trigger.IsCompleted())
                    {
                        mCompletedMissions.Add(trigger.info.Id);
                        TalkingDataFacade.OnMissionCompleted(trigger.info.Id.ToString());
                    }
                    mStateEvent.Invoke(trigger.progress.id);
                }
            }
            if (dataChange)
            {
                SaveMission();
                CheckShowMissionCompleted();
            }
        }

        public MissionProgress GetMissionProgress(int missionId)
        {
            for (int i = 0; i < mGroup.progresses.Length; i++)
            {
                MissionProgress progress = mGroup.progresses[i];
                if (progress.id == missionId)
                {
                    return progress;
                }
            }
            return null;
        }

        public void OnGetMissionBonus(int missionId)
        {
            MissionProgress progress = GetMissionProgress(missionId);
            // Only a COMPLETED mission can be claimed; START or an already claimed OVER mission
            // throws, so a bonus cannot be collected twice.
            if (progress.state == MissionState.COMPLETED)
            {
                progress.state = MissionState.OVER;
                SaveMission();
                mStateEvent.Invoke(missionId);
            }
            else
            {
                throw new Exception("无法领取任务奖励:state = " + progress.state);
            }
        }

        /// <summary>
        /// 是否有未领取的奖励
        /// </summary>
        public bool HasBonus()
        {
            for (int i = 0; i < mGroup.progresses.Length; i++)
            {
                if (mGroup.progresses[i].state == MissionState.COMPLETED)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsAllMissionCompleted()
        {
            for (int i = 0; i < mGroup.progresses.Length; i++)
            {
                if (!mGroup.progresses[i].IsCompleted())
                {
                    return false;
                }
            }
            return true;
        }

        private void CheckShowMissionCompleted()
        {
            // Runs after each save and again from OnShowCompleted, so queued ids are shown one
            // after another rather than stacked.
            if (mTipsPanel == null && mCompletedMissions.Count > 0)
            {
                int id = mCompletedMissions[0];
                mCompletedMissions.RemoveAt(0);
                mTipsPanel = new MissionCompletedTipsPanel(id);
                mTipsPanel.AddCompletedListener(OnShowCompleted);
                mTipsPanel.Show();
            }
        }

        private void OnShowCompleted()
        {
            // The slot must be null before the recursive check, or the next queued id would not be
            // shown.
            mTipsPanel.RemoveCompletedListener(OnShowCompleted);
            mTipsPanel.Close();
            mTipsPanel = null;
            CheckShowMissionCompleted();
        }

        public void AddMissionStateUpdateListener(UnityAction<int> listener)
        {
            mStateEvent.AddListener(listener);
        }

        public void RemoveMissionStateUpdateListener(UnityAction<int> listener)
        {
            mStateEvent.RemoveListener(listener);
        }

        public void ShowMissionPanel()
        {
            new MissionPanel().Show();
        }
	}
}
