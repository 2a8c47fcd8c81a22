// Stand-in for UnityEngine (Time: simulated game time, never the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        static float unscaled;
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Inside FixedUpdate Unity returns fixedDeltaTime; this stub always returns frame time
        /// times timeScale.
        /// </summary>
        public static float deltaTime { get { return EngineLoop.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return EngineLoop.FrameTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledTime { get { return unscaled; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;

        internal static void Advance(float dt) { unscaled += dt; time += dt * timeScale; }
        internal static void ResetClock() { unscaled = 0; time = 0; timeScale = 1f; levelLoadTime = 0; }
    }
}
