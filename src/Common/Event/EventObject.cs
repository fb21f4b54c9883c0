/*
 * Immutable event handed to listeners, holding the dispatched type string and the optional data.
 */
namespace Common.Event
{
    /// <summary>
    /// 派发出去的事件
    /// </summary>
    public class EventObject : IEvent
    {
        public EventObject(string type, object data)
        {
            Type = type;
            Data = data;
        }

        public string Type { get; private set; }

        public object Data { get; private set; }
    }
}
