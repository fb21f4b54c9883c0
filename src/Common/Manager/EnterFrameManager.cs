/*
 * Calls the registered actions once per frame. The lazily created singleton points a persistent
 * ManagerBehaviour's onUpdate at its own OnUpdate. Adding an action that is already registered
 * does nothing.
 */
using System;
using System.Collections.Generic;

namespace Common.Manager
{
    /// <summary>
    /// 帧管理：监听每帧调用一次
    /// </summary>
    public class EnterFrameManager
    {
        private static EnterFrameManager mInstance;

        private List<Action> mListeners = new List<Action>();

        private EnterFrameManager()
        {
            ManagerBehaviour behaviour = ManagerBehaviour.Create("EnterFrameManager");
            // Assigned rather than combined, and the object is created just for this manager, so
            // its per-frame hook serves only this manager.
            behaviour.onUpdate = OnUpdate;
        }

        public static EnterFrameManager Instance
        {
            get
            {
                return mInstance ?? (mInstance = new EnterFrameManager());
            }
        }

        public void AddListener(Action listener)
        {
            if (!mListeners.Contains(listener))
            {
                mListeners.Add(listener);
            }
        }

        public void RemoveListener(Action listener)
        {
            mListeners.Remove(listener);
        }

        // 本帧中途被移除的监听不再调用，新加的下一帧开始调用
        private void OnUpdate()
        {
            // The snapshot array is allocated every frame; the Contains check against the live
            // list is what skips actions removed by earlier callbacks.
            Action[] listeners = mListeners.ToArray();
            for (int i = 0; i < listeners.Length; i++)
            {
                if (mListeners.Contains(listeners[i]))
                {
                    listeners[i]();
                }
            }
        }
    }
}
