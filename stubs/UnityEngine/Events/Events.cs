// Stand-in for Unity's UnityEngine.Events (no Unity here): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    // 调用时先复制监听列表, 监听者在回调里移除自己也安全
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only runtime listeners exist; Unity's persistent listeners set in the Inspector have no
        /// counterpart here.
        /// </summary>
        [NonSerialized] private readonly List<UnityAction> mCalls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            mCalls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            mCalls.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in mCalls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            mCalls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            mCalls.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in mCalls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
