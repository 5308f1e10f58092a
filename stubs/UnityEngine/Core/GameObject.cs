// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    /// <summary>
    /// Unlike Unity, GetComponent here can add a component: on a placeholder object, asking for a
    /// missing engine component type that is not a Transform (RectTransform excepted) creates and
    /// returns it, where Unity returns null.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal bool m_InScene;
        internal bool m_Placeholder;
        internal bool m_DontDestroy;
        internal Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, false) { }
        internal GameObject(string name, bool inScene, bool rect)
        {
            m_Name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            AttachRaw(m_Transform);
            if (inScene) EngineLoop.Register(this);
        }

        internal void AttachRaw(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_InScene || m_Destroyed) return false;
                for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        /// <summary>
        /// Any string is accepted here, where Unity rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>
        /// Any int is stored here, where Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now) EngineLoop.Activate(this);
                else EngineLoop.Deactivate(this);
            }
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            bool rootOnly = name.StartsWith("/");
            foreach (var go in EngineLoop.s_Objects.ToArray())
            {
                if (!go.activeInHierarchy || go.m_Name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = (object)t != null && t.m_GameObject.m_Name == parts[i];
                }
                if (ok && (!rootOnly || (object)t.m_Parent == null)) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.s_Objects.Where(g => g.activeInHierarchy && g.m_Tag == tag).ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (m_Destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) return ToRect();
                return type.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: " + type.Name + " cannot be added");
                return null;
            }
            foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(a.m_Type0) is null) AddComponent(a.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            AttachRaw(c);
            if (m_InScene) EngineLoop.Register(c);
            if (activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        RectTransform ToRect()
        {
            var old = m_Transform;
            var rt = new RectTransform();
            rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent; rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if ((object)old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_GameObject = this;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            if (m_InScene) EngineLoop.Register(rt);
            return rt;
        }

        internal Type CanMake(Type type)
        {
            if (!m_Placeholder || type.Assembly != typeof(Object).Assembly || !typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(RectTransform)) return type;
            return typeof(Transform).IsAssignableFrom(type) ? null : EngineLoop.Concrete(type);
        }

        internal Component Find(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            Type make = c is null ? CanMake(type) : null;
            if (make != null) c = AddComponent(make);
            return c;
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Walk(includeInactive))
            {
                Component c = go.Find(type);
                if (!(c is null)) return c;
            }
            // As with GetComponent, a placeholder can get a missing engine component added here,
            // while Unity's GetComponentInChildren only returns null when nothing matches.
            Type make = CanMake(type);
            return make != null ? AddComponent(make) : null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                if (m_InScene && !t.m_GameObject.activeInHierarchy) continue;
                Component c = t.m_GameObject.Find(type);
                if (!(c is null)) return c;
            }
            return null;
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && m_InScene && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in m_Transform.m_Children.ToArray())
                if (!ch.m_GameObject.m_Destroyed && (includeInactive || !m_InScene || ch.m_GameObject.m_ActiveSelf))
                    foreach (var g in ch.m_GameObject.Walk(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName) { if (!EngineLoop.SendTo(this, methodName, null)) Debug.LogError("SendMessage " + methodName + " has no receiver!"); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                any |= EngineLoop.SendTo(t.m_GameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
