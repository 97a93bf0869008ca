// Stand-in for DOTween's DOTween class (DG.Tweening): Init, To and Sequence, plus the manager that runs
// every tween on the engine's frames through a hidden persistent object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Nothing to configure here: recycling, safe mode and logging have no effect. Creates the updater.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            TweenManager.EnsureUpdater();
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(Tweens.Vector3Tween(null, getter, setter, endValue, duration));
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }
    }

    // The top-level tweens (nested ones belong to their sequence) and their frame update.
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Updater updater;

        static TweenManager()
        {
            Engine.OnReset += Reset;
        }

        private static void Reset()
        {
            tweens.Clear();
            updater = null;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            EnsureUpdater();
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void EnsureUpdater()
        {
            if (updater != null) return;
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<Updater>();
        }

        // Top-level tweens on the given target, for DOKill/DORewind.
        internal static List<Tween> OnTarget(object target)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in tweens)
            {
                if (ReferenceEquals(t.target, target)) found.Add(t);
            }
            return found;
        }

        // Advances every playing tween by one frame; tweens created meanwhile start next frame.
        internal static void Update()
        {
            if (tweens.Count == 0) return;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.paused) continue;
                if (t.TargetDestroyed)
                {
                    t.killed = true;
                    Remove(t);
                    continue;
                }
                t.Step(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        // The hidden component whose Update drives the tweens.
        internal sealed class Updater : MonoBehaviour
        {
            private void Update()
            {
                if (this == updater) TweenManager.Update();
            }
        }
    }
}
