// Stand-in for DOTween's settings extensions (DG.Tweening): the fluent Set.../OnComplete calls, each
// returning the same tween. Settings apply until the tween starts (before its first frame).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && !t.killed) t.ease = ease;
            return t;
        }

        // loops: how many times it plays, -1 for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.killed && !t.started)
            {
                t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        // true: the tween runs on unscaled time (ignores Time.timeScale).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && !t.killed) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        // The end value becomes an offset from the start value (no effect on sequences).
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && !t.started) t.isRelative = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && !t.killed) t.onComplete = action;
            return t;
        }
    }
}
