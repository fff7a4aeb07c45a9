// Stand-in for UnityEngine.Time (Unity engine): frame times advanced by the PlayerLoop (timeScale applied).
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static double s_time;
        private static double s_unscaledTime;
        private static double s_fixedTime;
        private static double s_realtime;
        private static float s_deltaTime;
        private static float s_unscaledDeltaTime;
        private static float s_smoothDeltaTime;
        private static float s_fixedDeltaTime = 0.02f;
        private static float s_timeScale = 1f;
        private static bool s_inFixedStep;

        public static float time => (float)(s_inFixedStep ? s_fixedTime : s_time);
        public static double timeAsDouble => s_time;
        public static float deltaTime => s_inFixedStep ? s_fixedDeltaTime : s_deltaTime;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        public static float smoothDeltaTime => s_smoothDeltaTime;
        public static double fixedTimeAsDouble => s_fixedTime;
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        /// <summary>Seconds since start: the loop's own clock when frames have a fixed delta, else the real clock.</summary>
        public static float realtimeSinceStartup => (float)realtimeSinceStartupAsDouble;

        /// <summary>
        /// With a positive PlayerLoop.FrameDelta, this value moves only when a frame begins and
        /// holds still within a frame, unlike Unity, where it reads the real clock on every call.
        /// </summary>
        public static double realtimeSinceStartupAsDouble => PlayerLoop.FrameDelta > 0f ? s_realtime : PlayerLoop.RealClock;

        public static float fixedDeltaTime
        {
            get => s_fixedDeltaTime;
            set => s_fixedDeltaTime = Math.Max(value, 0.0001f);
        }

        public static float timeScale
        {
            get => s_timeScale;
            set
            {
                if (value < 0f) throw new ArgumentException("Time.timeScale must be positive.");
                s_timeScale = value;
            }
        }

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            s_unscaledDeltaTime = unscaledDelta;
            s_unscaledTime += unscaledDelta;
            s_realtime += unscaledDelta;
            s_deltaTime = Math.Min(unscaledDelta, maximumDeltaTime) * s_timeScale;
            s_time += s_deltaTime;
            s_smoothDeltaTime = frameCount == 1 ? s_deltaTime : s_smoothDeltaTime + (s_deltaTime - s_smoothDeltaTime) * 0.2f;
        }

        internal static void BeginFixedStep(float step)
        {
            s_fixedTime += step;
            s_inFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            s_inFixedStep = false;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_fixedTime = 0;
            s_realtime = 0;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_smoothDeltaTime = 0f;
            s_fixedDeltaTime = 0.02f;
            s_timeScale = 1f;
            s_inFixedStep = false;
            frameCount = 0;
        }
    }
}
