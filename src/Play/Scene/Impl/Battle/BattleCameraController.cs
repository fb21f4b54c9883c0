// ============================================================
// Describe: 球场景的视角表现控制器
// CreateTime: 2017/11/10 10:51:26
// ============================================================

using Common.Event;
using Common.Manager;
using DG.Tweening;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    /// <summary>
    /// Keeps Camera.main tied to the road. On join it plays a short tween from the camera's current
    /// pose to the road-following pose. On each update after OnStart it follows
    /// scene.roadManager.Location, unless the scene is locked. After an obstacle hit it jitters the
    /// camera for half a second.
    /// </summary>
    public class BattleCameraController : BattleController
    {
        /// <summary>
        /// Length of the shake in seconds; Update deltas add up in mShakeTime until they reach this
        /// value.
        /// </summary>
        private const float SHAKE_TOTAL_TIME = 0.5f;
        /// <summary>
        /// Largest random offset on each axis, in the camera's own frame at the moment of the hit.
        /// </summary>
        private const float SHAKE_RADIUS = 0.1f;

        private bool mIsShake;
        private float mShakeTime;
        /// <summary>
        /// Camera pose captured when the hit happens. Offsets are rotated by mShakeRotation and
        /// added to mShakePosition, and the position is restored to it when the shake ends.
        /// </summary>
        private Vector3 mShakePosition;
        private Quaternion mShakeRotation;

        public BattleCameraController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {

        }

        #region 方法

        #region 进入场景、离开场景
        public override void OnJoinScene()
        {
            base.OnJoinScene();

            eventDispatcher.AddEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
            // Queues StartMoveCamera to run 0.01 seconds later instead of calling it here.
            CoroutineManager.Instance.SetTimeOut(0.01f, StartMoveCamera);
        }

        /// <summary>
        /// Finds the target pose by running MoveCamera(false) once and reading the result. It then
        /// puts the camera back at its starting pose and tweens to the target over 0.5 seconds.
        /// When the tween finishes, OnPreStart is dispatched.
        /// </summary>
        private void StartMoveCamera()
        {
            // 将相机至为初始动画位置
            Transform transform = Camera.main.transform;
            Vector3 startPos = transform.position;
            Quaternion startRot = transform.rotation;

            // 将相机至为正确位置
            MoveCamera(false);
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;

            // Restores the start pose before tweening; without this the camera would jump to the
            // target first and the tween would have nothing to animate.
            transform.position = startPos;
            transform.rotation = startRot;

            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DORotateQuaternion(rot, 0.5f));
            // Join makes the move run at the same time as the rotation. OnComplete is attached to
            // the sequence, so it fires once, after both tweens.
            sequence.Join(transform.DOMove(pos, 0.5f)).OnComplete(OnCameraMoveCompleted);
        }

        // 相机介绍动画
        private void OnCameraMoveCompleted()
        {
            eventDispatcher.Dispatch(BattleEvent.OnPreStart);
        }
        #endregion

        #region 碰到障碍物
        /// <summary>
        /// A hit during a running shake restarts the timer and re-captures the pose, so the new
        /// base is the already-shaken position.
        /// </summary>
        private void OnHitObstruct(IEvent evt)
        {
            Transform transform = Camera.main.transform;

            mIsShake = true;
            mShakeTime = 0f;
            mShakePosition = transform.position;
            mShakeRotation = transform.rotation;
        }
        #endregion
        #endregion

        #region 覆写方法
        #region 进入游戏
        protected override void OnPreStart()
        {
            base.OnPreStart();

            MoveCamera(false);
        }
        #endregion

        #region 相机更新
        public override void Update(float time)
        {
            base.Update(time);

            // The shake runs before the isStart and lock check, so it plays even while the game is
            // not started or the scene is locked.
            ShakeCamera(time);

            if (!isStart || scene.IsLock)
                return;

            MoveCamera(true);
        }
        #endregion

        #region 相机移动
        private void ShakeCamera(float time)
        {
            if (!mIsShake)
                return;

            Transform transform = Camera.main.transform;
            mShakeTime += time;
            // For example, with 0.02 s frames the shake lasts 25 frames. Only the position is
            // restored at the end; the rotation is left as it is.
            if (mShakeTime >= SHAKE_TOTAL_TIME)
            {
                mIsShake = false;
                transform.position = mShakePosition;
            }
            else
            {
                // Each axis is uniform in -0.1 to 0.1. Rotating by mShakeRotation turns the jitter
                // into the camera's own axes.
                Vector3 vec = new Vector3(Random.Range(-SHAKE_RADIUS, SHAKE_RADIUS), Random.Range(-SHAKE_RADIUS, SHAKE_RADIUS), Random.Range(-SHAKE_RADIUS, SHAKE_RADIUS));
                transform.position = mShakePosition + mShakeRotation * vec;
            }
        }

        private void MoveCamera(bool ease)
        {
            Play.Road.RoadLocation location = scene.roadManager.Location;
            Vector3 basePos = location.position;
            Quaternion rotation = location.rotation;

            // The offsets are in road-local space. Up is the road's forward axis, so the camera
            // rolls and turns with the track.
            Vector3 pos = basePos + rotation * GameConst.CAMERA_OFFSET_POSITION;
            Vector3 lookAt = basePos + rotation * GameConst.CAMERA_OFFSET_LOOKAT;
            Vector3 up = rotation * Vector3.forward;
            if (ease)
            {
                // Moves 80% of the way to the target each frame. For example, current x 0 and
                // target x 10 gives 8, then 9.6. Because the step is per frame, the lag depends on
                // frame rate.
                pos = Vector3.Lerp(Camera.main.transform.position, pos, 0.8f);
            }

            Camera.main.transform.position = pos;
            Camera.main.transform.LookAt(lookAt, up);
        }
        #endregion

        #region 离开场景
        // 离开该场景，此时一般是，调用ISceneManager.changeScene后，会离开上一场景
        public override void OnLeaveScene()
        {
            base.OnLeaveScene();
            // Only the hit listener is removed here; base.OnLeaveScene removes the listeners it
            // added.
            eventDispatcher.RemoveEventListener(BattleEvent.OnHitObstruct, OnHitObstruct);
        }
        #endregion
        #endregion
    }
}
