// Stand-in for DOTween's Sequence: appended, joined, prepended, inserted, interval and callback steps run in time order.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Step
        {
            public float start;
            public float end;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Step> steps = new List<Step>();
        float duration;
        float lastInsertTime;
        int currentLoop;
        float currentPosition;
        bool fresh = true;

        internal Sequence() { }

        internal override float Duration => duration;

        // As in DOTween's safe mode, a sequence goes with a nested tween whose target was destroyed.
        internal override bool TargetDestroyed => base.TargetDestroyed || steps.Exists(s => s.tween != null && s.tween.TargetDestroyed);

        // A sequence can no longer be changed once it has started.
        bool Locked => started;

        void AddStep(Step step)
        {
            int i = steps.Count;
            while (i > 0 && steps[i - 1].start > step.start) i--;
            steps.Insert(i, step);
        }

        bool Adopt(Tween t)
        {
            if (Locked || t == null || t == this || !t.active || t.isNested) return false;
            t.isNested = true;
            return true;
        }

        Sequence Insert(float atPosition, Tween t)
        {
            if (!Adopt(t)) return this;
            float length = t.FullDuration;
            AddStep(new Step { start = atPosition, end = atPosition + length, tween = t });
            lastInsertTime = atPosition;
            if (atPosition + length > duration) duration = atPosition + length;
            return this;
        }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Join(Tween t) => Insert(lastInsertTime, t);

        public Sequence Prepend(Tween t)
        {
            if (!Adopt(t)) return this;
            float length = t.FullDuration;
            foreach (Step s in steps)
            {
                s.start += length;
                s.end += length;
            }
            duration += length;
            steps.Insert(0, new Step { start = 0f, end = length, tween = t });
            lastInsertTime = 0f;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (Locked) return this;
            lastInsertTime = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence PrependCallback(TweenCallback callback) => InsertCallback(0f, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (Locked || callback == null) return this;
            AddStep(new Step { start = atPosition, end = atPosition, callback = callback });
            lastInsertTime = atPosition;
            if (atPosition > duration) duration = atPosition;
            return this;
        }

        /// <summary>
        /// Unlike Tweener's, this never calls onUpdate, so an OnUpdate set on a sequence does
        /// nothing in this stub. DOTween calls it on every update of the sequence.
        /// </summary>
        internal override void ApplyCycle(int loopIndex, float cyclePosition, bool withCallbacks)
        {
            while (currentLoop < loopIndex)
            {
                bool backwards = loopType == LoopType.Yoyo && currentLoop % 2 == 1;
                Run(currentPosition, backwards ? 0f : duration, withCallbacks);
                if (!active) return;
                currentLoop++;
                if (loopType == LoopType.Restart)
                {
                    RewindSteps();
                    currentPosition = 0f;
                    fresh = true;
                }
            }
            Run(currentPosition, cyclePosition, withCallbacks);
        }

        void Run(float from, float to, bool withCallbacks)
        {
            if (to >= from)
            {
                for (int i = 0; i < steps.Count && active; i++)
                {
                    Step s = steps[i];
                    if (s.start > to) continue;
                    if (s.callback != null)
                    {
                        if (withCallbacks && (s.start > from || (fresh && s.start >= from))) TweenManager.Invoke(s.callback);
                    }
                    else if (s.end > from || (fresh && s.end >= from))
                    {
                        s.tween.Goto(System.Math.Min(to, s.end) - s.start, true);
                    }
                }
            }
            else
            {
                for (int i = steps.Count - 1; i >= 0 && active; i--)
                {
                    Step s = steps[i];
                    if (s.start >= from || s.end < to) continue;
                    if (s.callback != null)
                    {
                        if (withCallbacks) TweenManager.Invoke(s.callback);
                    }
                    else
                    {
                        s.tween.Goto(System.Math.Max(to - s.start, 0f), true);
                    }
                }
            }
            fresh = false;
            currentPosition = to;
        }

        void RewindSteps()
        {
            for (int i = steps.Count - 1; i >= 0; i--)
                if (steps[i].tween != null) steps[i].tween.Rewind();
        }

        internal override void Rewind()
        {
            RewindSteps();
            isComplete = false;
            currentLoop = 0;
            currentPosition = 0f;
            fresh = true;
        }
    }
}
