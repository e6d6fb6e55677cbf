// Stand-in for the Unity engine (UnityEngine.Time): time that advances a fixed step a frame.
namespace UnityEngine
{
    /// <summary>Frame time, set by the frame loop.</summary>
    public static class Time
    {
        private static float scale = 1f;
        private static float levelLoadTime;
        internal static bool inFixedStep;

        public static float time { get; private set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : unscaledDeltaTime * scale; }
        }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup
        {
            // This changes only between frames here, unlike Unity's wall clock.
            get { return unscaledTime; }
        }

        public static double realtimeSinceStartupAsDouble
        {
            get { return unscaledTime; }
        }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            time += step * scale;
            // This equals time here, while in Unity fixedTime advances in steps of fixedDeltaTime.
            fixedTime = time;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }

        internal static void ResetInternal()
        {
            time = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            fixedTime = 0f;
            levelLoadTime = 0f;
            scale = 1f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
