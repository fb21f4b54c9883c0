/*
 * Data sent with a touch start: the pointer's screen position in pixels.
 */
using UnityEngine;

namespace Common.Touch
{
    /// <summary>
    /// 按下的数据
    /// </summary>
    public class TouchData
    {
        public Vector2 position;       // 屏幕坐标

        public TouchData(Vector2 position)
        {
            this.position = position;
        }
    }
}
