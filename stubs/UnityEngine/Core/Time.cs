// Stand-in for Unity's UnityEngine.Time (engine not available here); advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }

        /// <summary>
        /// Only the given dt moves the clock, while Unity measures real frame time.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += dt;
            timeSinceLevelLoad += dt;
        }
        internal static void ResetAll() { deltaTime = 0f; time = 0f; timeSinceLevelLoad = 0f; frameCount = 0; }
    }
}
