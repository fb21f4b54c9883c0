/*
 * Data sent with a touch end: the release position plus the last nonzero per-frame move, or zero
 * if the pointer never moved.
 */
using UnityEngine;

namespace Common.Touch
{
    /// <summary>
    /// 抬起的数据
    /// </summary>
    public class TouchEndData : TouchData
    {
        public Vector2 offset;         // 抬起前最后一次移动的移动量

        public TouchEndData(Vector2 position, Vector2 offset) : base(position)
        {
            this.offset = offset;
        }
    }
}
