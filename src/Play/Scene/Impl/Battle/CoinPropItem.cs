/*
 * Pulls a collected road prop onto a battle ball over a fixed time, then reports completion. Start
 * must be called before Update, because Update reads the target's transform. Each Update places
 * the prop relative to the target's current position, so the prop follows a moving ball. Listeners
 * added through AddCompletedCallback receive this item when the time runs out.
 */
using System;
using Play.Road;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    public class CoinPropItem
    {
        private const float MOVE_TIME = 0.2f;

        private RoadProp mProp;

        private BattleBall mTarget;

        private float mTime;

        private Vector3 mDirection;

        public CoinPropItem(RoadProp prop)
        {
            mProp = prop;
        }

        public RoadProp Prop
        {
            get
            {
                return mProp;
            }
        }

        public void Start(BattleBall target)
        {
            mTarget = target;
            mTime = 0f;
            // The offset from ball to prop is captured once and shrunk over time.
            mDirection = mProp.ResTransform.position - mTarget.ResTransform.position;
        }

        public void Update(float time)
        {
            mTime += time;
            
            // Once the time is reached, the event fires on this and every later Update, and the
            // prop is no longer moved.
            if (mTime >= MOVE_TIME)
            {
                if (mEvent != null)
                {
                    mEvent(this);
                }
            }   
            else
            {
                Vector3 center = mTarget.ResTransform.position;
                // Example: at mTime 0.05, percent is 1 - 0.05/0.2 = 0.75, so the prop sits three
                // quarters of its starting offset away from the ball.
                float percent = 1f - mTime / MOVE_TIME;

                var transform = mProp.ResTransform;
                transform.position = center + mDirection * percent;
            }
        }

        private event Action<CoinPropItem> mEvent;

        public void AddCompletedCallback(Action<CoinPropItem> callback)
        {
            mEvent += callback;
        }

        public void RemoveCompletedCallback(Action<CoinPropItem> callback)
        {
            mEvent -= callback;
        }

        /// <summary>
        /// Resets the scale before handing the prop to RoadProp.Release, and clears the field so a
        /// repeated Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (mProp != null)
            {
                mProp.ResTransform.localScale = Vector3.one;
                RoadProp.Release(mProp);
                mProp = null;
            }
        }
    }
}
