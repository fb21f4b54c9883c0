// Stand-in for Unity's UnityEngine.MonoBehaviour (no Unity here): scripts, message methods found by reflection, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool mAwoken;
        [NonSerialized] internal bool mStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            PlayerLoop.AddCoroutine(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.mDone = true;
            }
        }
    }

    #region coroutines
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // 协程: 可嵌套 IEnumerator, 可等待 null / WaitForSeconds / WaitForEndOfFrame
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal bool mDone;
        internal int mFrame = -1;
        private object mWait;
        private double mResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mStack.Push(routine);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (mWait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || mFrame == Time.frameCount)
            {
                return false;
            }
            if (mWait is WaitForSeconds)
            {
                return Time.sTime >= mResumeTime - 1e-6;
            }
            return true;
        }

        internal void Step()
        {
            mFrame = Time.frameCount;
            while (!mDone)
            {
                if (mStack.Count == 0)
                {
                    mDone = true;
                    return;
                }
                IEnumerator top = mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    mDone = true;
                    return;
                }
                if (!more)
                {
                    mStack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    mStack.Push((IEnumerator)current);
                    continue;
                }
                // A yielded Coroutine or any other object is treated like null and resumes on the
                // next frame, whereas Unity waits for a yielded Coroutine to finish.
                mWait = current;
                if (current is WaitForSeconds)
                {
                    mResumeTime = Time.sTime + ((WaitForSeconds)current).mSeconds;
                }
                return;
            }
        }
    }
    #endregion

    // 按名字找脚本的消息方法 (私有的也算), 如 Awake / Start / Update / OnTriggerEnter / OnDestroy
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> sCache = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type type, string method, int argCount)
        {
            MethodInfo m;
            if (sCache.TryGetValue((type, method), out m))
            {
                return m;
            }
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == method && mi.GetParameters().Length == argCount)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            sCache[(type, method)] = m;
            return m;
        }

        internal static void Send(MonoBehaviour mb, string method, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), method, arg == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            object result = null;
            try
            {
                result = m.Invoke(mb, arg == null ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
            if (result is IEnumerator)
            {
                mb.StartCoroutine((IEnumerator)result);
            }
        }
    }
}
