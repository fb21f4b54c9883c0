/*
 * Controls the player's ball during a run. It creates the ball for the stored ball id and, each
 * frame, places it on the road location shifted sideways by a drag-controlled offset. Drags are
 * measured at a point 4 units in front of the camera in camera space, scaled by 1.2, and clamped
 * to ±0.8 as the lateral target. On an obstacle hit the ball is hidden, an explosion plays, and
 * the scene stays locked for one second before OnFinish is dispatched. A revive re-enables touch
 * and shows the ball again.
 */
namespace Play.Scene.Impl.Battle
{
    using Audio;
    using Common.Event;
    using Common.Manager;
    using Common.Touch;
    using Play.Effect;
    using UnityEngine;

    public class BattleBallController : BattleController
    {
        /// <summary>
        /// Sideways offset from the road centre in road-local x, kept within −0.8 to 0.8.
        /// </summary>
        private float mTargetOffset;
        private bool mEnableTouch;
        private const float MOUSE_CAMERA_FORWARD = 4f;
        private const float MOUSE_SENSITIVE = 1.2f;

        // 是否是第一次开始战斗
        private bool mFirstStart = true;

        // 鼠标上一帧位置
        private Vector3 mMousePosition;

        // 锁
        private const string LOCK_EXPLOSION_KEY = "explosion";

        public BattleBallController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher) :
            base(scene, model, eventDispatcher)
        { }

        public override void OnJoinScene()
        {
            base.OnJoinScene();

            eventDispatcher.AddEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
            eventDispatcher.AddEventListener(BattleEvent.OnRevive, OnRevive);

            TouchManager.Instance.AddEventListener(TouchEvent.TouchStart, OnTouchStart);
            TouchManager.Instance.AddEventListener(TouchEvent.TouchMove, OnTouchMove);

            ConstructBall();
        }
        
        private void OnHitObstruct(IEvent evt)
        {
            // Touch is disabled at once so drags during the explosion cannot shift the ball.
            mEnableTouch = false;

            BattleBall ball = scene.ball;
            Transform ballTransform = ball.ResTransform;
            EffectItem item = EffectItemUtil.ShowEffect("battle/effect_ballexplosion", ballTransform.position,
                ballTransform.rotation, 2f);
            AudioSound.PlayBallExplosion(item.ResGameObject);

            ball.ResGameObject.SetActive(false);
            // While locked, Update skips positioning the ball. The timeout below releases the lock
            // just before dispatching the finish event.
            scene.Lock(LOCK_EXPLOSION_KEY);

            CoroutineManager.Instance.SetTimeOut(1f, () =>
            {
                scene.UnLock(LOCK_EXPLOSION_KEY);
                eventDispatcher.Dispatch(BattleEvent.OnFinish, null);
            });
        }

        private void OnRevive(IEvent evt)
        {
            mEnableTouch = true;
            BattleBall ball = scene.ball;
            Transform ballTransform = ball.ResTransform;
            EffectItemUtil.ShowEffect("battle/effect_revive", ballTransform.position,
                ballTransform.rotation, 2f);

            // The ball reappears 0.1 s after the revive effect starts.
            CoroutineManager.Instance.SetTimeOut(0.1f, () =>
            {
                scene.ball.ResGameObject.SetActive(true);
            });
        }

        private void OnTouchStart(IEvent evt)
        {
            TouchData data = (TouchData)evt.Data;
            mMousePosition = GetWorldPosition(data.position);
        }

        private void OnTouchMove(IEvent evt)
        {
            TouchMoveData data = (TouchMoveData)evt.Data;
            Vector3 position = GetWorldPosition(data.position);
            // Movement since the previous sample is scaled by 1.2, so 0.5 units becomes 0.6. The
            // stored position updates even when touch is disabled, so re-enabling touch does not
            // jump from a stale sample.
            float mouseOffset = (position.x - mMousePosition.x) * MOUSE_SENSITIVE;
            mMousePosition = position;
            if (mEnableTouch)
            {
                mTargetOffset += mouseOffset;
                mTargetOffset = Mathf.Clamp(mTargetOffset, -0.8f, 0.8f);
            }
        }

        protected override void OnPreStart()
        {
            mEnableTouch = true;
            mTargetOffset = 0f;

            // The first start reuses the ball built in OnJoinScene. Later starts rebuild it, which
            // picks up any change to LocalStore.BallId.
            if (!mFirstStart)
            {
                ConstructBall();
            }

            mFirstStart = false;
        }

        private void ConstructBall()
        {
            // Disposes any previous ball so only one exists in the scene at a time.
            DisposeBall();

            BattleBall curBall = new BattleBall(LocalStore.BallId);
            curBall.ResTransform.position = Vector3.zero;
            curBall.ResTransform.rotation = Quaternion.identity;
            scene.ball = curBall;

            // Places the new ball on the road immediately instead of waiting for the next update.
            UpdateBall();
        }

        public override void Update(float time)
        {
            base.Update(time);

            // The ball is not positioned before the start or while the scene is locked.
            if (!isStart || scene.IsLock)
                return;

            UpdateBall();
        }

        protected override void OnFinish()
        {
            base.OnFinish();

            mEnableTouch = false;
        }

        private Vector3 GetWorldPosition(Vector2 screenPosition)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPosition);
            // Takes the point 4 units along the touch ray and expresses it in camera-local
            // coordinates, so x follows horizontal finger movement regardless of the camera's
            // orientation.
            return Camera.main.transform.InverseTransformPoint(ray.origin + ray.direction * MOUSE_CAMERA_FORWARD);
        }

        private void UpdateBall()
        {
            var location = scene.roadManager.Location;
            var offset = Vector3.right * this.mTargetOffset;
            var transform = scene.ball.ResTransform;
            // The offset is rotated by the road rotation so it lies across the road. For example,
            // 0.5 with the road yawed 90° about up gives (0, 0, −0.5) from the location.
            transform.position = location.position + location.rotation * offset;
            transform.rotation = location.rotation;

            scene.ball.OnMove(scene.MoveDistance);
        }

        private void DisposeBall()
        {
            if (scene.ball != null)
            {
                scene.ball.Dispose();
                scene.ball = null;
            }
        }

        public override void OnLeaveScene()
        {
            base.OnLeaveScene();

            DisposeBall();

            eventDispatcher.RemoveEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
            eventDispatcher.RemoveEventListener(BattleEvent.OnRevive, OnRevive);

            TouchManager.Instance.RemoveEventListener(TouchEvent.TouchStart, OnTouchStart);
            TouchManager.Instance.RemoveEventListener(TouchEvent.TouchMove, OnTouchMove);
        }
    }
}
