// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO... methods on the components the
// scripts animate, each tween recording its component as target, plus DOKill/DORewind by target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.alpha, x => target.alpha = x, endValue, duration));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.color.a, x => target.color = WithAlpha(target.color, x), endValue, duration));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.color.a, x => target.color = WithAlpha(target.color, x), endValue, duration));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.color.a, x => target.color = WithAlpha(target.color, x), endValue, duration));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Tweens.Start(Tweens.ColorTween(target, () => target.color, x => target.color = x, endValue, duration));
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return Tweens.Start(Tweens.ColorTween(target, () => target.color, x => target.color = x, endValue, duration));
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tweens.Start(Tweens.ColorTween(target, () => target.color, x => target.color = x, endValue, duration));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweens.Start(Tweens.Vector2Tween(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration));
        }

        /// <summary>
        /// DOTween's DOMove, DOMoveX, DOMoveY and DOAnchorPos take an optional snapping argument
        /// that rounds values to whole numbers; this stub has no such argument, so these tweens
        /// always set unrounded values.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Start(Tweens.Vector3Tween(target, () => target.position, x => target.position = x, endValue, duration));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration));
        }

        // Euler angles, each axis turning the short way (DOTween's default rotate mode).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DORotate also takes a RotateMode argument, which defaults to Fast; this
            // stub has no such argument, so every call turns each axis the short way.
            return Tweens.Start(new TweenerCore<Vector3>(target, () => target.eulerAngles, x => target.eulerAngles = x,
                endValue, duration, Tweens.Lerp, (a, b) => a + b, Tweens.ShortestAngles));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.Vector3Tween(target, () => target.localScale, x => target.localScale = x,
                new Vector3(endValue, endValue, endValue), duration));
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(Tweens.FloatTween(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration));
        }

        // Kills the tweens on this target; complete: jumps each to its end first. Returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.OnTarget(target))
            {
                t.Kill(complete);
                n++;
            }
            return n;
        }

        // Sends the tweens on this target back to their start values, newest first (the oldest's start
        // stands), and pauses them. Returns how many.
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            // This stub ignores includeDelay; in DOTween it decides whether the rewind also goes
            // back through the tween's delay.
            int n = 0;
            List<Tween> found = TweenManager.OnTarget(target);
            found.Reverse();
            foreach (Tween t in found)
            {
                t.Rewind();
                t.paused = true;
                n++;
            }
            return n;
        }

        private static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }
    }

    // Builders of tweeners for the value types tweened.
    internal static class Tweens
    {
        internal static T Start<T>(T t) where T : Tween
        {
            return TweenManager.Add(t);
        }

        internal static Tweener FloatTween(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return new TweenerCore<float>(target, get, set, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
        }

        internal static Tweener Vector2Tween(object target, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration)
        {
            return new TweenerCore<Vector2>(target, get, set, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
        }

        internal static Tweener Vector3Tween(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return new TweenerCore<Vector3>(target, get, set, end, duration, Lerp, (a, b) => a + b);
        }

        internal static Tweener ColorTween(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration)
        {
            return new TweenerCore<Color>(target, get, set, end, duration,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return a + (b - a) * f;
        }

        // Moves each end angle by whole turns so it lies within 180 degrees of the start angle.
        internal static Vector3 ShortestAngles(Vector3 from, Vector3 to)
        {
            return new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
        }

        private static float Near(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return from + d;
        }
    }
}
