// ============================================================
// Describe: 冰雪球场景的道路控制器
// CreateTime: 2017/11/10 11:37:09
// ============================================================

using Common.Event;
using Play.Road;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    /// <summary>
    /// Builds the RoadManager and fills each new road item with props, one row per RoadTransform.
    /// Coins follow a repeated lane pattern, and an obstacle row comes every 4 to 6 rows. A
    /// function prop is queued every 150 to 199 rows and a diamond every 1000 rows. Props are
    /// released when their item is removed.
    /// </summary>
    public class BattleRoadController : BattleController
    {
        /// <summary>
        /// The first pre-start reuses the road built in OnJoinScene; later ones, such as a restart,
        /// rebuild it.
        /// </summary>
        private bool mFirstStart = true;
        /// <summary>
        /// Index of the last transform already used from the previous item. It starts at -1 so the
        /// first item begins at index 0.
        /// </summary>
        private int mItemOffset;
        /// <summary>
        /// Row counter across all items since ConstructRoad. Starting at -1 makes the first row 0.
        /// </summary>
        private int mPropIndex;
        private int mNextObstructIndex;
        private int mNextFunctionIndex;
        private int mNextDiamondIndex;
        /// <summary>
        /// Lane pattern reused for every coin row until the next obstacle, when a new one is drawn.
        /// </summary>
        private float[] mCoinHorizontals;

        /// <summary>
        /// Starting at -500 allows a shield from row 0, because 0 - (-500) = 500, which is not
        /// below 500.
        /// </summary>
        private int mPreShieldIndex;

        /// <summary>
        /// Shared buffer for the props of one item; it is cleared before and after each item.
        /// </summary>
        private System.Collections.Generic.List<RoadProp> mTmpRoadProps = new System.Collections.Generic.List<RoadProp>(5);
        /// <summary>
        /// Props waiting for a row with a free lane, taken oldest first.
        /// </summary>
        private System.Collections.Generic.List<int> mRequestProp = new System.Collections.Generic.List<int>(5);

        public BattleRoadController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {

        }

        #region 方法

        #region 进入场景
        public override void OnJoinScene()
        {
            base.OnJoinScene();
            ConstructRoad();
        }

        protected override void OnPreStart()
        {
            if (!mFirstStart)
            {
                ConstructRoad();
            }
            mFirstStart = false;
        }
        #endregion

        #region 构建道路
        private void ConstructRoad()
        {
            // 清除滑道数据
            DisposeRoad();
            // The old road is disposed and every prop still held by the scene is released before
            // the counters reset.
            ClearRoadProp();

            // 创建道具
            mItemOffset = -1;
            mPropIndex = -1;
            mRequestProp.Clear();
            // Row of the first function prop, from 150 to 199 because the integer maximum is
            // exclusive.
            mNextFunctionIndex = Random.Range(150, 200);
            mNextDiamondIndex = 1000;
            mPreShieldIndex = -500;

            // 创建第一个障碍物的下标
            mNextObstructIndex = Random.Range(4, 7);
            mCoinHorizontals = RoadPropBuilder.GetRandomCoin();

            // 初始化道路
            RoadManager roadManager = new RoadManager();
            roadManager.roadMaterial = GameConst.ROAD_MATERIAL;
            // Listeners are attached before Start, so any item events raised from inside Start
            // reach this controller.
            roadManager.AddEventListener(RoadEvent.OnAddRoadItem, OnAddRoadItem);
            roadManager.AddEventListener(RoadEvent.OnRemoveRoadItem, OnRemoveRoadItem);
            roadManager.Start();

            // 设定场景
            scene.roadManager = roadManager;
        }

        private void OnAddRoadItem(IEvent evt)
        {
            RoadItemData data = (RoadItemData)evt.Data;
            RoadItemContainer container = data.roadItem;

            mTmpRoadProps.Clear();

            int i = mItemOffset + 1;
            for (; i <= container.RoadTransforms.Count - 1; i++)
            {
                mPropIndex++;
                RoadTransform roadTransform = container.RoadTransforms[i];

                float[] horizontals;
                int propType;

                // An obstacle row replaces the coin pattern for that row only.
                if (mPropIndex == mNextObstructIndex)
                {
                    // 障碍物
                    horizontals = RoadPropBuilder.GetRandomObstruct();
                    propType = RoadProp.TYPE_OBSTRUCT;
                    // The next obstacle comes 4 to 6 rows later, and a new coin pattern is drawn
                    // for the rows in between.
                    mNextObstructIndex = mPropIndex + Random.Range(4, 7);
                    mCoinHorizontals = RoadPropBuilder.GetRandomCoin();
                }
                else
                {
                    horizontals = mCoinHorizontals;
                    propType = RoadProp.TYPE_COIN;
                }

                // A null lane array means an empty row.
                if (horizontals != null)
                    CreateProps(propType, horizontals, roadTransform, mTmpRoadProps);

                if (mPropIndex == mNextFunctionIndex)
                {
                    // Function props are queued rather than placed, so they wait for a row with
                    // room.
                    mRequestProp.Add(GetFunctionProp(mPropIndex));
                    mNextFunctionIndex += Random.Range(150, 200);
                }

                if (mPropIndex == mNextDiamondIndex)
                {
                    float value = Random.value;
                    if (value < 1f)
                        mRequestProp.Add(RoadProp.TYPE_DIAMOND);
                    mNextDiamondIndex += 1000;
                }

                if (mRequestProp.Count > 0)
                {
                    // A queued prop goes only on an empty row or a row with a single lane used,
                    // and at most one per row; rows with two or more lanes leave the queue
                    // waiting.
                    if (horizontals == null || horizontals.Length == 1)
                    {
                        int prop = mRequestProp[0];
                        mRequestProp.RemoveAt(0);

                        if (horizontals == null)
                        {
                            CreateProp(prop, 0.5f, roadTransform, mTmpRoadProps);
                        }
                        else
                        {
                            // Places the prop half a lane span away from the used lane. For
                            // example, 0.2 becomes 0.7, and 0.8 becomes 1.3 % 1 = 0.3.
                            CreateProp(prop, (horizontals[0] + 0.5f) % 1f, roadTransform, mTmpRoadProps);
                        }
                    }
                }
            }

            // After the loop, i equals Count, so this gives 0. The next item therefore starts at
            // index 1 and skips its index 0; only the very first item starts at 0.
            mItemOffset = (i - 1) - (container.RoadTransforms.Count - 1);
            // Props are stored under the container Id, so OnRemoveRoadItem can find and release
            // them.
            scene.AddRoadProp(container.Id, mTmpRoadProps);
            mTmpRoadProps.Clear();
        }

        private void CreateProps(int propType, float[] horizontals, RoadTransform roadTransform, System.Collections.Generic.List<RoadProp> list)
        {
            for (int i = 0, length = horizontals.Length; i < length; i++)
            {
                CreateProp(propType, horizontals[i], roadTransform, list);
            }
        }

        private void CreateProp(int propType, float horizontal, RoadTransform roadTransform, System.Collections.Generic.List<RoadProp> list)
        {
            // Maps lane position 0 to 1 onto -0.8 to 0.8 along the road's right axis: 0 gives
            // -0.8, 0.5 gives 0, and 1 gives 0.8.
            float handleHorizontal = horizontal * 0.8f * 2 - 0.8f;
            RoadProp prop = RoadProp.Create(propType);
            Transform transform = prop.ResTransform;
            transform.position = roadTransform.position + roadTransform.rotation * (Vector3.right * handleHorizontal);
            transform.rotation = roadTransform.rotation;

            list.Add(prop);
        }

        /// <summary>
        /// Redraws until the result is allowed. A shield is rejected while the model still has
        /// shield times or when fewer than 500 rows have passed since the last shield. An accepted
        /// shield records its row.
        /// </summary>
        private int GetFunctionProp(int index)
        {
            while (true)
            {
                int functionProp = GetRandomFunctionProp();

                if (functionProp == RoadProp.TYPE_SHIELD)
                {
                    if (model.ShieldTimes > 0 || index - mPreShieldIndex < 500)
                        continue;

                    mPreShieldIndex = index;
                }

                return functionProp;
            }
        }

        /// <summary>
        /// FUNCTION_PROP_RATES is read as ascending cumulative thresholds, and the first threshold
        /// at or above the draw wins. For example, with thresholds 0.3, 0.6 and 1, a draw of 0.45
        /// picks index 1. If nothing matches, the last prop is used.
        /// </summary>
        private int GetRandomFunctionProp()
        {
            float random = UnityEngine.Random.value;

            for (int i = 0; i < GameConst.FUNCTION_PROP_RATES.Length; i++)
            {
                if (random <= GameConst.FUNCTION_PROP_RATES[i])
                    return GameConst.FUNCTION_PROPS[i];
            }

            return GameConst.FUNCTION_PROPS[GameConst.FUNCTION_PROPS.Length - 1];
        }

        private void OnRemoveRoadItem(IEvent evt)
        {
            RoadItemData data = (RoadItemData)evt.Data;
            RoadItemContainer container = data.roadItem;

            var list = scene.GetRoadProps(container.Id);

            if (list != null)
            {
                // The entry is dropped from the scene before its props are released.
                scene.RemoveRoadProps(container.Id);
                for (int i = 0; i < list.Count; i++)
                {
                    RoadProp prop = list[i];
                    RoadProp.Release(prop);
                }
            }
        }

        private void ClearRoadProp()
        {
            var allPropData = scene.GetAllRoadProp();

            foreach (var kvp in allPropData)
            {
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    RoadProp prop = kvp.Value[i];
                    RoadProp.Release(prop);
                }
            }

            // The map is emptied only after every list in it has been released.
            scene.ClearAllRoadProp();
        }
        #endregion

        #region 帧更新
        public override void Update(float time)
        {
            if (!isStart || scene.IsLock)
                return;

            // 道路跟随
            scene.roadManager.Move(scene.MoveDistance);
        }
        #endregion

        #region 离开场景
        // 离开该场景，此时一般是，调用ISceneManager.changeScene后，会离开上一场景
        public override void OnLeaveScene()
        {
            // Props are released before the road that carries them is disposed.
            ClearRoadProp();
            DisposeRoad();
            base.OnLeaveScene();
        }
        #endregion

        private void DisposeRoad()
        {
            // ConstructRoad calls this before any road exists, so the null check covers the first
            // build.
            if (scene.roadManager != null)
            {
                RoadManager roadManager = scene.roadManager;
                roadManager.RemoveEventListener(RoadEvent.OnAddRoadItem, OnAddRoadItem);
                roadManager.RemoveEventListener(RoadEvent.OnRemoveRoadItem, OnRemoveRoadItem);
                roadManager.Dispose();
                scene.roadManager = null;
            }
        }
        #endregion
    }
}
