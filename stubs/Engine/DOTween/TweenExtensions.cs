// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: ease (linear), update callback, loops, delay, pause, play.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // Every tween runs linearly; the ease is accepted and not applied.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || t.started || t.isNested) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started || t.isNested) return t;
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || t.started || t.isNested) return t;
            t.delay = delay;
            return t;
        }
    }

    // Like DOTween's, these take a null tween quietly.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static void Complete(this Tween t) => Complete(t, false);

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null) t.DoComplete(withCallbacks);
        }

        public static bool IsPlaying(this Tween t) => t != null && t.DoIsPlaying();

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isNested) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isNested) t.playing = true;
            return t;
        }
    }
}
