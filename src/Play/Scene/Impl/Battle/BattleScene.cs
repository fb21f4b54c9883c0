/*
 * The battle scene owns one BattleModel and one EventDispatcher and hands both to each of the
 * seven controllers it registers. Listeners added on join and removed on leave reset the model on
 * pre-start, and start, finish or revive set IsStart. While started and unlocked, each update adds
 * Speed times a fixed frame time to the model's Distance, then runs the base update. The scene
 * also keeps per-road prop lists with swap-remove indexing, dispatching add and remove events. A
 * reference-counted lock map pauses movement.
 */
namespace Play.Scene.Impl.Battle
{
    using System.Collections.Generic;
    using Common.Event;
    using Common.Manager;
    using Play.Road;
    using UI;
    using UnityEngine;

    // 战斗场景
    public class BattleScene : SceneBase
    {
        public BattleBall ball;

        public RoadManager roadManager;

        /// <summary>
        /// Maps a road id to its props. Each prop's indexId is its position in its road's list.
        /// </summary>
        private Dictionary<int, List<RoadProp>> mRoadPropMapping;

        /// <summary>
        /// Seconds per frame, taken from Application.targetFrameRate once at construction. Movement
        /// uses this fixed step, not the real frame time.
        /// </summary>
        private float mFrameTime;

        /// <summary>
        /// Lock count per key. Any entry present makes IsLock true.
        /// </summary>
        private Dictionary<string, int> mLockMapping = new Dictionary<string, int>();

        private EventDispatcher mEventDispatcher;
        private BattleModel mModel;

        public BattleScene(IContext context, GameObject resGameObject) : base(context, resGameObject)
        {
            mEventDispatcher = new EventDispatcher();
            mModel = new BattleModel();

            mRoadPropMapping = new Dictionary<int, List<RoadProp>>(20);
            mFrameTime = 1f / Application.targetFrameRate;

            AddSceneController(new BattleRoadController(this, mModel, mEventDispatcher));
            AddSceneController(new BattleBallController(this, mModel, mEventDispatcher));
            AddSceneController(new BattleRoadPropController(this, mModel, mEventDispatcher));
            AddSceneController(new BattleCameraController(this, mModel, mEventDispatcher));
            AddSceneController(new BattleUIController(this, mModel, mEventDispatcher));
            AddSceneController(new BattleEndController(this, mModel, mEventDispatcher));
            AddSceneController(new BattleEnvironmentController(this, mModel, mEventDispatcher));
        }

        /// <summary>
        /// Distance moved in the last frame that was started and unlocked. It keeps that value
        /// while stopped or locked.
        /// </summary>
        public float MoveDistance
        {
            get;
            private set;
        }

        public bool IsStart
        {
            get;
            private set;
        }

        public bool IsLock
        {
            get
            {
                return mLockMapping.Count > 0;
            }
        }

        /// <summary>
        /// Each listener added here is removed in OnLeaveScene, so a left scene stops reacting to
        /// events.
        /// </summary>
        public override void OnJoinScene()
        {
            mEventDispatcher.AddEventListener(BattleEvent.OnPreStart, OnPreStart);
            mEventDispatcher.AddEventListener(BattleEvent.OnStart, OnStart);
            mEventDispatcher.AddEventListener(BattleEvent.OnFinish, OnFinish);
            mEventDispatcher.AddEventListener(BattleEvent.OnRevive, OnRevive);

            base.OnJoinScene();
        }

        private void OnPreStart(IEvent evt)
        {
            // Clearing the locks here stops keys left over from an earlier run from pausing the
            // next one.
            mModel.Reset();
            mLockMapping.Clear();
        }

        private void OnStart(IEvent evt)
        {
            IsStart = true;

            TalkingDataFacade.ReportStartGame();
        }

        private void OnFinish(IEvent evt)
        {
            IsStart = false;
        }

        private void OnRevive(IEvent evt)
        {
            // Revive resumes movement without the model reset that pre-start does.
            IsStart = true;
        }

        protected override void OnUpdate()
        {
            if (IsStart && !IsLock)
            {
                // At 60 fps mFrameTime is about 0.0167, so a Speed of 12 moves about 0.2 per
                // frame.
                MoveDistance = mFrameTime * mModel.Speed;
                mModel.Distance += MoveDistance;
            }

            base.OnUpdate();
        }

        /// <summary>
        /// Appends each prop to the road's list, creating the list sized to the batch if needed.
        /// Its indexId and name come from the list position before the add. For example, adding two
        /// props to road 7, which already holds three, gives indices 3 and 4 and the names prop_7_3
        /// and prop_7_4. One OnAddRoadProp event fires per prop.
        /// </summary>
        public void AddRoadProp(int roadId, List<RoadProp> props)
        {
            List<RoadProp> list;
            if (!mRoadPropMapping.TryGetValue(roadId, out list))
            {
                list = new List<RoadProp>(props.Count);
                mRoadPropMapping.Add(roadId, list);
            }
            

            for (int i = 0; i < props.Count; i++)
            {
                RoadProp prop = props[i];
                prop.roadId = roadId;
                prop.indexId = list.Count;

                prop.ResGameObject.name = string.Format("prop_{0}_{1}", roadId, list.Count);

                list.Add(prop);

                mEventDispatcher.Dispatch(BattleEvent.OnAddRoadProp, new RoadPropData(prop));
            }
        }

        /// <summary>
        /// Single-prop form of the batch version. A new list starts with capacity 10.
        /// </summary>
        public void AddRoadProp(int roadId, RoadProp prop)
        {
            List<RoadProp> list;
            if (!mRoadPropMapping.TryGetValue(roadId, out list))
            {
                list = new List<RoadProp>(10);
                mRoadPropMapping.Add(roadId, list);
            }

            prop.roadId = roadId;
            prop.indexId = list.Count;
            prop.ResGameObject.name = string.Format("prop_{0}_{1}", roadId, list.Count);
            list.Add(prop);

            mEventDispatcher.Dispatch(BattleEvent.OnAddRoadProp, new RoadPropData(prop));
        }

        /// <summary>
        /// Swap-remove in constant time: the last prop moves into the removed slot and takes its
        /// indexId. Removing index 1 from [a,b,c] leaves [a,c], with c now at index 1. A road left
        /// empty loses its entry. If the prop's road has no list, the method returns without an
        /// event.
        /// </summary>
        public void RemoveRoadProp(RoadProp prop)
        {
            int roadId = prop.roadId;
            List<RoadProp> list;
            if (!mRoadPropMapping.TryGetValue(roadId, out list))
                return;

            if (prop.indexId != list.Count - 1)
            {
                RoadProp last = list[list.Count - 1];
                last.indexId = prop.indexId;
                list[prop.indexId] = last;
            }
            
            list.RemoveAt(list.Count - 1);
            if (list.Count <= 0)
            {
                mRoadPropMapping.Remove(roadId);
            }

            mEventDispatcher.Dispatch(BattleEvent.OnRemoveRoadProp, new RoadPropData(prop));
        }

        /// <summary>
        /// Fires a remove event for every prop on the road, then drops the whole list in one step.
        /// </summary>
        public void RemoveRoadProps(int roadId)
        {
            List<RoadProp> props = GetRoadProps(roadId);
            if (props != null)
            {
                for (int i = 0; i < props.Count; i++)
                {
                    mEventDispatcher.Dispatch(BattleEvent.OnRemoveRoadProp, new RoadPropData(props[i]));
                }
            }

            mRoadPropMapping.Remove(roadId);
        }

        /// <summary>
        /// Returns null for a road with no props, so callers must check the result.
        /// </summary>
        public List<RoadProp> GetRoadProps(int roadId)
        {
            List<RoadProp> list;
            if (mRoadPropMapping.TryGetValue(roadId, out list))
                return list;
            return null;
        }

        /// <summary>
        /// Returns the live dictionary, so callers' changes alter the scene's own mapping.
        /// </summary>
        public Dictionary<int, List<RoadProp>> GetAllRoadProp()
        {
            return mRoadPropMapping;
        }

        /// <summary>
        /// Unlike RemoveRoadProps, this clears everything without dispatching remove events.
        /// </summary>
        public void ClearAllRoadProp()
        {
            mRoadPropMapping.Clear();
        }

        /// <summary>
        /// Reference-counted: locking the same key twice needs two UnLock calls with that key to
        /// release it.
        /// </summary>
        public void Lock(string key)
        {
            int value;
            if (mLockMapping.TryGetValue(key, out value))
            {
                mLockMapping[key] = value + 1;
            }
            else
            {
                mLockMapping.Add(key, 1);
            }
        }

        /// <summary>
        /// Unlocking a key that isn't held does nothing, so no count drops below one while stored.
        /// </summary>
        public void UnLock(string key)
        {
            int value;
            if (mLockMapping.TryGetValue(key, out value))
            {
                value--;
                if (value <= 0)
                {
                    mLockMapping.Remove(key);
                }
                else
                {
                    mLockMapping[key] = value;
                }
            }
        }

        public override void OnLeaveScene()
        {
            mEventDispatcher.RemoveEventListener(BattleEvent.OnPreStart, OnPreStart);
            mEventDispatcher.RemoveEventListener(BattleEvent.OnStart, OnStart);
            mEventDispatcher.RemoveEventListener(BattleEvent.OnFinish, OnFinish);
            mEventDispatcher.RemoveEventListener(BattleEvent.OnRevive, OnRevive);

            base.OnLeaveScene();
        }
    }
}
