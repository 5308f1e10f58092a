// Stand-in for Unity's UnityEngine.Debug (engine not available here): log lines go to EngineLoop.Log and the console.
using System;

namespace UnityEngine
{
    public class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        public static void Log(object message) { EngineLoop.Write(Text(message)); }
        public static void LogWarning(object message) { EngineLoop.Write("WARNING: " + Text(message)); }
        public static void LogError(object message) { EngineLoop.Write("ERROR: " + Text(message)); }
        public static void LogException(Exception exception) { EngineLoop.LogException(exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
