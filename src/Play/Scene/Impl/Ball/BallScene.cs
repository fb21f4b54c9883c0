/*
 * Builds a horizontally scrolling ball-selection scene. One item per configured ball is laid out
 * 0.8 units apart under the canvas, and touch drags move the UI camera along x between the first
 * and last ball. A release with enough speed starts an inertial ease that decays each frame in
 * OnUpdate. Selecting a ball stores its id and loads the main scene. OnJoinScene creates the items
 * and a road piece and subscribes to touch events; OnLeaveScene disposes them and removes the same
 * listeners.
 */
namespace Play.Scene.Impl.Ball
{
    using System.Collections.Generic;
    using UI;
    using UnityEngine;
    using Play.Config;
    using Play.Scene.Impl.Battle;
    using Common.Touch;
    using System;

    public class BallScene : SceneBase
    {
        private Transform mUICamera;

        private Transform mCanvas;

        private List<BallSceneItem> mItems = new List<BallSceneItem>();

        private const float BALL_INTERVAL = 0.8f;

        private float mMinOffset;
        private float mMaxOffset;
        private float mCurOffset;
        private float mRate;

        private bool mTouch;

        private bool mEase;
        private float mEaseOffset;
        private const float EASE_THRESHOLD = 0.0005f;
        private const float EASE_RATE = 0.8f;

        private Play.Road.RoadItemContainer mRoadItem;

        public BallScene(IContext context, GameObject resGameObject) : base(context, resGameObject)
        {
            mUICamera = ResGameObject.transform.Find("UICamera");
            mCanvas = ResGameObject.transform.Find("Canvas");

            Camera.main.transform.position = mUICamera.position;
            Camera.main.transform.rotation = mUICamera.rotation;
            Camera camera = mUICamera.GetComponent<Camera>();
            // Converts a horizontal drag in pixels into world units: the vertical view height
            // (twice the orthographic size) divided by the screen width. For example, size 5 on a
            // 1000-pixel-wide screen gives 0.01, so a 100-pixel drag moves 1 unit.
            mRate = camera.orthographicSize * 2f / Screen.width;
        }

        public override void OnJoinScene()
        {
            base.OnJoinScene();

            mRoadItem = new Play.Road.RoadItemContainer_Line(1f, 50f);
            mRoadItem.Build(new Play.Road.RoadTransform(Vector3.left * 10f, Quaternion.AngleAxis(90f, Vector3.up)));
            mRoadItem.SetMaterial(GameConst.ROAD_MATERIAL);

            BallInfo[] balls = BallConfig.DATA;
            for (int i = 0; i < balls.Length; i++)
            {
                var item = new BallSceneItem(balls[i]);
                item.ResTransform.SetParent(mCanvas);
                // Item i sits at x = 0.8 × i, so with 5 balls the items span 0 to 3.2, matching
                // the offset range set below.
                item.ResTransform.position = Vector3.right * BALL_INTERVAL * i;
                item.AddSelectListener(OnClickStart);

                mItems.Add(item);
            }

            mMinOffset = 0f;
            // Camera x range. With a single ball both bounds are 0 and the view cannot scroll.
            mMaxOffset = (balls.Length - 1) * BALL_INTERVAL;
            mCurOffset = 0f;

            TouchManager.Instance.AddEventListener(TouchEvent.TouchStart, OnTouchStart);
            TouchManager.Instance.AddEventListener(TouchEvent.TouchMove, OnTouchMove);
            TouchManager.Instance.AddEventListener(TouchEvent.TouchEnd, OnTouchEnd);

            // Focus maps id n to x = 0.8 × (n − 1), which lines up with the item layout when ids
            // run 1, 2, 3… in config order.
            Focus(LocalStore.BallId);

            new BallPanel().Show();
        }

        private void OnClickStart(BallSceneItem item)
        {
            LocalStore.BallId = item.Info.BallId;
            for (int i = 0; i < mItems.Count; i++)
            {
                // Refreshes every item's selected marker to the new id before the main scene
                // loads.
                mItems[i].UpdateState();
            }

            SceneLoader.Instance.LoadScene(SceneNames.Main);
        }

        private void OnTouchStart(Common.Event.IEvent evt)
        {
            mEase = false;
            // A touch that starts over a UI element does not scroll, so item buttons can be
            // pressed without dragging the view. Any touch start also stops a running ease.
            mTouch = !global::UI.UIManager.Instance.IsPointerOverGameObject();
        }

        private void OnTouchMove(Common.Event.IEvent evt)
        {
            if (!mTouch)
                return;
            TouchMoveData evtData = (TouchMoveData)evt.Data;
            
            // Negated so that dragging left moves the camera right, toward higher-index balls.
            Move(-evtData.offset.x * mRate);
        }

        private void OnTouchEnd(Common.Event.IEvent evt)
        {
            if (!mTouch)
                return;
            TouchEndData evtData = (TouchEndData)evt.Data;
            float move = -evtData.offset.x * mRate;

            // The release movement becomes the ease speed only if its magnitude exceeds 0.0005; a
            // slower release stops dead.
            if (System.Math.Abs(move) > EASE_THRESHOLD)
            {
                mEase = true;
                mEaseOffset = move;

                Move(mEaseOffset);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            for (int i = 0; i < mItems.Count; i++)
                mItems[i].Update(Time.deltaTime);

            if (mEase)
            {
                // Each frame scales the speed by 0.8. Starting from 0.01 it drops below 0.0005
                // after 14 frames (0.01 × 0.8^14 ≈ 0.00044), and then easing stops.
                mEaseOffset = mEaseOffset * EASE_RATE;
                Move(mEaseOffset);

                mEase = System.Math.Abs(mEaseOffset) > EASE_THRESHOLD;
            }
        }

        private void Move(float offset)
        {
            mCurOffset += offset;
            // Clamping keeps the camera between the first and last ball. An ease that hits a bound
            // keeps decaying, but the position no longer changes.
            mCurOffset = Mathf.Clamp(mCurOffset, mMinOffset, mMaxOffset);

            Vector3 cameraPosition = mUICamera.position;
            cameraPosition.x = mCurOffset;
            mUICamera.position = cameraPosition;

            // The main camera follows the UI camera so both render from the same x.
            Camera.main.transform.position = cameraPosition;
        }

        private void Focus(int ballId)
        {
            // Sets the offset and camera directly, with no easing.
            mCurOffset = (ballId - 1) * BALL_INTERVAL;
            Vector3 cameraPosition = mUICamera.position;
            cameraPosition.x = mCurOffset;
            mUICamera.position = cameraPosition;

            Camera.main.transform.position = cameraPosition;
        }

        public override void OnLeaveScene()
        {
            for (int i = 0; i < mItems.Count; i++)
                mItems[i].Dispose();

            mItems = null;

             mRoadItem.Dispose();
            mRoadItem = null;

            TouchManager.Instance.RemoveEventListener(TouchEvent.TouchStart, OnTouchStart);
            TouchManager.Instance.RemoveEventListener(TouchEvent.TouchMove, OnTouchMove);
            TouchManager.Instance.RemoveEventListener(TouchEvent.TouchEnd, OnTouchEnd);

            base.OnLeaveScene();
        }
    }
}
