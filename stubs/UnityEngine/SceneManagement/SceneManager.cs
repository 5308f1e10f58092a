// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager and LoadSceneMode (engine not available here): no scenes are written; the player rebuilds the start scene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public class SceneManager
    {
        /// <summary>Stand-in hook: rebuilds a scene by name after LoadScene cleared the old one (set by the player; may be null).</summary>
        public static Action<string> sceneBuilder;

        public static void LoadScene(string sceneName) { EngineLoop.s_PendingScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Later(mode == LoadSceneMode.Single ? () => { EngineLoop.s_PendingScene = sceneName; } : (Action)null);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Later(null); }

        static AsyncOperation Later(Action done)
        {
            var op = new AsyncOperation { m_DoneFrame = Time.frameCount + 2 };
            EngineLoop.s_AsyncOps.Add(new System.Collections.Generic.KeyValuePair<AsyncOperation, Action>(op, done));
            return op;
        }
    }
}
