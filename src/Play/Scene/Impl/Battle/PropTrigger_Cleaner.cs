/*
 * Runs the cleaner prop. A moving effect rides a road location that advances at three times the
 * scene's movement per update. Each obstacle inside the effect's swept bounding box is blown up
 * and replaced with a coin. Each update, the box is merged with the previous update's box and then
 * stored for the next update, so fast movement cannot skip an obstacle between two frames. The run
 * length comes from the cleaner level config for the stored level, and Dispose releases the
 * effect.
 */
using System;
using Common.Event;
using Play.Config;
using Play.Effect;
using Play.Road;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    public partial class PropTrigger_Cleaner : PropTrigger
    {
        private const float MOVE_MULTIPLE = 3f;

        private EffectItem mEffect;

        private int mLocationId;

        private float mTotalDistance;
        private float mDistance;

        /// <summary>
        /// Effect bounds from the previous update, seeded in OnTrigger so the first update already
        /// has a box to merge with.
        /// </summary>
        private Vector3 mMin;
        private Vector3 mMax;
        private static Vector3[] TMP_VECTORS = new Vector3[8];

        public PropTrigger_Cleaner(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher) : base(scene, model, eventDispatcher)
        {
        }

        public override void OnTrigger(RoadProp prop)
        {
            base.OnTrigger(prop);

            ReleaseProp(prop);

            var cfg = (CleanerPropLevelInfo)RoadPropConfig.GetLevelInfo(RoadProp.TYPE_CLEANER, LocalStore.GetLevel(RoadProp.TYPE_CLEANER));
            mLocationId = scene.roadManager.CreateLocation();
            mTotalDistance = cfg.Distance;
            mDistance = 0f;

            var location = scene.roadManager.GetLocation(mLocationId);
            mEffect = EffectItem.Create("battle/effect_ball_cleaner");
            mEffect.ResTransform.position = location.position;
            mEffect.ResTransform.rotation = location.rotation;

            GetEffectBound(out mMin, out mMax);
        }

        public override void Update(float time)
        {
            base.Update(time);

            // 移动
            float moveDistance = scene.MoveDistance * MOVE_MULTIPLE;
            scene.roadManager.MoveLocation(mLocationId, moveDistance);

            // 特效
            var location = scene.roadManager.GetLocation(mLocationId);
            // The effect is moved to the new location before its bounds are read, so curMin and
            // curMax describe this update's position.
            mEffect.ResTransform.position = location.position;
            mEffect.ResTransform.rotation = location.rotation;

            Vector3 curMin;
            Vector3 curMax;
            GetEffectBound(out curMin, out curMax);

            // Merges the previous box with the current one component by component: a previous x
            // span of 2 to 5 and a current span of 4 to 7 give a tested x range of 2 to 7,
            // covering the gap the effect crossed.
            Vector3 min = mMin;
            Vector3 max = mMax;

            if (min.x > curMin.x)
            {
                min.x = curMin.x;
            }

            if (min.y > curMin.y)
            {
                min.y = curMin.y;
            }

            if (min.z > curMin.z)
            {
                min.z = curMin.z;
            }

            if (max.x < curMax.x)
            {
                max.x = curMax.x;
            }
            if (max.y < curMax.y)
            {
                max.y = curMax.y;
            }
            if (max.z < curMax.z)
            {
                max.z = curMax.z;
            }

            // Stores the unmerged current box, so each test covers only the two latest positions
            // instead of growing over the whole run.
            mMin = curMin;
            mMax = curMax;

            // 逻辑
            if (location.itemIndex > 0)
            {
                CheckRoadProps(location.itemIndex - 1, min, max);
            }

            CheckRoadProps(location.itemIndex, min, max);

            if (location.itemIndex < scene.roadManager.Items.Count - 1)
            {
                CheckRoadProps(location.itemIndex + 1, min, max);
            }

            // 结束
            mDistance += moveDistance;
            if (mDistance >= mTotalDistance)
            {
                OnCompleted();
            }
        }

        private void CheckRoadProps(int itemIndex, Vector3 min, Vector3 max)
        {
            var item = scene.roadManager.Items[itemIndex];
            var props = scene.GetRoadProps(item.Id);
            if (props != null)
            {
                // Walks backwards, so if removing a prop shortens this list, the indices still to
                // be visited stay valid.
                for (int i = props.Count - 1; i >= 0; i--)
                {
                    var prop = props[i];
                    if (prop.Type == RoadProp.TYPE_OBSTRUCT)
                    {
                        Vector3 p = prop.ResTransform.position;
                        // The comparisons are strict, so an obstacle lying exactly on a face of
                        // the box is left alone.
                        if (p.x > min.x && p.x < max.x
                         && p.y > min.y && p.y < max.y
                         && p.z > min.z && p.z < max.z)
                        {
                            // The removed prop's transform is still read for the explosion and the
                            // coin's pose, which is why ReleaseProp comes last.
                            scene.RemoveRoadProp(prop);
                            var e = EffectItemUtil.ShowEffect("battle/effect_obstructexplosion", prop.ResTransform.position, prop.ResTransform.rotation, 2);
                            AudioSound.PlayObstructExplosion(e.ResGameObject);

                            var coinProp = RoadProp.Create(RoadProp.TYPE_COIN);
                            coinProp.ResTransform.position = prop.ResTransform.position;
                            coinProp.ResTransform.rotation = prop.ResTransform.rotation;
                            // The replacement coin is added to the same road item the obstacle
                            // belonged to.
                            scene.AddRoadProp(item.Id, coinProp);

                            ReleaseProp(prop);
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            // The null check lets Dispose run even if OnTrigger never created the effect.
            if (mEffect != null)
            {
                EffectItem.Release(mEffect);
                mEffect = null;
            }

            base.Dispose();
        }
    }
}
