// Stand-in for the Unity engine: Time, advanced by a fixed frame step that the host sets, so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        static float frameTime, unscaled, delta, unscaledDelta, levelLoadTime;
        static bool inFixed;

        // Seconds of one frame (real time); the host sets it.
        internal static float FrameStep = 1f / 30f;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float time { get { return inFixed ? fixedTime : frameTime; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float unscaledTime { get { return unscaled; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float realtimeSinceStartup { get { return unscaled; } }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDelta = FrameStep;
            unscaled += FrameStep;
            delta = FrameStep * timeScale;
            frameTime += delta;
        }
        internal static void BeginFixed() { fixedTime += fixedDeltaTime; inFixed = true; }
        internal static void EndFixed() { inFixed = false; }
        internal static void LevelLoaded() { levelLoadTime = frameTime; }
        // A new session starts its clock at zero, so runs repeat.
        internal static void Reset()
        {
            frameTime = unscaled = delta = unscaledDelta = fixedTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
