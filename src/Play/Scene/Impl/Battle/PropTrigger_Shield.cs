/*
 * Runs the shield power-up. Each pickup adds the level's shield charges to the model, and a shield
 * visual created on the first pickup follows the ball on each Update. The trigger listens for
 * shield updates on the model and completes once no shield remains.
 */
using Common.Event;
using UnityEngine;
using Play.Effect;
using Play.Config;
using Play.Road;

namespace Play.Scene.Impl.Battle
{
    public class PropTrigger_Shield : PropTrigger
    {
        private EffectItem mShieldEffect;

        public PropTrigger_Shield(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {
            model.AddEventListener(BattleModelEvent.OnShieldUpdate, OnShieldUpdate);
        }

        private void OnShieldUpdate(IEvent evt)
        {
            // The trigger stays active while shield charges remain and completes as soon as the
            // model reports none.
            if (!model.HasShield())
                OnCompleted();
        }

        public override void OnTrigger(RoadProp prop)
        {
            base.OnTrigger(prop);
            ReleaseProp(prop);
            ShieldPropLevelInfo info = (ShieldPropLevelInfo)RoadPropConfig.GetLevelInfo(RoadProp.TYPE_SHIELD, LocalStore.GetLevel(RoadProp.TYPE_SHIELD));
            // Charges add up: with 1 charge left and a level giving 2, another pickup leaves 3.
            model.ShieldTimes += info.Times;

            // Only the first pickup creates the visual; later pickups only add charges.
            if (mShieldEffect == null)
            {
                mShieldEffect = EffectItem.Create("battle/effect_ball_shield");
                UpdateEffect();
            }
        }

        public override void Update(float time)
        {
            base.Update(time);
            // Keeps the shield visual on the ball's position and rotation every frame.
            UpdateEffect();
        }

        private void UpdateEffect()
        {
            Transform ball = scene.ball.ResTransform;
            mShieldEffect.ResTransform.position = ball.position;
            mShieldEffect.ResTransform.rotation = ball.rotation;
        }

        public override void Dispose()
        {
            if (mShieldEffect != null)
            {
                EffectItem.Release(mShieldEffect);
                mShieldEffect = null;
            }
            model.RemoveEventListener(BattleModelEvent.OnShieldUpdate, OnShieldUpdate);
            base.Dispose();
        }
    }
}
