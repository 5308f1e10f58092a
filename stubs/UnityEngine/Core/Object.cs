// Stand-in for Unity's UnityEngine.Object (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        readonly int m_InstanceID = ++s_NextId;

        public string name
        {
            get { return this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_InstanceID; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other is null && m_Destroyed); }
        public override int GetHashCode() { return m_InstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.m_Destroyed, yNull = y is null || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.m_Destroyed; }

        internal static bool Alive(Object o) { return !(o is null) && !o.m_Destroyed; }

        public static void Destroy(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            EngineLoop.s_Destroys.Add(obj); // at the end of the frame
        }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (Alive(go)) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in EngineLoop.s_Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            var array = (Object[])Array.CreateInstance(type, list.Count);
            list.CopyTo(array);
            return array;
        }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent); }

        static T Clone<T>(T original, Transform parent) where T : Object
        {
            // On a clone made here, MemberwiseClone also copies the readonly m_InstanceID, so
            // GetInstanceID returns the original's ID, where Unity gives every new object its own
            // ID. Reference fields such as lists stay shared with the original, while Unity's copy
            // goes through serialization and duplicates serialized data.
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if ((object)src == null)
            {
                var loose = (Object)((Object)original).MemberwiseClone();
                loose.m_Name = original.m_Name + "(Clone)";
                return (T)loose;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copier.CopyTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) Copier.CopyFields(sc, (Component)pair.Value, map);
                else if (pair.Key is RectTransform srt) Copier.CopyFields(srt, (Component)pair.Value, map);
            copy.m_Name = src.m_Name + "(Clone)";
            Transform ct = copy.transform, st = src.transform;
            if ((object)parent != null) ct.SetParentRaw(parent);
            else { ct.m_LocalPosition = st.position; ct.m_LocalRotation = st.rotation; }
            bool inScene = (object)parent == null || parent.m_GameObject.m_InScene;
            if (inScene) EngineLoop.Register(copy);
            if (copy.activeInHierarchy) EngineLoop.Activate(copy);
            return (T)map[original];
        }
    }

    static class Copier
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Engine = typeof(Object).Assembly;

        internal static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, false, src.transform is RectTransform);
            go.m_ActiveSelf = src.m_ActiveSelf; go.m_Tag = src.m_Tag; go.m_Layer = src.m_Layer; go.m_Placeholder = src.m_Placeholder;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, s = src.transform;
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                if (c is Collider col) ((Collider)nc).m_Enabled = col.m_Enabled;
                go.AttachRaw(nc);
                map[c] = nc;
            }
            foreach (var child in s.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                CopyTree(child.m_GameObject, map).transform.SetParentRaw(t);
            }
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.DeclaringType.Assembly == Engine) return !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false);
            return EngineLoop.IsSerialized(f);
        }

        static bool Stop(Type t)
        {
            return t == null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); !Stop(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (!Serialized(f)) continue;
                    bool engine = f.DeclaringType.Assembly == Engine;
                    object v = f.GetValue(src);
                    if (CopyValue(v, map, engine, depth, out object nv)) f.SetValue(dst, nv);
                }
        }

        static bool CopyValue(object v, Dictionary<object, object> map, bool engine, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
            if (v is Delegate) { result = null; return engine; }
            Type type = v.GetType();
            if (type.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), map, engine, depth + 1, out object e); na.SetValue(e, i); }
                result = na; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                if (!typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0]))
                    foreach (var e in (IList)v) { CopyValue(e, map, engine, depth + 1, out object ne); nl.Add(ne); }
                result = nl; return true;
            }
            // The copy gets a fresh, empty event, so persistent listeners on the original are
            // lost, whereas Unity's Instantiate copies a UnityEvent's serialized persistent calls.
            if (v is Events.UnityEventBase) { result = Activator.CreateInstance(type, true); return true; }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace?.StartsWith("System") != true && depth < 8)
            {
                object n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, map, depth + 1);
                result = n; return true;
            }
            return engine;
        }
    }
}
