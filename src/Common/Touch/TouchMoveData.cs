/*
 * Data sent with a touch move: the current screen position and the nonzero change since the last
 * dispatched position.
 */
using UnityEngine;

namespace Common.Touch
{
    /// <summary>
    /// 移动的数据
    /// </summary>
    public class TouchMoveData : TouchData
    {
        public Vector2 offset;         // 与上一帧相比的移动量

        public TouchMoveData(Vector2 position, Vector2 offset) : base(position)
        {
            this.offset = offset;
        }
    }
}
