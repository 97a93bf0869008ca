// Stand-in for Unity's animation (UnityEngine): legacy Animation with named clips that only move a playhead
// (and send their events), AnimationState, AnimationClip made by the host, and an Animator that keeps parameters
// and answers them with host-given reactions in place of a state machine's animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank clip: a length, whether it loops, and events that send a message to the animated object.
    public class AnimationClip : Object
    {
        internal readonly List<(float time, string function, object argument)> events =
            new List<(float time, string function, object argument)>();

        // Seconds.
        public float length { get; }

        public bool isLooping { get; }

        public AnimationClip(string name, float length, bool loop = false)
        {
            this.name = name;
            this.length = length;
            isLooping = loop;
        }

        // Host: when the playhead crosses time, gameObject.SendMessage(function[, argument]).
        public void AddEvent(float time, string function, object argument = null)
        {
            events.Add((time, function, argument));
        }
    }

    // One clip's playback on an Animation. Serializable so Instantiate gives each copy its own state.
    [Serializable]
    public sealed class AnimationState
    {
        [SerializeField] internal string stateName;
        [SerializeField] internal AnimationClip clip;
        [SerializeField] internal bool playing;
        [SerializeField] internal bool fresh;
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private float m_Time;

        public float speed
        {
            get => m_Speed;
            set => m_Speed = value;
        }

        public float time
        {
            get => m_Time;
            set
            {
                m_Time = value;
                fresh = true;
            }
        }

        public float length => clip.length;
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] private List<AnimationState> states = new List<AnimationState>();

        // The state of that name, or null.
        public AnimationState this[string name] => states.Find(s => s.stateName == name);

        public bool isPlaying => states.Exists(s => s.playing);

        // Host: adds (or replaces) a clip under a state name. The first clip added is the default one Play() plays.
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.stateName == newName);
            states.Add(new AnimationState { stateName = newName, clip = clip });
        }

        public bool Play()
        {
            return states.Count > 0 && Play(states[0].stateName);
        }

        // Stops the other clips; a clip already playing goes on from where it is (Unity's PlayMode.StopSameLayer).
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState other in states)
            {
                if (other != state && other.playing)
                {
                    Halt(other);
                }
            }
            if (!state.playing)
            {
                state.playing = true;
                state.fresh = true;
            }
            return true;
        }

        public void Rewind(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.time = 0f;
            }
        }

        // Stopping also rewinds, as in Unity.
        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                Halt(state);
            }
        }

        private static void Halt(AnimationState state)
        {
            state.playing = false;
            state.time = 0f;
        }

        // Playheads advance by scaled time times speed. A clip that is not looping stops at its end (and its time
        // goes back to 0, Unity's WrapMode.Once) or, playing backwards, at 0. Events are sent after all moves.
        private void Update()
        {
            List<(string function, object argument)> due = new List<(string function, object argument)>();
            foreach (AnimationState state in states)
            {
                if (state.playing)
                {
                    Advance(state, Time.deltaTime * state.speed, due);
                }
            }
            foreach ((string function, object argument) in due)
            {
                if (argument == null)
                {
                    gameObject.SendMessage(function);
                }
                else
                {
                    gameObject.SendMessage(function, argument);
                }
            }
        }

        private static void Advance(AnimationState state, float delta, List<(string, object)> due)
        {
            float length = state.clip.length;
            float from = state.time;
            float to = from + delta;
            bool inclusive = state.fresh;
            state.fresh = false;
            if (state.clip.isLooping && length > 0f)
            {
                while (to > length)
                {
                    Collect(state.clip, from, length, inclusive, due);
                    from = 0f;
                    to -= length;
                    inclusive = true;
                }
                while (to < 0f)
                {
                    Collect(state.clip, from, 0f, inclusive, due);
                    from = length;
                    to += length;
                    inclusive = true;
                }
                Collect(state.clip, from, to, inclusive, due);
                state.time = to;
                state.fresh = false;
                return;
            }
            bool ended = to >= length && delta > 0f || to <= 0f && delta < 0f || length <= 0f;
            to = Mathf.Clamp(to, 0f, length);
            Collect(state.clip, from, to, inclusive, due);
            if (ended)
            {
                Halt(state);
            }
            else
            {
                state.time = to;
            }
            state.fresh = false;
        }

        // Events between from and to, in playing order; from itself only counts when inclusive (a fresh start).
        private static void Collect(AnimationClip clip, float from, float to, bool inclusive, List<(string, object)> due)
        {
            List<(float time, string function, object argument)> crossed = clip.events.FindAll(e =>
                from <= to
                    ? (e.time > from || inclusive && e.time == from) && e.time <= to
                    : (e.time < from || inclusive && e.time == from) && e.time >= to);
            crossed.Sort((a, b) => from <= to ? a.time.CompareTo(b.time) : b.time.CompareTo(a.time));
            foreach ((float _, string function, object argument) in crossed)
            {
                due.Add((function, argument));
            }
        }
    }

    public sealed class Animator : Behaviour
    {
        // Host-given: when parameter is set (a trigger, or a bool to value; when < 0: any value), message is sent
        // to this object after delay seconds of scaled time.
        [Serializable]
        private class Reaction
        {
            public string parameter;
            public int when;
            public string message;
            public float delay;
        }

        [SerializeField] private List<Reaction> reactions = new List<Reaction>();
        private Dictionary<string, bool> bools;
        private List<(string message, float remaining)> pending;

        public void SetTrigger(string name)
        {
            React(name, -1);
        }

        public void SetBool(string name, bool value)
        {
            (bools ??= new Dictionary<string, bool>())[name] = value;
            React(name, value ? 1 : 0);
        }

        public bool GetBool(string name)
        {
            return bools != null && bools.TryGetValue(name, out bool value) && value;
        }

        // Host: a trigger, or a bool set to any value, sends message after delay.
        public void AddReaction(string parameter, string message, float delay)
        {
            reactions.Add(new Reaction { parameter = parameter, when = -1, message = message, delay = delay });
        }

        // Host: a bool set to value (changed or not) sends message after delay.
        public void AddReaction(string parameter, bool value, string message, float delay)
        {
            reactions.Add(new Reaction { parameter = parameter, when = value ? 1 : 0, message = message, delay = delay });
        }

        private void React(string parameter, int value)
        {
            foreach (Reaction reaction in reactions)
            {
                if (reaction.parameter == parameter && (reaction.when < 0 || reaction.when == value))
                {
                    (pending ??= new List<(string message, float remaining)>()).Add((reaction.message, reaction.delay));
                }
            }
        }

        // Due messages go out in the order they were queued; a message that disables this object drops the rest.
        private void Update()
        {
            if (pending == null || pending.Count == 0)
            {
                return;
            }
            List<(string message, float remaining)> queued = pending;
            pending = new List<(string message, float remaining)>();
            List<string> due = new List<string>();
            foreach ((string message, float remaining) in queued)
            {
                float left = remaining - Time.deltaTime;
                if (left <= 0f)
                {
                    due.Add(message);
                }
                else
                {
                    pending.Add((message, left));
                }
            }
            foreach (string message in due)
            {
                if (!isActiveAndEnabled)
                {
                    break;
                }
                gameObject.SendMessage(message);
            }
        }

        // Unity resets an Animator that is disabled: nothing queued survives.
        private void OnDisable()
        {
            pending = null;
        }
    }
}
