// Stand-in for DOTween's Tween and Tweener (DG.Tweening): the base of every tween, with loops, ease,
// relative end values, update type, OnComplete and Kill; Tweener interpolates one value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { ErrorsOnly }

    public abstract class Tween
    {
        internal object target;                  // what DOKill/DORewind look up; destroyed target stops the tween
        internal int loops = 1;                  // -1: for ever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;       // DOTween's default ease
        internal bool isRelative;
        internal bool isIndependentUpdate;       // SetUpdate(true): unscaled time
        internal TweenCallback onComplete;
        internal Sequence parent;                // set when nested: the sequence drives it
        internal bool started;
        internal bool paused;
        internal bool killed;
        internal float position;                 // elapsed time, loops included

        // Length of one loop.
        internal abstract float LoopDuration { get; }

        // Moves the tween to the given time (loops included, 0..Duration) and applies it.
        internal abstract void Goto(float p);

        // Goes back to the start values (if taken) without playing.
        internal abstract void Rewind();

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops) return LoopDuration;
            return loops < 0 ? float.PositiveInfinity : LoopDuration * loops;
        }

        // complete: jumps to the end and fires OnComplete (not for infinite loops, as DOTween).
        // Nested tweens are controlled by their sequence only.
        public void Kill(bool complete = false)
        {
            if (killed || parent != null) return;
            killed = true;
            TweenManager.Remove(this);
            if (complete && loops >= 0 && !TargetDestroyed)
            {
                Goto(Duration());
                if (onComplete != null) onComplete();
            }
        }

        // One frame of a top-level tween.
        internal void Step(float dt)
        {
            float total = Duration();
            float p = position + dt;
            bool done = p >= total;
            if (done) p = total;
            Goto(p);
            if (done && !killed)
            {
                killed = true;
                TweenManager.Remove(this);
                if (onComplete != null) onComplete();
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal float duration;

        internal override float LoopDuration
        {
            get { return duration; }
        }

        // Takes the start value and works out the end value.
        internal abstract void Startup();

        // Applies the eased fraction 0..1 (may overshoot with elastic eases).
        internal abstract void Apply(float f);

        internal override void Goto(float p)
        {
            if (!started)
            {
                Startup();
                started = true;
            }
            float t;
            if (duration <= 0f)
            {
                int last = loops < 0 ? 0 : loops - 1;
                t = loopType == LoopType.Yoyo && (last & 1) == 1 ? 0f : 1f;
            }
            else
            {
                int k = (int)Math.Floor(p / duration);
                float local = p - k * duration;
                if (loops >= 0 && k >= loops)
                {
                    k = loops - 1;
                    local = duration;
                }
                t = local / duration;
                if (loopType == LoopType.Yoyo && (k & 1) == 1) t = 1f - t;
            }
            position = p;
            Apply(Easing.Evaluate(ease, t));
        }

        internal override void Rewind()
        {
            position = 0f;
            if (started) Apply(0f);
        }
    }

    // A tweener of one value of type T, read and written through a getter and a setter.
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private readonly Func<T, T, T> fixEnd;   // optional: adjusts the end from the start (rotation's shortest way)
        private T from;
        private T to;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> fixEnd = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            this.fixEnd = fixEnd;
        }

        internal override void Startup()
        {
            from = getter();
            to = isRelative ? add(from, endValue) : endValue;
            if (fixEnd != null) to = fixEnd(from, to);
        }

        internal override void Apply(float f)
        {
            setter(f == 0f ? from : f == 1f ? to : lerp(from, to, f));
        }
    }
}
