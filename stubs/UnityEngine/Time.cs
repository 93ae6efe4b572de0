// Stand-in for UnityEngine.Time: frame times advanced by Engine.Frame (scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        static float levelLoadTime;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        internal static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unlike Unity, this stub never caps a long frame at Time.maximumDeltaTime, so
            // deltaTime can be any size.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            levelLoadTime = 0f;
            frameCount = 0;
        }
    }
}
