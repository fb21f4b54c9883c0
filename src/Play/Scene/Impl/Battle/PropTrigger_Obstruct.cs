/*
 * Handles the ball hitting an obstruction. Without a shield it dispatches OnHitObstruct; with one,
 * it spends a charge and locks the scene under LOCK_KEY for a short timeout. An explosion effect
 * always plays at the obstruction, with sound only when shielded, and the trigger completes when
 * that effect finishes. The road prop is released right after the effect is placed. Dispose clears
 * any pending timeout and releases the lock.
 */
using Common.Event;
using Common.Manager;
using UnityEngine;
using Play.Effect;
using Play.Road;
using Audio;

namespace Play.Scene.Impl.Battle
{
    public class PropTrigger_Obstruct : PropTrigger
    {
        public const string LOCK_KEY = "shield";

        private RoadProp mProp;

        private bool mIsFreeze;

        /// <summary>
        /// Handle from SetTimeOut for the pending unfreeze; -1 means none is pending.
        /// </summary>
        private int mTimeKey = -1;

        public PropTrigger_Obstruct(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {
        }

        public override void OnTrigger(RoadProp prop)
        {
            base.OnTrigger(prop);
            mProp = prop;

            bool hasShield = model.HasShield();
            // Without a shield the hit is broadcast as OnHitObstruct; with one, a shield charge is
            // spent and the scene is locked for 0.02 seconds instead.
            if (!hasShield)
            {
                eventDispatcher.Dispatch(BattleEvent.OnHitObstruct, null);
            }
            else
            {
                model.ShieldTimes -= 1;
                Freeze();
                mTimeKey = CoroutineManager.Instance.SetTimeOut(0.02f, OnTimeOut);
            }

            // The effect is placed from mProp's transform, so this must run before DisposeRoadProp
            // releases the prop and clears mProp.
            EffectItem effect = EffectItemUtil.ShowEffect("battle/effect_obstructexplosion", mProp.ResTransform.position, mProp.ResTransform.rotation, 2, OnEffectCompleted);
            if (hasShield)
            {
                AudioSound.PlayObstructExplosion(effect.ResGameObject);
            }

            DisposeRoadProp();
        }

        private void OnEffectCompleted()
        {
            // The effect can finish after this trigger was disposed; completing is skipped then.
            if (isDispose)
                return;
            OnCompleted();
        }

        private void OnTimeOut()
        {
            mTimeKey = -1;
            UnFreeze();
        }

        private void DisposeRoadProp()
        {
            if (mProp != null)
            {
                ReleaseProp(mProp);
                mProp = null;
            }
        }

        private void Freeze()
        {
            // The flag keeps Lock and UnLock paired, so the LOCK_KEY lock is taken at most once
            // and released only if it was taken.
            if (mIsFreeze)
                return;

            mIsFreeze = true;
            scene.Lock(LOCK_KEY);
        }

        private void UnFreeze()
        {
            if (!mIsFreeze)
                return;

            mIsFreeze = false;
            scene.UnLock(LOCK_KEY);
        }

        public override void Dispose()
        {
            if (mTimeKey > 0)
            {
                CoroutineManager.Instance.ClearTimeOut(mTimeKey);
                mTimeKey = -1;
            }
            // Releases the lock even when the timeout was cleared before firing, so the scene is
            // not left locked.
            UnFreeze();
            DisposeRoadProp();
            base.Dispose();
        }
    }
}
