// Stand-in for the DOTween library's Tween/Tweener (no DOTween package here): a tween moves one value of its target
// linearly from the value it has when the tween starts playing to the end value, then fires its callback.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float mElapsed;
        internal bool mKilled;
        internal bool mComplete;
        internal bool mInSequence;
        internal TweenCallback mOnComplete;

        internal abstract float Duration { get; }

        // 把 tween 摆到它自己的第 time 秒
        internal abstract void Apply(float time);

        // 跳到第 time 秒；结束（完成或被杀）时返回 true，完成时调用回调
        internal bool Goto(float time)
        {
            if (mKilled || mComplete)
            {
                return true;
            }
            Apply(time);
            if (mKilled)
            {
                return true;
            }
            if (time < Duration)
            {
                return false;
            }
            mComplete = true;
            if (mOnComplete != null)
            {
                mOnComplete();
            }
            return true;
        }

        // 停止，不调用回调
        public void Kill()
        {
            mKilled = true;
        }
    }

    public sealed class Tweener : Tween
    {
        internal readonly Object mTarget;
        private readonly float mDuration;
        private readonly System.Func<System.Action<float>> mBegin;
        private System.Action<float> mSet;

        // begin 在开始播放时调用：记下起始值，返回按进度 0..1 设置目标值的方法
        internal Tweener(Object target, float duration, System.Func<System.Action<float>> begin)
        {
            mTarget = target;
            mDuration = duration;
            mBegin = begin;
            DOTweenComponent.Add(this);
        }

        internal override float Duration
        {
            get { return mDuration; }
        }

        internal override void Apply(float time)
        {
            if (mTarget == null)
            {
                // 目标已被销毁
                Kill();
                return;
            }
            if (mSet == null)
            {
                mSet = mBegin();
            }
            mSet(time >= mDuration ? 1f : time / mDuration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }
    }
}
