// ============================================================
// Describe: 球场景的道路道具控制器
// CreateTime: 2017/11/10 10:53:26
// ============================================================

using Common.Event;
using Play.Effect;
using Play.Road;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    /// <summary>
    /// Turns prop collisions into PropTrigger objects, updates them each frame and discards them
    /// when they complete. At most one magnet and one shield trigger are active at once; a repeat
    /// hit re-triggers the existing one. On revive it blows up obstacles near the ball.
    /// </summary>
    public class BattleRoadPropController : BattleController
    {
        private PropTrigger mMagnetTrigger;
        private PropTrigger mShieldTrigger;
        /// <summary>
        /// Active triggers, removed when they complete and cleared at pre-start and on leave.
        /// </summary>
        private List<PropTrigger> mTriggers = new List<PropTrigger>(10);

        /// <summary>
        /// These listeners are added in the constructor rather than on join, so they stay across
        /// leave and rejoin until Dispose.
        /// </summary>
        public BattleRoadPropController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher) 
            : base(scene, model, eventDispatcher)
        {
            // 添加道具显示/隐藏事件监听
            eventDispatcher.AddEventListener(BattleEvent.OnAddRoadProp, OnAddRoadProp);
            eventDispatcher.AddEventListener(BattleEvent.OnRemoveRoadProp, OnRemoveRoadProp);
            eventDispatcher.AddEventListener(BattleEvent.OnRevive, OnRevive);
        }

        #region 方法

        #region 进入游戏
        protected override void OnPreStart()
        {
            base.OnPreStart();
            // Every pre-start, including a restart, drops in-flight triggers without calling their
            // completion.
            DisposeTriggers();
        }
        #endregion

        #region 道具事件监听
        private void OnAddRoadProp(IEvent evt)
        {
            RoadProp prop = ((RoadPropData)evt.Data).prop;
            prop.SetTriggerEnable(true);
            // The trigger listener lives only while the prop is on the road; OnRemoveRoadProp
            // detaches it.
            prop.AddTriggerListener(OnPropTrigger);
        }

        private void OnRemoveRoadProp(IEvent evt)
        {
            RoadProp prop = ((RoadPropData)evt.Data).prop;
            prop.SetTriggerEnable(false);
            prop.RemoveTriggerListener(OnPropTrigger);
        }

        // 响应道具碰撞事件
        private void OnPropTrigger(RoadProp prop)
        {
            // The prop leaves the scene's lists first, then is handed to a trigger by type.
            scene.RemoveRoadProp(prop);
            int type = prop.Type;

            if (type == RoadProp.TYPE_OBSTRUCT)
            {
                // Obstacles, coins and diamonds each get a new trigger on every hit, and no effect
                // or statistic is recorded here.
                AddTrigger(new PropTrigger_Obstruct(scene, model, eventDispatcher), prop);
            }
            else if (type == RoadProp.TYPE_COIN)
            {
                AddTrigger(new PropTrigger_Coin(scene, model, eventDispatcher), prop);
            }
            else if (type == RoadProp.TYPE_DIAMOND)
            {
                AddTrigger(new PropTrigger_Diamond(scene, model, eventDispatcher), prop);
            }
            else if (type == RoadProp.TYPE_MAGNET)
            {
                // A second magnet during an active one calls OnTrigger on the same instance, so it
                // is not added to mTriggers twice.
                if (mMagnetTrigger == null)
                {
                    mMagnetTrigger = new PropTrigger_Magnet(scene, model, eventDispatcher);
                    AddTrigger(mMagnetTrigger, prop);
                }
                else
                {
                    mMagnetTrigger.OnTrigger(prop);
                }

                EffectItem effect = EffectItemUtil.ShowEffect("battle/effect_hitprop", scene.ball.ResTransform, 1f);
                AudioSound.PlayHitProp(effect.ResGameObject);
                // Counted for the mission check that runs when the player quits.
                model.AddPropStatis(RoadProp.TYPE_MAGNET);
            }
            else if (type == RoadProp.TYPE_SHIELD)
            {
                if (mShieldTrigger == null)
                {
                    mShieldTrigger = new PropTrigger_Shield(scene, model, eventDispatcher);
                    AddTrigger(mShieldTrigger, prop);
                }
                else
                {
                    mShieldTrigger.OnTrigger(prop);
                }

                EffectItem effect = EffectItemUtil.ShowEffect("battle/effect_hitprop", scene.ball.ResTransform, 1f);
                AudioSound.PlayHitProp(effect.ResGameObject);
                model.AddPropStatis(RoadProp.TYPE_SHIELD);
            }
            else if (type == RoadProp.TYPE_CLEANER)
            {
                AddTrigger(new PropTrigger_Cleaner(scene, model, eventDispatcher), prop);

                EffectItem effect = EffectItemUtil.ShowEffect("battle/effect_hitprop", scene.ball.ResTransform, 1f);
                AudioSound.PlayHitProp(effect.ResGameObject);
                model.AddPropStatis(RoadProp.TYPE_CLEANER);
            }
            else if(type == RoadProp.TYPE_2xMultiple)
            {
                AddTrigger(new PropTrigger_2xMultiple(scene, model, eventDispatcher), prop);

                EffectItem effect = EffectItemUtil.ShowEffect("battle/effect_hitprop", scene.ball.ResTransform, 1f);
                AudioSound.PlayHitProp(effect.ResGameObject);
                model.AddPropStatis(RoadProp.TYPE_2xMultiple);
            }
        }

        /// <summary>
        /// The callback and list entry are set before OnTrigger. If the trigger completes inside
        /// OnTrigger, it is still removed and disposed.
        /// </summary>
        private void AddTrigger(PropTrigger trigger, RoadProp prop)
        {
            trigger.AddCompletedCallback(OnTriggerCompleted);
            mTriggers.Add(trigger);
            trigger.OnTrigger(prop);
        }

        private void OnTriggerCompleted(PropTrigger trigger)
        {
            trigger.RemoveCompletedCallback(OnTriggerCompleted);
            // Clears the single-instance slot, so the next magnet or shield hit creates a fresh
            // trigger.
            if (mMagnetTrigger == trigger)
            {
                mMagnetTrigger = null;
            }
            if (mShieldTrigger == trigger)
            {
                mShieldTrigger = null;
            }
            // This can run inside Update's loop; because that loop runs backwards, removing the
            // current entry skips nothing.
            mTriggers.Remove(trigger);
            trigger.Dispose();
        }
        #endregion

        #region 复活清除障碍物
        /// <summary>
        /// Checks the ball's current road item and the next two, and clears obstacles within 20
        /// units of the ball.
        /// </summary>
        private void OnRevive(IEvent evt)
        {
            RoadLocation location = scene.roadManager.Location;
            CheckCleanProp(location.itemIndex);
            CheckCleanProp(location.itemIndex + 1);
            CheckCleanProp(location.itemIndex + 2);
        }

        private void CheckCleanProp(int itemIndex)
        {
            Vector3 ballPos = scene.ball.ResTransform.position;
            RoadItemContainer container = scene.roadManager.Items[itemIndex];
            List<RoadProp> list = scene.GetRoadProps(container.Id);

            if (list != null)
            {
                // 清除障碍物
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    RoadProp prop = list[i];
                    if (prop.Type == RoadProp.TYPE_OBSTRUCT && Vector3.Distance(prop.ResTransform.position, ballPos) <= 20f)
                    {
                        CleanProp(prop);
                    }
                }
            }
        }

        private void CleanProp(RoadProp prop)
        {
            scene.RemoveRoadProp(prop);
            // The explosion is shown at the prop's pose before the prop is released.
            EffectItem effect = EffectItemUtil.ShowEffect("battle/effect_obstructexplosion", prop.ResTransform.position, prop.ResTransform.rotation, 2f);
            AudioSound.PlayObstructExplosion(effect.ResGameObject);
            RoadProp.Release(prop);
        }
        #endregion

        #region 帧事件
        public override void Update(float time)
        {
            base.Update(time);

            if (!isStart || scene.IsLock)
                return;

            // Runs backwards so a trigger that completes during its Update can remove itself.
            for (int i = mTriggers.Count - 1; i >= 0; i--)
            {
                mTriggers[i].Update(time);
            }
        }
        #endregion

        #region 场景离开、释放
        private void DisposeTriggers()
        {
            for (int i = 0; i < mTriggers.Count; i++)
            {
                PropTrigger trigger = mTriggers[i];
                // The callback is detached before Dispose, so any completion raised by Dispose
                // cannot change the list during this loop.
                trigger.RemoveCompletedCallback(OnTriggerCompleted);
                mTriggers[i].Dispose();
            }
            mTriggers.Clear();
            mMagnetTrigger = null;
            mShieldTrigger = null;
        }

        // 离开该场景，此时一般是，调用ISceneManager.changeScene后，会离开上一场景
        public override void OnLeaveScene()
        {
            DisposeTriggers();
            base.OnLeaveScene();
        }

        public override void Dispose()
        {
            // Removes the constructor's listeners before base.Dispose sets eventDispatcher to
            // null; in the other order these calls would have no dispatcher.
            eventDispatcher.RemoveEventListener(BattleEvent.OnAddRoadProp, OnAddRoadProp);
            eventDispatcher.RemoveEventListener(BattleEvent.OnRemoveRoadProp, OnRemoveRoadProp);
            eventDispatcher.RemoveEventListener(BattleEvent.OnRevive, OnRevive);
            base.Dispose();
        }
        #endregion
        #endregion
    }
}
