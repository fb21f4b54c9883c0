/*
 * Animates a picked-up coin onto the ball and credits it. Over 0.05 seconds the coin is placed at
 * the ball's current position plus its original offset, which shrinks to zero. After that, a hit
 * effect and sound play and the coin count rises. If the ball hits an obstacle first, the coin is
 * credited at once instead. Dispose resets the coin's scale and releases it.
 */
using Common.Event;
using Play.Effect;
using Play.Road;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    public class PropTrigger_Coin : PropTrigger
    {
        private const float MOVE_TIME = 0.05f;

        private RoadProp mProp;

        private float mTime;

        private Vector3 mDirection;

        public PropTrigger_Coin(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher) : base(scene, model, eventDispatcher)
        {
        }

        public override void OnTrigger(RoadProp prop)
        {
            base.OnTrigger(prop);

            mProp = prop;
            mTime = 0f;
            mDirection = mProp.ResTransform.position - scene.ball.ResTransform.position;

            // Subscribed here and removed in Dispose, so an obstacle hit during the slide ends the
            // animation early.
            eventDispatcher.AddEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
        }

        private void OnHitObstruct(IEvent evt)
        {
            AddCoin();

            OnCompleted();
        }

        public override void Update(float time)
        {
            base.Update(time);

            mTime += time;

            if (mTime >= MOVE_TIME)
            {
                var e = EffectItemUtil.ShowEffect("battle/effect_hitcoin", scene.ball.ResTransform, 0.1f);
                AudioSound.PlayHitCoin(e.ResGameObject);
                AddCoin();

                OnCompleted();
            }
            else
            {
                Vector3 center = scene.ball.ResTransform.position;
                // Fraction of the starting offset still left: halfway through (mTime 0.025) the
                // coin sits at half its original offset from wherever the ball is now.
                float percent = 1f - mTime / MOVE_TIME;

                var transform = mProp.ResTransform;
                transform.position = center + mDirection * percent;
            }
        }

        private void AddCoin()
        {
            var mul = mProp.GetExtra(RoadPropExtra.COIN);
            // A coin tagged by the 2x prop carries a multiplier of 2, and an untagged coin counts
            // 1. Assigning Coin dispatches the model's coin event.
            int multiple = mul == null ? 1 : (int)mul;
            model.Coin += multiple;
        }

        private void ReleaseRoadProp()
        {
            if (mProp != null)
            {
                // Undoes any enlargement applied while the coin was tagged before the coin is
                // released.
                mProp.ResTransform.localScale = Vector3.one;
                ReleaseProp(mProp);
                mProp = null;
            }
        }

        public override void Dispose()
        {
            ReleaseRoadProp();

            eventDispatcher.RemoveEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
            base.Dispose();
        }
    }
}
