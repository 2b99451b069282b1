// Stand-in for DOTween's Tween, Tweener, delegates and enums: a tween advanced by simulated time that sets its target's value (linear).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// The stub has fewer eases than DOTween offers.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        InQuart,
        InExpo,
        InBack,
        OutSine,
        OutQuart,
        OutQuint,
        OutExpo,
        OutElastic,
        OutBack,
        OutBounce,
        InOutQuad,
        InOutQuart,
        InOutQuint,
        InOutExpo,
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public TweenCallback onComplete;

        internal TweenCallback onUpdate;
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool active = true;
        internal bool playing = true;
        internal bool isNested;
        internal bool isComplete;
        internal bool started;
        internal bool inGoto;
        internal float position;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        // Length of one cycle.
        internal abstract float Duration { get; }

        // Delay plus every loop; a tween inside a sequence counts one loop when it loops forever.
        internal float FullDuration => delay + Duration * (loops < 0 ? 1 : loops);

        internal virtual bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal virtual void Startup() { }

        internal abstract void ApplyCycle(int loopIndex, float cyclePosition, bool withCallbacks);

        internal virtual void Rewind() { }

        // Puts the tween at `time` (delay included) and fires onComplete when it reaches its end.
        internal void Goto(float time, bool withCallbacks)
        {
            if (time < delay) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            float t = time - delay;
            float d = Duration;
            int loopIndex;
            float cyclePosition;
            bool atEnd = false;
            if (d <= 0f)
            {
                loopIndex = loops < 0 ? 0 : Math.Max(loops - 1, 0);
                cyclePosition = 0f;
                atEnd = loops >= 0;
            }
            else if (loops >= 0 && t >= d * loops)
            {
                loopIndex = Math.Max(loops - 1, 0);
                cyclePosition = d;
                atEnd = true;
            }
            else
            {
                loopIndex = (int)(t / d);
                cyclePosition = t - loopIndex * d;
            }
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) cyclePosition = d - cyclePosition;
            inGoto = true;
            try { ApplyCycle(loopIndex, cyclePosition, withCallbacks); }
            finally { inGoto = false; }
            if (atEnd && !isComplete && active)
            {
                isComplete = true;
                TweenManager.Invoke(onComplete);
            }
        }

        internal void Advance(float deltaTime)
        {
            position += deltaTime;
            Goto(position, true);
            if (isComplete) active = false;
        }

        internal void DoKill(bool complete)
        {
            if (!active || isNested) return;
            if (complete) DoComplete(false);
            active = false;
        }

        // Sends the tween to its end (nothing for endless loops); sequence callbacks fire only withCallbacks.
        internal void DoComplete(bool withCallbacks)
        {
            if (!active || isNested || loops < 0 || inGoto) return;
            position = FullDuration;
            Goto(position, withCallbacks);
            active = false;
        }

        internal bool DoIsPlaying() => active && playing && !isComplete;
    }

    public class Tweener : Tween
    {
        readonly float duration;
        Action startup;
        Action<float> apply;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override float Duration => duration;

        internal static Tweener Create<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var t = new Tweener(target, duration);
            T start = default;
            t.startup = () => start = getter();
            t.apply = f => setter(lerp(start, endValue, f));
            return t;
        }

        internal override void Startup() => startup();

        internal override void ApplyCycle(int loopIndex, float cyclePosition, bool withCallbacks)
        {
            if (TargetDestroyed) return;
            try { apply(duration > 0f ? Math.Min(cyclePosition / duration, 1f) : 1f); }
            catch (Exception e) { Debug.LogError("DOTween: a tween's target could not be set: " + e); }
            TweenManager.Invoke(onUpdate);
        }

        internal override void Rewind()
        {
            isComplete = false;
            if (started && !TargetDestroyed) apply(0f);
        }
    }
}
