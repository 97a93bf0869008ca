// Stand-in for Unity's Time (UnityEngine): every frame is 1/60 s of real time; game time is scaled by
// timeScale; FixedUpdate steps of fixedDeltaTime follow scaled time, and inside them time/deltaTime are the
// fixed step's, as in Unity.
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static double frameTime;
        private static double fixedTime;
        private static double realTime;
        private static float frameDelta;
        private static float unscaledDelta;
        private static float scale = 1f;
        private static float fixedDelta = 0.02f;
        private static bool inFixedStep;
        private static int frames;

        public static float time => (float)(inFixedStep ? fixedTime : frameTime);

        public static float deltaTime => inFixedStep ? fixedDelta : frameDelta;

        public static float unscaledDeltaTime => unscaledDelta;

        public static float realtimeSinceStartup => (float)realTime;

        internal static int frameCount => frames;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = Math.Max(0.0001f, value); }
        }

        // The frame's scaled time, also during FixedUpdate (coroutine and Destroy timers use it).
        internal static double FrameTime => frameTime;

        internal static void Reset()
        {
            frameTime = fixedTime = realTime = 0;
            frameDelta = unscaledDelta = 0f;
            scale = 1f;
            fixedDelta = 0.02f;
            inFixedStep = false;
            frames = 0;
        }

        internal static void BeginFrame()
        {
            frames++;
            unscaledDelta = Engine.FrameDuration;
            frameDelta = unscaledDelta * scale;
            frameTime += frameDelta;
            realTime += Engine.FrameDuration;
        }

        // True while another fixed step fits in the scaled time elapsed; then time is the step's.
        internal static bool BeginFixedStep()
        {
            if (fixedTime + fixedDelta > frameTime + 1e-6)
            {
                inFixedStep = false;
                return false;
            }
            fixedTime += fixedDelta;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps()
        {
            inFixedStep = false;
        }
    }
}
