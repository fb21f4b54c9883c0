/*
 * Runs the 2x prop. After pickup, a tracking point travels the road at three times the scene's
 * movement per update, and each coin within 2 units of it is tagged with a coin multiplier of 2
 * and grown. The travel length comes from the prop's level config for the player's stored level.
 * The effect reports completion once the summed movement reaches that length. PropTrigger_Coin
 * reads the tag when the coin is collected and adds that many coins.
 */
using System;
using Common.Event;
using Play.Config;
using Play.Road;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    public class PropTrigger_2xMultiple : PropTrigger
    {
        private const float MOVE_MULTIPLE = 3f;
        private const float RADIUS = 2f;
        private const int COIN_MULTIPLE = 2;
        private const float COIN_SCALE = 1.4f;

        private int mLocationId;

        private float mTotalDistance;
        private float mDistance;

        public PropTrigger_2xMultiple(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher) : base(scene, model, eventDispatcher)
        {
        }

        public override void OnTrigger(RoadProp prop)
        {
            base.OnTrigger(prop);
            // The picked-up prop is released at once; only the created road location carries the
            // effect onward.
            ReleaseProp(prop);

            var cfg = (MultiplePropLevelInfo)RoadPropConfig.GetLevelInfo(RoadProp.TYPE_2xMultiple, LocalStore.GetLevel(RoadProp.TYPE_2xMultiple));
            mLocationId = scene.roadManager.CreateLocation();
            mTotalDistance = cfg.Distance;
            mDistance = 0f;
        }

        public override void Update(float time)
        {
            base.Update(time);

            // 移动
            float moveDistance = scene.MoveDistance * MOVE_MULTIPLE;
            scene.roadManager.MoveLocation(mLocationId, moveDistance);

            // 逻辑
            var location = scene.roadManager.GetLocation(mLocationId);
            // Checks the road item the point is on plus the items before and after it, guarded at
            // both ends of the list, so coins near item seams are not missed.
            if (location.itemIndex > 0)
            {
                CheckRoadProps(location.itemIndex - 1, location.position);
            }

            CheckRoadProps(location.itemIndex, location.position);

            if (location.itemIndex < scene.roadManager.Items.Count - 1)
            {
                CheckRoadProps(location.itemIndex + 1, location.position);
            }

            // 结束
            mDistance += moveDistance;
            if (mDistance >= mTotalDistance)
            {
                OnCompleted();
            }
        }

        private void CheckRoadProps(int itemIndex, Vector3 pos)
        {
            var item = scene.roadManager.Items[itemIndex];
            var props = scene.GetRoadProps(item.Id);
            if (props != null)
            {
                for (int i = props.Count - 1; i >= 0; i--)
                {
                    var prop = props[i];
                    if (prop.Type == RoadProp.TYPE_COIN)
                    {
                        // Coins that are already tagged are skipped, so a coin is never tagged
                        // twice or rescaled again.
                        if (prop.ContainExtra(RoadPropExtra.COIN))
                        {
                            continue;
                        }

                        Vector3 p = prop.ResTransform.position;
                        float distance = Vector3.Distance(pos, p);
                        if (distance < RADIUS)
                        {
                            prop.AddExtra(RoadPropExtra.COIN, COIN_MULTIPLE);
                            prop.SetScale(COIN_SCALE, 0.3f);
                        }
                    }
                }
            }
        }
    }
}
