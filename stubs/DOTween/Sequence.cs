// Stand-in for the DOTween library's Sequence and DOTween.Sequence() (no DOTween package here): tweens and callbacks
// placed on a timeline; a tween put into a sequence is played by that sequence only.
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public float Position;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        private readonly List<Entry> mEntries = new List<Entry>();
        private float mDuration;
        private float mLastPosition;

        internal Sequence()
        {
            DOTweenComponent.Add(this);
        }

        internal override float Duration
        {
            get { return mDuration; }
        }

        public Sequence Append(Tween t)
        {
            return Insert(mDuration, t);
        }

        // 与上一个加入的 tween 同时开始
        public Sequence Join(Tween t)
        {
            return Insert(mLastPosition, t);
        }

        public Sequence AppendInterval(float interval)
        {
            mDuration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            mEntries.Add(new Entry { Position = mDuration, Callback = callback });
            return this;
        }

        private Sequence Insert(float position, Tween t)
        {
            // Any tween is accepted here, even one already killed or already inside another
            // sequence; real DOTween rejects such a tween with a warning and leaves the sequence
            // unchanged.
            t.mInSequence = true;
            mLastPosition = position;
            mEntries.Add(new Entry { Position = position, Tween = t });
            if (position + t.Duration > mDuration)
            {
                mDuration = position + t.Duration;
            }
            return this;
        }

        internal override void Apply(float time)
        {
            for (int i = 0; i < mEntries.Count; i++)
            {
                Entry e = mEntries[i];
                if (e.Done || time < e.Position)
                {
                    continue;
                }
                e.Done = true;
                if (e.Tween == null)
                {
                    e.Callback();
                }
                else
                {
                    // 序列结束时子 tween 一定走到终点
                    e.Done = e.Tween.Goto(time >= mDuration ? float.PositiveInfinity : time - e.Position);
                    if (e.Tween.mKilled)
                    {
                        // 子 tween 的目标已被销毁：整个序列停止
                        Kill();
                    }
                }
                if (mKilled)
                {
                    return;
                }
            }
        }
    }
}
