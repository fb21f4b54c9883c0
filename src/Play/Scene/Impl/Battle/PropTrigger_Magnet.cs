/*
 * Runs the magnet power-up. Picking one up sets the magnet timer from the stored magnet level and
 * attaches a visual to the ball. Each Update then scans the road item under the ball and its
 * neighbours for coins within RADIUS. Each coin found is taken off the road and wrapped in a
 * CoinPropItem that flies to the ball; when it completes, its coin value is added to the model and
 * a hit effect and sound play. Obstruct hits hide the visual and revives show it again. The
 * trigger completes only after the timer has run out and every coin in flight has arrived.
 */
using Common.Event;
using System.Collections.Generic;
using UnityEngine;
using Play.Config;
using Play.Effect;
using Play.Road;
using Audio;

namespace Play.Scene.Impl.Battle
{
    public class PropTrigger_Magnet : PropTrigger
    {
        /// <summary>
        /// Pull radius in world units, compared with the straight-line distance from coin to ball;
        /// a coin exactly 2 units away is pulled, one 2.01 away is not.
        /// </summary>
        private const float RADIUS = 2f;

        /// <summary>
        /// Ball-following magnet visual, created on the first trigger and reused by later triggers
        /// until Dispose releases it.
        /// </summary>
        private EffectItem mEffect;

        /// <summary>
        /// Coins currently flying toward the ball; each leaves the list when its completion
        /// callback fires.
        /// </summary>
        private List<CoinPropItem> mItems = new List<CoinPropItem>(10);

        public PropTrigger_Magnet(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {
            // A hit hides the magnet visual and a revive shows it again, without touching the
            // remaining magnet time.
            eventDispatcher.AddEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
            eventDispatcher.AddEventListener(BattleEvent.OnRevive, OnRevive);
        }

        private void OnHitObstruct(IEvent evt)
        {
            if (mEffect != null)
            {
                mEffect.ResGameObject.SetActive(false);
            }
        }

        private void OnRevive(IEvent evt)
        {
            if (mEffect != null)
            {
                mEffect.ResGameObject.SetActive(true);
                // Moves the visual back onto the ball as soon as it is shown again.
                UpdateEffect();
            }
        }

        public override void OnTrigger(RoadProp prop)
        {
            base.OnTrigger(prop);
            MagnetPropLevelInfo info = (MagnetPropLevelInfo)RoadPropConfig.GetLevelInfo(RoadProp.TYPE_MAGNET, LocalStore.GetLevel(RoadProp.TYPE_MAGNET));
            ReleaseProp(prop);
            // Both times are set, not added, so picking up a second magnet restarts the full
            // duration rather than extending it.
            model.TotalMagnetTime = info.Time;
            model.MagnetTime = info.Time;

            if (mEffect == null)
            {
                mEffect = EffectItem.Create("battle/effect_ball_magnet");
                UpdateEffect();
            }
        }

        private void AddItem(CoinPropItem item)
        {
            item.AddCompletedCallback(OnItemCompleted);
            mItems.Add(item);
            item.Start(scene.ball);
        }

        private void OnItemCompleted(CoinPropItem item)
        {
            // A coin with no COIN extra is worth 1; otherwise the extra is unboxed as an int, so
            // an extra of 5 adds 5 to model.Coin.
            object extra = item.Prop.GetExtra(RoadPropExtra.COIN);
            int coin = extra == null ? 1 : (int)extra;
            model.Coin += coin;
            item.RemoveCompletedCallback(OnItemCompleted);
            mItems.Remove(item);
            item.Dispose();

            EffectItem effectItem = EffectItemUtil.ShowEffect("battle/effect_hitcoin", scene.ball.ResTransform, 0.1f);
            AudioSound.PlayHitCoin(effectItem.ResGameObject);
        }

        public override void Update(float time)
        {
            base.Update(time);

            // Walking backward keeps the loop correct if an item completes during its Update and
            // OnItemCompleted removes it from mItems.
            for (int i = mItems.Count - 1; i >= 0; --i)
            {
                mItems[i].Update(time);
            }

            UpdateEffect();

            // Once the magnet has run out, the trigger still waits for coins already in flight
            // before it completes.
            if (!model.HasMagnet())
            {
                if (mItems.Count <= 0)
                    OnCompleted();
            }
            else
            {
                // Only the road item under the ball and the existing neighbour on each side are
                // scanned; at index 0, only items 0 and 1 are checked.
                RoadLocation location = scene.roadManager.Location;
                if (location.itemIndex > 0)
                    CheckRoadProps(location.itemIndex - 1);
                CheckRoadProps(location.itemIndex);
                if (location.itemIndex < scene.roadManager.Items.Count - 1)
                    CheckRoadProps(location.itemIndex + 1);

                // With MagnetTime 5 and a frame time of 0.016, 4.984 remains after this frame's
                // coins are collected.
                model.MagnetTime -= time;
            }
        }

        private void CheckRoadProps(int itemIndex)
        {
            Vector3 position = scene.ball.ResTransform.position;
            RoadItemContainer item = scene.roadManager.Items[itemIndex];
            List<RoadProp> props = scene.GetRoadProps(item.Id);
            if (props != null)
            {
                // Iterating from the end keeps the loop valid if RemoveRoadProp shrinks this list
                // while it runs.
                for (int j = props.Count - 1; j >= 0; --j)
                {
                    RoadProp prop = props[j];
                    if (prop.Type == RoadProp.TYPE_COIN)
                    {
                        if (Vector3.Distance(prop.ResTransform.position, position) <= RADIUS)
                        {
                            AddItem(new CoinPropItem(prop));
                            scene.RemoveRoadProp(prop);
                        }
                    }
                }
            }
        }

        private void UpdateEffect()
        {
            Transform ball = scene.ball.ResTransform;
            mEffect.ResTransform.position = ball.position;
            mEffect.ResTransform.rotation = ball.rotation;
        }

        /// <summary>
        /// Coins still in flight are disposed without being credited to model.Coin.
        /// </summary>
        public override void Dispose()
        {
            if (mEffect != null)
            {
                EffectItem.Release(mEffect);
                mEffect = null;
            }

            if (mItems.Count > 0)
            {
                for (int i = 0; i < mItems.Count; ++i)
                {
                    CoinPropItem item = mItems[i];
                    item.RemoveCompletedCallback(OnItemCompleted);
                    item.Dispose();
                }
                mItems = null;
            }

            eventDispatcher.RemoveEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
            eventDispatcher.RemoveEventListener(BattleEvent.OnRevive, OnRevive);

            base.Dispose();
        }
    }
}
