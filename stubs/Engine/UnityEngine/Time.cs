// Stand-in for the Unity engine (UnityEngine.Time): simulated time advanced by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// smoothDeltaTime is just deltaTime and fixedTime just time here, while Unity smooths the
        /// first and steps the second by fixedDeltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 1f / 30f;
        public static float fixedTime { get { return time; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        /// <summary>Unscaled simulated time, so that runs repeat exactly.</summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        internal static float levelLoadTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0; deltaTime = 0; unscaledTime = 0; unscaledDeltaTime = 0; frameCount = 0; scale = 1f; levelLoadTime = 0;
        }
    }
}
