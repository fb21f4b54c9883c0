// ============================================================
// Describe: 冰雪球场景的结束场景控制器
// CreateTime: 2017/11/10 11:16:25
// ============================================================

using Audio;
using Common.Event;
using Play.Mission;
using System.Collections.Generic;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    /// <summary>
    /// Handles the end of a round. A finish shows the lose panel. Continue counts a revive and
    /// dispatches OnRevive. Quit reports and stores the results, then shows the end panel. Restart
    /// restores the UI and dispatches OnPreStart again.
    /// </summary>
    public class BattleEndController : BattleController
    {
        private BattleLosePanel mLosePanel;         // 输
        private BattleEndPanel mEndPanel;           // 结束菜单

        public BattleEndController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {

        }

        #region 方法

        #region 游戏结束
        protected override void OnFinish()
        {
            base.OnFinish();

            // The panel is given the number of revives used so far.
            mLosePanel = new BattleLosePanel(model.ReviveTimes);
            mLosePanel.AddContinueListener(OnContinue);
            mLosePanel.AddQuitListener(OnQuit);
            mLosePanel.Show();
        }

        // 继续游戏
        private void OnContinue()
        {
            // 释放对话框
            DisposeLosePanel();

            // Incremented after the panel is closed, so OnRevive handlers see the new count.
            model.ReviveTimes++;
            eventDispatcher.Dispatch(BattleEvent.OnRevive);
        }

        // 退出游戏
        private void OnQuit()
        {
            // 释放对话框
            DisposeLosePanel();

            eventDispatcher.Dispatch(BattleEvent.OnHideUI);

            // 上报游戏数据分析
            TalkingDataFacade.ReportFinishGame(model.Score, model.Coin, model.Diamond, model.ReviveTimes);
            // Rewards are reported only when positive; a round with 0 coins or diamonds sends no
            // reward event for that currency.
            if (model.Coin > 0)
                TalkingDataFacade.OnReward(model.Coin, TalkingDataFacade.REWARD_REASON_FINISH_GAME_COIN);
            if (model.Diamond > 0)
                TalkingDataFacade.OnReward(model.Diamond, TalkingDataFacade.REWARD_REASON_FINISH_GAME_DIAMOND);

            // 结束场景，状态结算显示
            bool best = model.Score > LocalStore.BestScore;
            // best is computed before the store is written, and a tie does not count. For example,
            // score 120 with a stored 120 gives best false and leaves the record unchanged.
            LocalStore.BestScore = best ? model.Score : LocalStore.BestScore;
            // 重置颜色
            Shader.SetGlobalColor("_EnvironmentColor", GameConst.ENVIRONMENT_DEFAULT_COLOR);

            // 更新金币记录
            LocalStore.Coin += model.Coin;

            // Background music is stopped here; OnRestart resets it.
            Audio.AudioManager.Instance.StopBackgroundMusic();
            AudioSound.PlayBallEnd();
            // 应用一次任务检测
            ApplyMissionTrigger();

            // The end panel gets the best flag from before the record was updated, plus this
            // round's coins.
            mEndPanel = new BattleEndPanel(model.Score, best, model.Coin);
            mEndPanel.AddRestartListener(OnRestart);
            mEndPanel.Show();
        }

        // 游戏再开始
        private void OnRestart()
        {
            // 释放对话框
            DisposeEndPanel();

            Audio.AudioManager.Instance.ResetBackgroundMusic();
            eventDispatcher.Dispatch(BattleEvent.OnShowUI);
            // A restart reuses OnPreStart instead of rejoining the scene. The road controller
            // treats every pre-start after the first as a cue to rebuild the road.
            eventDispatcher.Dispatch(BattleEvent.OnPreStart);
        }

        // 关闭对话框
        private void DisposeLosePanel()
        {
            // The null check makes closing a second time harmless, which OnLeaveScene relies on
            // when it closes both panels unconditionally.
            if (mLosePanel != null)
            {
                mLosePanel.RemoveContinueListener(OnContinue);
                mLosePanel.RemoveQuitListener(OnQuit);
                mLosePanel.Close();
                mLosePanel = null;
            }
        }

        private void DisposeEndPanel()
        {
            if (mEndPanel != null)
            {
                mEndPanel.RemoveRestartListener(OnRestart);
                mEndPanel.Close();
                mEndPanel = null;
            }
        }

        // 应用一次任务检测
        private void ApplyMissionTrigger()
        {
            // Copies the round totals and the per-type prop counts that the prop controller
            // recorded through AddPropStatis. The result is handed to the mission manager once per
            // quit.
            MissionStatis statis = new MissionStatis();
            statis.Coin = model.Coin;
            statis.Diamond = model.Diamond;
            statis.ReviveTimes = model.ReviveTimes;
            statis.Score = model.Score;
            Dictionary<int, int> propStatis = model.GetPropStatis();
            foreach (var kvp in propStatis)
            {
                statis.AddProp(kvp.Key, kvp.Value);
            }

            MissionManager.Instance.OnGameOverTrigger(statis);
        }
        #endregion

        #region 离开场景
        public override void OnLeaveScene()
        {
            // 释放对话框
            DisposeLosePanel();
            // Panels are closed before base.OnLeaveScene removes the dispatcher listeners.
            DisposeEndPanel();
            base.OnLeaveScene();
        }
        #endregion
        #endregion
    }
}
