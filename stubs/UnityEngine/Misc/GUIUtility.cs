// Stand-in for Unity's UnityEngine.GUIUtility: systemCopyBuffer stands for the system clipboard, kept in memory (engine not available here).
namespace UnityEngine
{
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
