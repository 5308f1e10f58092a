// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine not available here): text files under Assets/Resources, blank placeholder prefabs otherwise.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (s_Cache.TryGetValue(path, out Object o) && o) return o;
            string root = Path.Combine(Application.dataPath, "Resources", path);
            string file = new[] { ".txt", ".json", ".bytes", ".xml", ".csv" }.Select(e => root + e).FirstOrDefault(File.Exists);
            // A path with no matching text file gives a blank placeholder GameObject here, where
            // Unity returns null.
            o = file != null ? new TextAsset(File.ReadAllBytes(file)) : (Object)new GameObject(path, false, false) { m_Placeholder = true };
            o.m_Name = Path.GetFileName(path);
            return s_Cache[path] = o;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>
        /// Nothing is unloaded here and the operation is already finished, while Unity frees unused
        /// assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Progress = 1f }; }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var all = new List<Object>();
            var assets = s_Cache.Values.OfType<GameObject>().Where(g => g).SelectMany(g => g.Walk(true));
            foreach (var go in EngineLoop.s_Objects.Concat(assets))
            {
                all.Add(go);
                all.AddRange(go.m_Components.Where(c => !c.m_Destroyed));
            }
            all.AddRange(s_Cache.Values.Where(x => !(x is GameObject) && x));
            return all.OfType<T>().Distinct().ToArray();
        }
    }
}
