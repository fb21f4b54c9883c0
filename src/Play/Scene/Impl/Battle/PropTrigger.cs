/*
 * Base class for the effect of a prop on the battle, holding the scene, model and event dispatcher
 * that subclasses use. The base OnTrigger and Update do nothing, so subclasses supply the
 * behaviour and call OnCompleted to notify the callbacks registered through AddCompletedCallback.
 */
using System;
using Common.Event;
using Play.Road;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    public class PropTrigger
    {
        protected BattleScene scene;
        protected BattleModel model;
        protected EventDispatcher eventDispatcher;

        /// <summary>
        /// Set only by Dispose, so subclasses can check it and skip work after disposal.
        /// </summary>
        protected bool isDispose;

        public PropTrigger(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
        {
            this.scene = scene;
            this.model = model;
            this.eventDispatcher = eventDispatcher;
        }

        private event Action<PropTrigger> mEvent;

        public virtual void OnTrigger(RoadProp prop)
        {
        }

        public virtual void Update(float time)
        {
        }

        protected void ReleaseProp(RoadProp prop)
        {
            RoadProp.Release(prop);
        }

        /// <summary>
        /// Invokes each registered callback with this trigger and does nothing when none are
        /// registered.
        /// </summary>
        protected void OnCompleted()
        {
            if (mEvent != null)
            {
                mEvent(this);
            }
        }

        public void AddCompletedCallback(Action<PropTrigger> callback)
        {
            mEvent += callback;
        }

        public void RemoveCompletedCallback(Action<PropTrigger> callback)
        {
            mEvent -= callback;
        }

        /// <summary>
        /// Only marks the trigger as disposed; callbacks are not removed here.
        /// </summary>
        public virtual void Dispose()
        {
            isDispose = true;
        }
    }
}
