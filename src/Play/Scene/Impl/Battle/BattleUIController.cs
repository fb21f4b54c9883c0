// ============================================================
// Describe: 球场景的UI控制器
// CreateTime: 2017/11/10 11:02:07
// ============================================================

using Common.Event;
using Common.Touch;

namespace Play.Scene.Impl.Battle
{
    /// <summary>
    /// Owns the battle panel. Before each start, on pre-start and on revive, it shows tips and
    /// locks the scene under LOCK_KEY. The first touch move unlocks it and dispatches OnStart. Each
    /// frame it refreshes the score, magnet and shield display.
    /// </summary>
    public class BattleUIController : BattleController
    {
        /// <summary>
        /// Key passed to both Lock and UnLock, so the two calls refer to the same lock.
        /// </summary>
        private const string LOCK_KEY = "TIPS";
        private BattlePanel mPanel;

        public BattleUIController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {

        }

        #region 方法

        #region 进入场景
        public override void OnJoinScene()
        {
            base.OnJoinScene();

            // 添加UI
            mPanel = new BattlePanel();
            mPanel.Show();

            // 监听Coin更新
            model.AddEventListener(BattleModelEvent.OnCoinUpdate, OnCoinUpdate);
            eventDispatcher.AddEventListener(BattleEvent.OnRevive, OnRevive);
            eventDispatcher.AddEventListener(BattleEvent.OnHideUI, OnHideUI);
            eventDispatcher.AddEventListener(BattleEvent.OnShowUI, OnShowUI);
        }

        private void OnCoinUpdate(IEvent evt)
        {
            UpdateCoin();
        }

        private void OnRevive(IEvent evt)
        {
            ShowTips();
        }

        private void OnHideUI(IEvent evt)
        {
            mPanel.ResGameObject.SetActive(false);
        }

        private void OnShowUI(IEvent evt)
        {
            mPanel.ResGameObject.SetActive(true);
        }

        protected override void OnPreStart()
        {
            base.OnPreStart();

            // 显示界面
            ShowTips();
            UpdateCoin();
            UpdateScore();
        }

        private void ShowTips()
        {
            // While the lock is held, the other controllers skip their Update work because they
            // check scene.IsLock.
            TouchManager.Instance.AddEventListener(TouchEvent.TouchMove, OnTouchMove);
            mPanel.SetTipsEnable(true);

            scene.Lock(LOCK_KEY);
        }

        // 触屏，游戏开始
        private void OnTouchMove(IEvent evt)
        {
            TouchManager.Instance.RemoveEventListener(TouchEvent.TouchMove, OnTouchMove);
            mPanel.SetTipsEnable(false);

            // The lock is released before OnStart is dispatched, so controllers that start on that
            // event can move at once.
            scene.UnLock(LOCK_KEY);
            eventDispatcher.Dispatch(BattleEvent.OnStart);
        }

        // 更新金币显示
        private void UpdateCoin()
        {
            mPanel.SetCoin(model.Coin);
        }

        // 更新分数显示
        private void UpdateScore()
        {
            mPanel.SetScore(model.Score);
        }

        /// <summary>
        /// Runs without an isStart or lock check, so the display refreshes even while tips are
        /// showing.
        /// </summary>
        public override void Update(float time)
        {
            base.Update(time);

            // 刷新UI
            UpdateScore();

            // 磁铁
            mPanel.SetMagnetEnable(model.HasMagnet());
            // Fill fraction; for example, 3 seconds left of 6 gives 0.5.
            mPanel.SetMagnetPercent(model.MagnetTime / model.TotalMagnetTime);

            // 护盾
            mPanel.SetShieldEnable(model.HasShield());
            mPanel.SetShieldTimes(model.ShieldTimes);
        }
        #endregion

        #region 离开场景
        // 离开该场景，此时一般是，调用ISceneManager.changeScene后，会离开上一场景
        public override void OnLeaveScene()
        {
            // Removed here too, in case the scene is left while tips are still showing.
            TouchManager.Instance.RemoveEventListener(TouchEvent.TouchMove, OnTouchMove);
            mPanel.Close();
            mPanel = null;

            model.RemoveEventListener(BattleModelEvent.OnCoinUpdate, OnCoinUpdate);
            eventDispatcher.RemoveEventListener(BattleEvent.OnRevive, OnRevive);
            eventDispatcher.RemoveEventListener(BattleEvent.OnHideUI, OnHideUI);
            eventDispatcher.RemoveEventListener(BattleEvent.OnShowUI, OnShowUI);
            base.OnLeaveScene();
        }
        #endregion
        #endregion
    }
}
