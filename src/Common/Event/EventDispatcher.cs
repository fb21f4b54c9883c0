/*
 * Keeps an ordered list of callbacks for each event type string. Dispatch calls them with one
 * EventObject built from the type and data. Adding a listener that is already in the list does
 * nothing, and removing one drops it from that type's list. Dispatch loops over a snapshot, so
 * listeners may add or remove listeners while they run.
 */
using System;
using System.Collections.Generic;

namespace Common.Event
{
    /// <summary>
    /// 事件派发器
    /// </summary>
    public class EventDispatcher
    {
        private Dictionary<string, List<Action<IEvent>>> mListeners = new Dictionary<string, List<Action<IEvent>>>();

        #region 监听
        /// <summary>
        /// 添加监听（同一监听只加一次）
        /// </summary>
        public void AddEventListener(string type, Action<IEvent> listener)
        {
            List<Action<IEvent>> list;
            if (!mListeners.TryGetValue(type, out list))
            {
                list = new List<Action<IEvent>>();
                mListeners.Add(type, list);
            }

            // Delegate equality applies here, so the same method on the same target counts as a
            // duplicate and is not added again.
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        public void RemoveEventListener(string type, Action<IEvent> listener)
        {
            List<Action<IEvent>> list;
            if (mListeners.TryGetValue(type, out list))
            {
                list.Remove(listener);
            }
        }

        public bool HasEventListener(string type)
        {
            List<Action<IEvent>> list;
            return mListeners.TryGetValue(type, out list) && list.Count > 0;
        }

        /// <summary>
        /// 清除所有监听
        /// </summary>
        public void ClearAllEventListener()
        {
            // The lists are emptied but the type keys stay, so HasEventListener then returns false
            // for every type.
            foreach (List<Action<IEvent>> list in mListeners.Values)
            {
                list.Clear();
            }
        }
        #endregion

        #region 派发
        /// <summary>
        /// 派发事件：按添加顺序调用；派发中途被移除的监听不再调用，新加的下次才调用
        /// </summary>
        public void Dispatch(string type, object data = null)
        {
            List<Action<IEvent>> list;
            // Returns before allocating an event object when nobody listens to this type.
            if (!mListeners.TryGetValue(type, out list) || list.Count == 0)
            {
                return;
            }

            IEvent evt = new EventObject(type, data);
            // Loops over a copy so that callbacks can change the list safely. The Contains check
            // skips any listener removed earlier in this dispatch, and listeners added during it
            // are not in the copy. Every listener receives the same evt instance.
            Action<IEvent>[] listeners = list.ToArray();
            for (int i = 0; i < listeners.Length; i++)
            {
                if (list.Contains(listeners[i]))
                {
                    listeners[i](evt);
                }
            }
        }
        #endregion
    }
}
