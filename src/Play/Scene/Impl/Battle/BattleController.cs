// ============================================================
// Describe: 球场景的控制基类
// CreateTime: 2017/11/10 11:14:53
// ============================================================

using Common.Event;
using System;

namespace Play.Scene.Impl.Battle
{
    /// <summary>
    /// Base for the battle controllers. On join it subscribes to the pre-start, start and finish
    /// events and routes each one to an empty virtual hook. It also keeps isStart, which subclasses
    /// check in Update.
    /// </summary>
    public class BattleController : ISceneController, IDisposable
    {
        protected BattleScene scene;
        protected BattleModel model;
        protected EventDispatcher eventDispatcher;

        /// <summary>
        /// True only between an OnStart event and the next OnFinish; reset to false on each join.
        /// </summary>
        protected bool isStart;

        public BattleController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
        {
            this.scene = scene;
            this.model = model;
            this.eventDispatcher = eventDispatcher;
        }

        #region 方法

        #region 进入场景
        public virtual void OnJoinScene()
        {
            isStart = false;
            eventDispatcher.AddEventListener(BattleEvent.OnPreStart, OnPreStart);
            eventDispatcher.AddEventListener(BattleEvent.OnStart, OnStart);
            eventDispatcher.AddEventListener(BattleEvent.OnFinish, OnFinish);
        }

        /// <summary>
        /// Each private IEvent handler forwards to the parameterless virtual overload with the same
        /// name. The pair is resolved by signature, so overrides never receive the event.
        /// </summary>
        private void OnPreStart(IEvent evt)
        {
            OnPreStart();
        }

        protected virtual void OnPreStart()
        {

        }

        private void OnStart(IEvent evt)
        {
            // The flag is set before the hook runs, so an overriding OnStart already sees isStart
            // as true.
            isStart = true;

            OnStart();
        }

        protected virtual void OnStart()
        {

        }

        private void OnFinish(IEvent evt)
        {
            isStart = false;

            OnFinish();
        }

        protected virtual void OnFinish()
        {

        }
        #endregion

        #region 场景控制器更新
        // 场景更新
        public virtual void Update(float time)
        {

        }
        #endregion

        #region 离开场景
        // 离开该场景，此时一般是，调用ISceneManager.changeScene后，会离开上一场景
        public virtual void OnLeaveScene()
        {
            // Removal uses the same method groups that were added, so the listeners match.
            eventDispatcher.RemoveEventListener(BattleEvent.OnPreStart, OnPreStart);
            eventDispatcher.RemoveEventListener(BattleEvent.OnStart, OnStart);
            eventDispatcher.RemoveEventListener(BattleEvent.OnFinish, OnFinish);
        }
        #endregion

        #region 释放场景
        // 场景被删除
        public virtual void Dispose()
        {
            // Only drops references and does not unsubscribe. Listener removal happens in
            // OnLeaveScene, which has to run first because that method uses eventDispatcher.
            scene = null;
            model = null;
            eventDispatcher = null;
        }
        #endregion

        #endregion
    }
}
