/*
 * Turns mouse button 0 into touch events every frame. A press dispatches TouchStart. While the
 * button is held, each change of position dispatches TouchMove with the per-frame offset, and the
 * release dispatches TouchEnd. The lazily created singleton registers with EnterFrameManager when
 * it is constructed, so polling starts on the first Instance access. Listeners subscribe through
 * the inherited EventDispatcher methods.
 */
using Common.Event;
using Common.Manager;
using UnityEngine;

namespace Common.Touch
{
    /// <summary>
    /// 触屏管理：每帧读取指针，派发按下、移动、抬起事件
    /// </summary>
    public class TouchManager : EventDispatcher
    {
        private static TouchManager mInstance;

        private bool mIsTouch;
        private Vector2 mLastPosition;
        private Vector2 mLastOffset;

        private TouchManager()
        {
            EnterFrameManager.Instance.AddListener(OnUpdate);
        }

        public static TouchManager Instance
        {
            get
            {
                return mInstance ?? (mInstance = new TouchManager());
            }
        }

        private void OnUpdate()
        {
            Vector3 mousePosition = Input.mousePosition;
            Vector2 position = new Vector2(mousePosition.x, mousePosition.y);

            if (Input.GetMouseButtonDown(0))
            {
                mIsTouch = true;
                mLastPosition = position;
                mLastOffset = Vector2.zero;
                Dispatch(TouchEvent.TouchStart, new TouchData(position));
                // Returns so that the press frame sends only TouchStart; if the button is released
                // in that same frame, the end is reported on the next frame.
                return;
            }

            if (!mIsTouch)
            {
                return;
            }

            // 移动（抬起这一帧的移动也算）
            Vector2 offset = position - mLastPosition;
            // For example, a last position of (100,200) and a new one of (110,195) give an offset
            // of (10,-5). A still pointer sends no move and keeps the older offset for TouchEnd.
            if (offset != Vector2.zero)
            {
                mLastPosition = position;
                mLastOffset = offset;
                Dispatch(TouchEvent.TouchMove, new TouchMoveData(position, offset));
            }

            if (!Input.GetMouseButton(0))
            {
                mIsTouch = false;
                Dispatch(TouchEvent.TouchEnd, new TouchEndData(position, mLastOffset));
            }
        }
    }
}
