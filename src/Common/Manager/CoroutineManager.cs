/*
 * Provides delayed callbacks through a lazily created singleton. Its coroutines run on a
 * ManagerBehaviour that survives scene loads. SetTimeOut starts a coroutine that waits, removes
 * its own id and then calls back. ClearTimeOut stops the coroutine only if the id is still
 * pending, so an id that was cancelled or has already fired is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Manager
{
    /// <summary>
    /// 协程管理：延时调用
    /// </summary>
    public class CoroutineManager
    {
        private static CoroutineManager mInstance;

        private ManagerBehaviour mBehaviour;
        private int mNextId;
        private Dictionary<int, Coroutine> mTimeOuts = new Dictionary<int, Coroutine>();

        private CoroutineManager()
        {
            mBehaviour = ManagerBehaviour.Create("CoroutineManager");
        }

        public static CoroutineManager Instance
        {
            get
            {
                return mInstance ?? (mInstance = new CoroutineManager());
            }
        }

        /// <summary>
        /// 延时 seconds 秒后调用 callback，返回编号（大于0），可用 ClearTimeOut 取消
        /// </summary>
        public int SetTimeOut(float seconds, Action callback)
        {
            // Ids start at 1 and rise by one per call, so 0 never names a timeout.
            int id = ++mNextId;
            mTimeOuts.Add(id, mBehaviour.StartCoroutine(TimeOut(id, seconds, callback)));
            return id;
        }

        /// <summary>
        /// 取消延时调用
        /// </summary>
        public void ClearTimeOut(int id)
        {
            Coroutine coroutine;
            if (mTimeOuts.TryGetValue(id, out coroutine))
            {
                mTimeOuts.Remove(id);
                mBehaviour.StopCoroutine(coroutine);
            }
        }

        private IEnumerator TimeOut(int id, float seconds, Action callback)
        {
            // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the callback is held
            // back.
            yield return new WaitForSeconds(seconds);

            // Removed before calling back, so ClearTimeOut on this id from inside the callback
            // finds nothing.
            mTimeOuts.Remove(id);
            callback();
        }
    }
}
