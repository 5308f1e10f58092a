// Stand-in for Unity's UnityEngine.Application and Screen (engine not available here).

namespace UnityEngine
{
    public class Application
    {
        internal static bool s_CancelQuit;

        /// <summary>Stand-in: set by the player or a test.</summary>
        public static string dataPath { get; set; }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        /// <summary>Stand-in state: set by Quit (unless an OnApplicationQuit called CancelQuit).</summary>
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            s_CancelQuit = false;
            EngineLoop.Quit();
            if (s_CancelQuit) isQuitting = false;
        }
        public static void CancelQuit() { s_CancelQuit = true; }
    }

    public class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
