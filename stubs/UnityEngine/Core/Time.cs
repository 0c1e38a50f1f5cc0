// Stand-in for UnityEngine.Time, driven by PlayerLoop.RunFrame: every frame is PlayerLoop.FrameStep
// of unscaled time, so the clock (realtimeSinceStartup too) is deterministic.
namespace UnityEngine
{
    public static class Time
    {
        static double now, unscaledNow, fixedTimeValue, levelLoadTime;
        static float delta, unscaledDelta, smoothDelta, timeScaleValue = 1f, fixedDelta = 0.02f;
        static bool inFixedStep;

        public static float time { get { return (float)(inFixedStep ? fixedTimeValue : now); } }
        public static double timeAsDouble { get { return inFixedStep ? fixedTimeValue : now; } }
        public static float deltaTime { get { return inFixedStep ? fixedDelta : delta; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static double unscaledTimeAsDouble { get { return unscaledNow; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static double realtimeSinceStartupAsDouble { get { return unscaledNow; } }
        public static float smoothDeltaTime { get { return smoothDelta; } }
        public static float fixedTime { get { return (float)fixedTimeValue; } }
        internal static double fixedTimeAsDouble { get { return fixedTimeValue; } }
        public static float fixedUnscaledDeltaTime { get { return timeScaleValue > 0f ? fixedDelta / timeScaleValue : fixedDelta; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelLoadTime); } }
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get { return inFixedStep; } }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float timeScale
        {
            get { return timeScaleValue; }
            // Here a negative value becomes 0 and there is no upper limit; Unity reports values
            // outside 0 to 100 as out of range instead.
            set { timeScaleValue = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = value > 0.0001f ? value : 0.0001f; }
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDelta = step;
            delta = System.Math.Min(step, maximumDeltaTime) * timeScaleValue;
            unscaledNow += step;
            now += delta;
            smoothDelta = frameCount == 1 ? delta : smoothDelta + (delta - smoothDelta) * 0.2f;
        }

        internal static void BeginFixedStep() { fixedTimeValue += fixedDelta; inFixedStep = true; }
        internal static void EndFixedStep() { inFixedStep = false; }
        internal static void LevelLoaded() { levelLoadTime = now; }

        internal static void Reset()
        {
            now = unscaledNow = fixedTimeValue = levelLoadTime = 0;
            delta = unscaledDelta = smoothDelta = 0f;
            timeScaleValue = 1f;
            fixedDelta = 0.02f;
            inFixedStep = false;
            frameCount = 0;
        }
    }
}
