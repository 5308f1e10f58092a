// Stand-in for Unity's UnityEngine.Application and Screen (engine not available here).
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        static string s_DataPath;
        internal static bool s_CancelQuit;

        public static string dataPath
        {
            get
            {
                if (s_DataPath != null) return s_DataPath;
                for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets"))) return s_DataPath = Path.Combine(d.FullName, "src", "Assets").Replace('\\', '/');
                return s_DataPath = Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets").Replace('\\', '/');
            }
            set { s_DataPath = value; }
        }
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
