/*
 * Event type strings that TouchManager dispatches for pointer down, movement and release.
 */
namespace Common.Touch
{
    /// <summary>
    /// 触屏事件类型
    /// </summary>
    public class TouchEvent
    {
        public const string TouchStart = "touch_start";
        public const string TouchMove = "touch_move";
        public const string TouchEnd = "touch_end";
    }
}
