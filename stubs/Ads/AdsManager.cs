// Stand-in for the game's ad service (no ad network here): an ad is always ready, and Show() reports it watched to
// the end (reward = true) to the finish listeners.
using System;
using System.Collections.Generic;

namespace Ads
{
    public class AdsManager
    {
        private static readonly AdsManager sInstance = new AdsManager();

        private readonly List<Action> mReadyChangeListeners = new List<Action>();
        private readonly List<Action<bool>> mFinishListeners = new List<Action<bool>>();

        public static AdsManager Instance
        {
            get { return sInstance; }
        }

        public bool IsReady
        {
            get { return true; }
        }

        public void Show()
        {
            // 监听者可能在回调里移除自己，所以遍历副本
            foreach (Action<bool> listener in mFinishListeners.ToArray())
            {
                listener(true);
            }
        }

        public void AddReadyChangeListener(Action listener)
        {
            mReadyChangeListeners.Add(listener);
        }

        public void RemoveReadyChangeListener(Action listener)
        {
            mReadyChangeListeners.Remove(listener);
        }

        public void AddFinishListener(Action<bool> listener)
        {
            mFinishListeners.Add(listener);
        }

        public void RemoveFinishListener(Action<bool> listener)
        {
            mFinishListeners.Remove(listener);
        }
    }
}
