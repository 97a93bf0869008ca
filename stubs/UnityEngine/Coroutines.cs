// Stand-in for Unity's coroutines (UnityEngine): YieldInstruction, WaitForSeconds (scaled time),
// WaitForEndOfFrame, AsyncOperation, Coroutine, and the scheduler the frame loop runs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a list of running coroutines: Start runs a routine to its first yield, Schedule turns
    /// the yielded value into a wait, and the frame loop's RunFrame and RunEndOfFrame resume each
    /// coroutine whose wait is over, at most once per pass, then drop the finished ones. The Stop
    /// methods only mark a coroutine done, and it leaves the list at the end of the next pass.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unity's AsyncOperation also has a completed event, allowSceneActivation and priority; this
    /// stub has only isDone and progress, which only the engine sets.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Child, Operation }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string method;
        // Finished or stopped.
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal long phase;
        internal double until;
        internal Coroutine child;
        internal AsyncOperation operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.routine = routine;
            this.method = method;
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        // Counts scheduler passes, so a coroutine resumes at most once per pass.
        private static long phase;

        internal static void Reset()
        {
            running.Clear();
        }

        // Runs the routine to its first yield at once. Null (with a warning) when the object is inactive, as in Unity.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            GameObject g = owner.gameObject;
            if (owner.destroyed || g.isAsset || !g.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, method);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
        }

        // Every coroutine of that behaviour, or only those started by that method name.
        internal static void StopAll(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner) && (method == null || co.method == method))
                {
                    co.done = true;
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner) && ReferenceEquals(co.routine, routine))
                {
                    co.done = true;
                }
            }
        }

        // Before Update: the waits on a frame, on time, on another coroutine and on an AsyncOperation.
        internal static void RunFrame()
        {
            Run(false);
        }

        internal static void RunEndOfFrame()
        {
            Run(true);
        }

        private static void Run(bool endOfFrame)
        {
            long current = ++phase;
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.phase < current && Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            running.RemoveAll(co => co.done);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.wait)
            {
                case Coroutine.Wait.EndOfFrame:
                    return endOfFrame;
                case Coroutine.Wait.Frame:
                    return !endOfFrame && co.frame < Time.frameCount;
                case Coroutine.Wait.Seconds:
                    return !endOfFrame && co.frame < Time.frameCount && Time.FrameTime + 1e-6 >= co.until;
                case Coroutine.Wait.Child:
                    return !endOfFrame && co.child.done;
                default:
                    return !endOfFrame && co.operation.isDone;
            }
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.ReportException(e, co.owner, co.owner.GetType().Name + " coroutine " + (co.method ?? co.routine.GetType().Name));
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            Schedule(co, co.routine.Current);
        }

        // A coroutine waiting for this one goes on at once.
        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine waiting in running.ToArray())
            {
                if (!waiting.done && waiting.wait == Coroutine.Wait.Child && ReferenceEquals(waiting.child, co))
                {
                    Advance(waiting);
                }
            }
        }

        private static void Schedule(Coroutine co, object yielded)
        {
            co.phase = phase;
            co.frame = Time.frameCount;
            co.wait = Coroutine.Wait.Frame;
            switch (yielded)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.Wait.Seconds;
                    co.until = Time.FrameTime + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.wait = Coroutine.Wait.EndOfFrame;
                    break;
                case Coroutine child:
                    WaitFor(co, child);
                    break;
                case AsyncOperation operation:
                    if (!operation.isDone)
                    {
                        co.wait = Coroutine.Wait.Operation;
                        co.operation = operation;
                    }
                    break;
                case IEnumerator nested:
                    WaitFor(co, Start(co.owner, nested, null));
                    break;
            }
        }

        // A child already finished (or not started) lets the parent go on next frame.
        private static void WaitFor(Coroutine co, Coroutine child)
        {
            if (child != null && !child.done)
            {
                co.wait = Coroutine.Wait.Child;
                co.child = child;
            }
        }
    }
}
