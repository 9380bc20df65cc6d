// Stand-in for Unity: Time, the game clock advanced by Engine.Frame.
namespace UnityEngine
{
    public sealed class Time
    {
        static float s_time;
        static float s_deltaTime;
        static float s_unscaledDeltaTime;
        static float s_realtime;
        static float s_levelLoadTime;
        static int s_frameCount;
        static float s_timeScale = 1f;

        public static float time { get { return s_time; } }
        public static float deltaTime { get { return s_deltaTime; } }
        /// <summary>
        /// In this stub smoothDeltaTime is just the current frame's deltaTime, unlike Unity, which
        /// smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float unscaledTime { get { return s_realtime; } }
        public static float realtimeSinceStartup { get { return s_realtime; } }
        public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float dt)
        {
            s_frameCount++;
            s_unscaledDeltaTime = dt;
            s_realtime += dt;
            s_deltaTime = dt * s_timeScale;
            s_time += s_deltaTime;
        }

        internal static void LevelWasLoaded()
        {
            s_levelLoadTime = s_time;
        }

        internal static void Reset()
        {
            s_time = 0f;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_realtime = 0f;
            s_levelLoadTime = 0f;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
