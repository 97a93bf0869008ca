// Stand-in for DOTween's Sequence (DG.Tweening): a timeline of nested tweens (Append, Join, Insert) that
// it drives itself; loops replay the timeline (Yoyo plays it backwards). The timeline itself is linear.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private struct Item
        {
            public float start;
            public Tween tween;
        }

        private readonly List<Item> items = new List<Item>();   // sorted by start, insertion order kept
        private float lastInsert;                               // where Join puts the next tween

        internal Sequence() { }

        internal override float LoopDuration
        {
            get
            {
                float d = 0f;
                foreach (Item i in items) d = Math.Max(d, i.start + Length(i.tween));
                return d;
            }
        }

        public Sequence Append(Tween t)
        {
            return Add(LoopDuration, t);
        }

        public Sequence Join(Tween t)
        {
            return Add(lastInsert, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            return Add(atPosition, t);
        }

        private Sequence Add(float at, Tween t)
        {
            if (killed || started || t == null || t.killed || t.parent != null || t == this) return this;
            TweenManager.Remove(t);
            t.parent = this;
            int index = items.Count;
            while (index > 0 && items[index - 1].start > at) index--;
            items.Insert(index, new Item { start = at, tween = t });
            lastInsert = at;
            return this;
        }

        // A nested tween with infinite loops counts as one loop.
        private static float Length(Tween t)
        {
            return t.loops < 0 ? t.LoopDuration : t.Duration();
        }

        internal override void Goto(float p)
        {
            started = true;
            float d = LoopDuration;
            if (d > 0f && p != position) Move(position, p, d);
            position = p;
        }

        internal override void Rewind()
        {
            for (int j = items.Count - 1; j >= 0; j--)
            {
                if (!items[j].tween.TargetDestroyed) items[j].tween.Rewind();
            }
            position = 0f;
        }

        // Loop index of a time; a time on a loop boundary belongs to the loop that ends there.
        private int LoopIndex(float p, float d)
        {
            int k = p <= 0f ? 0 : (int)Math.Ceiling(p / d) - 1;
            if (loops >= 0 && k >= loops) k = loops - 1;
            return Math.Max(k, 0);
        }

        // Moves the whole time from one point to another, loop by loop; crossing a Restart loop boundary
        // snaps the timeline back to its start (or end, when moving backwards).
        private void Move(float from, float to, float d)
        {
            int k0 = LoopIndex(from, d);
            int k1 = LoopIndex(to, d);
            int step = to > from ? 1 : -1;
            for (int k = k0; !killed; k += step)
            {
                float a = k == k0 ? Math.Min(from - k * d, d) : (step > 0 ? 0f : d);
                float b = k == k1 ? Math.Min(to - k * d, d) : (step > 0 ? d : 0f);
                bool back = loopType == LoopType.Yoyo && (k & 1) == 1;
                if (k != k0 && loopType == LoopType.Restart) MoveLocal(step > 0 ? d : 0f, step > 0 ? 0f : d);
                MoveLocal(back ? d - a : a, back ? d - b : b);
                if (k == k1) break;
            }
        }

        // Moves the timeline from a to b (both within one loop): every nested tween whose span the move
        // crosses is set to its matching time, in timeline order (reverse order when moving backwards).
        private void MoveLocal(float a, float b)
        {
            bool forward = b >= a;
            float lo = Math.Min(a, b), hi = Math.Max(a, b);
            int n = items.Count;
            for (int j = 0; j < n && !killed; j++)
            {
                Item i = items[forward ? j : n - 1 - j];
                Tween t = i.tween;
                float len = Length(t);
                if (i.start + len < lo || i.start > hi || t.TargetDestroyed) continue;
                float time = Math.Clamp(b - i.start, 0f, len);
                bool reachesEnd = forward && time >= len && (!t.started || t.position < len);
                t.Goto(time);
                if (reachesEnd && t.onComplete != null) t.onComplete();
            }
        }
    }
}
