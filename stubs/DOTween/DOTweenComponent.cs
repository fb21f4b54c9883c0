// Stand-in for the DOTween library's hidden updater (no DOTween package here): a MonoBehaviour on a DontDestroyOnLoad
// GameObject, created on first use, that advances every running tween by Time.deltaTime each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent sInstance;
        private static readonly List<Tween> sTweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (sInstance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                sInstance = go.AddComponent<DOTweenComponent>();
            }
            sTweens.Add(t);
        }

        internal static int KillTarget(Object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in sTweens.ToArray())
            {
                Tweener tweener = t as Tweener;
                if (tweener == null || (object)tweener.mTarget != target || IsDone(t))
                {
                    continue;
                }
                if (complete)
                {
                    t.Goto(float.PositiveInfinity);
                }
                t.Kill();
                count++;
            }
            return count;
        }

        // 已结束，或已交给序列播放
        private static bool IsDone(Tween t)
        {
            return t.mKilled || t.mComplete || t.mInSequence;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            // 回调里可能新建或停止 tween，所以遍历副本
            foreach (Tween t in sTweens.ToArray())
            {
                if (!IsDone(t))
                {
                    t.mElapsed += dt;
                    t.Goto(t.mElapsed);
                }
            }
            sTweens.RemoveAll(IsDone);
        }
    }
}
