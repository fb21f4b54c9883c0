namespace Common.Event
{
    /// <summary>
    /// 事件
    /// </summary>
    public interface IEvent
    {
        /// <summary>
        /// 事件类型
        /// </summary>
        string Type { get; }

        /// <summary>
        /// 事件数据
        /// </summary>
        object Data { get; }
    }
}
