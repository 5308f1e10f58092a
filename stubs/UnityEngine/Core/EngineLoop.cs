// Stand-in for Unity's player loop (engine not available here): the stand-in's own driver; Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static List<string> Log = new List<string>();
        public static bool Echo = true;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<Object> s_Destroys = new List<Object>();
        internal static readonly List<KeyValuePair<AsyncOperation, Action>> s_AsyncOps = new List<KeyValuePair<AsyncOperation, Action>>();
        internal static string s_PendingScene;
        static bool s_InFrame, s_EndPhase;
        static GameObject s_MouseOver, s_MouseDown;
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        static string s_LastLine;
        static int s_Repeats;

        /// <summary>
        /// Log keeps every line; with Echo on, repeats of the previous line are counted instead of
        /// printed, and Flush prints the count.
        /// </summary>
        internal static void Write(string line)
        {
            Log.Add(line);
            if (!Echo) return;
            if (line == s_LastLine) { s_Repeats++; return; }
            Flush();
            s_LastLine = line;
            Console.Out.WriteLine(line);
        }

        /// <summary>Stand-in driver: prints the count of identical log lines held back from the console.</summary>
        public static void Flush()
        {
            if (s_Repeats > 0) Console.Out.WriteLine("  (repeated " + s_Repeats + " more times)");
            s_Repeats = 0;
            s_LastLine = null;
        }

        /// <summary>
        /// Unity keeps the full stack trace; here only the type, message and first frame are
        /// logged, after unwrapping the reflection wrapper around exceptions thrown by invoked
        /// methods.
        /// </summary>
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string frame = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
            Write("ERROR: " + e.GetType().Name + ": " + e.Message + (frame.Length > 0 ? " (" + frame + ")" : ""));
        }

        // ---- scene bookkeeping ----
        internal static void Register(GameObject go)
        {
            foreach (var g in go.Walk(true))
            {
                if (g.m_InScene) continue;
                g.m_InScene = true;
                s_Objects.Add(g);
                foreach (var c in g.m_Components) Register(c);
            }
        }
        internal static void Register(Component c) { if (!s_Components.Contains(c)) s_Components.Add(c); }

        /// <summary>Stand-in driver: the scene's root objects, active or not.</summary>
        public static GameObject[] Roots() { return s_Objects.Where(g => (object)g.m_Transform.m_Parent == null && !g.m_Destroyed).ToArray(); }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return s_Methods[key] = m;
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, 0);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartRoutine(mb, e);
            }
            catch (Exception e) { LogException(e); }
        }

        internal static bool SendTo(GameObject go, string message, object value)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), message, 1);
                object[] args = null;
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) args = new[] { value };
                else m = FindMethod(c.GetType(), message, 0);
                if (m == null) continue;
                any = true;
                try { m.Invoke(c, args); } catch (Exception e) { LogException(e); }
            }
            return any;
        }

        internal static void Wake(Component c)
        {
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            if (!c.m_Awoken) { c.m_Awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.m_Enabled && !b.m_EnabledCalled && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
            {
                b.m_EnabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var g in go.Walk(false).ToArray())
                foreach (var c in g.m_Components.ToArray()) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in go.Walk(true).ToArray())
                foreach (var c in g.m_Components.ToArray())
                    if (c is Behaviour b && b.m_EnabledCalled)
                    {
                        b.m_EnabledCalled = false;
                        if (b is MonoBehaviour mb) StopRoutines(mb, x => true);
                        Send(b, "OnDisable");
                    }
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var all = go.Walk(true).ToArray();
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
                go.m_Transform.SetParentRaw(null);
                foreach (var g in all)
                {
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                    foreach (var c in g.m_Components) { c.m_Destroyed = true; s_Components.Remove(c); }
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.m_EnabledCalled) { b.m_EnabledCalled = false; Send(b, "OnDisable"); }
                if (c is MonoBehaviour mb) StopRoutines(mb, x => true);
                if (c.m_Awoken) Send(c, "OnDestroy");
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                s_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines.Where(c => (object)c.m_Owner == owner && which(c)).ToArray()) { co.m_Done = true; s_Coroutines.Remove(co); }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            int f = Time.frameCount;
            if (w is WaitForEndOfFrame) return s_EndPhase && f >= co.m_WaitFrame;
            if (s_EndPhase) return false;
            if (w is WaitForSeconds) return f >= co.m_WaitFrame && Time.time >= co.m_WaitUntil - 1E-5f;
            if (w is AsyncOperation ao) return ao.isDone;
            if (w is Coroutine c) return c.m_Done;
            if (w is CustomYieldInstruction cy) return f >= co.m_WaitFrame && !cy.keepWaiting;
            return f >= co.m_WaitFrame;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = cur;
                int f = Time.frameCount;
                co.m_WaitFrame = cur is WaitForEndOfFrame ? (s_InFrame && !s_EndPhase ? f : f + 1) : f + 1;
                if (cur is WaitForSeconds ws) co.m_WaitUntil = Time.time + ws.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.m_Done = true; s_Coroutines.Remove(co); }

        static void StepRoutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (!Object.Alive(co.m_Owner)) { Finish(co); continue; }
                bool ready;
                try { ready = Ready(co); } catch (Exception e) { LogException(e); Finish(co); continue; }
                if (ready) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            s_Invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (var inv in s_Invokes.Where(i => Time.time >= i.Time - 1E-5f).ToArray())
            {
                s_Invokes.Remove(inv);
                if (!Object.Alive(inv.Owner)) continue;
                MethodInfo m = FindMethod(inv.Owner.GetType(), inv.Method, 0);
                if (m == null) { Write("ERROR: Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called."); continue; }
                try { m.Invoke(inv.Owner, null); } catch (Exception e) { LogException(e); }
            }
        }

        // ---- the frame ----
        static bool Runnable(Component c) { return c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.activeInHierarchy; }

        static void Message(string name, bool onlyStarted)
        {
            foreach (var c in s_Components.ToArray())
                if (Runnable(c) && (!onlyStarted || c.m_Started)) Send(c, name);
        }

        public static void Frame(float dt = 0.02f)
        {
            if (s_InFrame) return;
            Time.Advance(dt);
            Input.BeginFrame();
            s_InFrame = true; s_EndPhase = false;
            try
            {
                foreach (var c in s_Components.ToArray())
                    if (Runnable(c) && !c.m_Started) { c.m_Started = true; Send(c, "Start"); }
                // Runs once per Frame whatever dt is; Unity calls FixedUpdate on its own fixed
                // timestep, so zero or several times in one frame.
                Message("FixedUpdate", true);
                Collisions();
                MouseEvents();
                Message("Update", true);
                StepRoutines();
                RunInvokes();
                foreach (var op in s_AsyncOps.Where(o => Time.frameCount >= o.Key.m_DoneFrame).ToArray())
                {
                    s_AsyncOps.Remove(op);
                    op.Key.m_Progress = 1f;
                    op.Value?.Invoke();
                }
                Message("LateUpdate", true);
                s_EndPhase = true;
                StepRoutines();
                var destroys = s_Destroys.ToArray();
                s_Destroys.Clear();
                foreach (var d in destroys) DestroyNow(d);
                if (s_PendingScene != null) LoadSceneNow();
            }
            finally { s_InFrame = false; s_EndPhase = false; }
        }

        /// <summary>Stand-in driver: an HTTP request (WWW) is under way; its reply comes in real time.</summary>
        public static bool NetworkPending { get { return WWW.s_InFlight > 0; } }

        public static void Run(float seconds, float dt = 0.02f)
        {
            float end = Time.time + seconds - dt * 0.5f;
            do Frame(dt); while (Time.time < end);
            Flush();
        }

        // OnCollisionEnter/Stay/Exit between colliders whose bounds touch, one of them on a Rigidbody.
        static void Collisions()
        {
            var cols = s_Components.OfType<Collider>().Where(c => c.m_Enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            // Only a Rigidbody on the collider's own GameObject counts, not one on a parent as
            // Unity allows for compound colliders.
            foreach (var a in cols.Where(c => c.m_GameObject.m_Components.OfType<Rigidbody>().Any()))
                foreach (var b in cols)
                    if (b.m_GameObject != a.m_GameObject && !now.Contains((b, a)) && a.bounds.Intersects(b.bounds)) now.Add((a, b));
            foreach (var p in now.ToArray())
            {
                string m = s_Touching.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter";
                SendTo(p.Item1.m_GameObject, m, new Collision { collider = p.Item2 });
                SendTo(p.Item2.m_GameObject, m, new Collision { collider = p.Item1 });
            }
            foreach (var p in s_Touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (!p.Item1.m_Destroyed) SendTo(p.Item1.m_GameObject, "OnCollisionExit", new Collision { collider = p.Item2 });
                if (!p.Item2.m_Destroyed) SendTo(p.Item2.m_GameObject, "OnCollisionExit", new Collision { collider = p.Item1 });
            }
            s_Touching = now;
        }

        static void MouseEvents()
        {
            Camera cam = Camera.main;
            GameObject hit = null;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h)) hit = h.collider.gameObject;
            if (hit != s_MouseOver)
            {
                if (s_MouseOver) SendTo(s_MouseOver, "OnMouseExit", null);
                s_MouseOver = hit;
                if (hit) SendTo(hit, "OnMouseEnter", null);
            }
            if (hit) SendTo(hit, "OnMouseOver", null);
            if (hit && Input.GetMouseButtonDown(0)) { s_MouseDown = hit; SendTo(hit, "OnMouseDown", null); }
            else if (s_MouseDown && Input.GetMouseButton(0)) SendTo(s_MouseDown, "OnMouseDrag", null);
            if (s_MouseDown && Input.GetMouseButtonUp(0)) { SendTo(s_MouseDown, "OnMouseUp", null); s_MouseDown = null; }
        }

        /// <summary>
        /// No scene file is read: after non-DontDestroyOnLoad roots are destroyed,
        /// SceneManager.sceneBuilder, absent from Unity, builds the named scene.
        /// </summary>
        static void LoadSceneNow()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (var go in s_Objects.Where(g => (object)g.m_Transform.m_Parent == null && !g.m_DontDestroy).ToArray()) DestroyNow(go);
            Time.timeSinceLevelLoad = 0f;
            try { SceneManager.sceneBuilder?.Invoke(name); } catch (Exception e) { LogException(e); }
        }

        public static void Reset()
        {
            foreach (var go in s_Objects.Where(g => (object)g.m_Transform.m_Parent == null).ToArray()) DestroyNow(go);
            s_Objects.Clear(); s_Components.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_AsyncOps.Clear();
            s_PendingScene = null; s_MouseOver = null; s_MouseDown = null; s_Touching.Clear();
            Time.ResetAll();
            Input.ResetAll();
            Resources.s_Cache.Clear();
            EventSystem.current = null;
            EventSystem.s_Hovered = null;
            Application.isQuitting = false;
            Log.Clear();
        }

        /// <summary>
        /// Only raises isQuitting and sends OnApplicationQuit to each live MonoBehaviour, enabled
        /// or not; nothing stops afterwards and Frame still runs, whereas Unity would end the
        /// player.
        /// </summary>
        public static void Quit()
        {
            Application.isQuitting = true;
            foreach (var c in s_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) Send(c, "OnApplicationQuit");
        }

        // ---- the missing scene ----
        internal static Transform MakePlaceholder(Transform parent, string name)
        {
            var go = new GameObject(name, false, parent is RectTransform) { m_Placeholder = true };
            go.m_Transform.SetParentRaw(parent);
            if (parent.m_GameObject.m_InScene) Register(go);
            if (go.activeInHierarchy) Activate(go);
            return go.m_Transform;
        }

        public static void Populate(GameObject go)
        {
            foreach (var g in go.Walk(true).ToArray())
                if (!g.m_Placeholder)
                    foreach (var c in g.m_Components.ToArray()) PopulateFields(c, 0);
            go.m_Placeholder = true;
        }

        /// <summary>Stand-in driver: a prefab asset (not in the scene, no lifecycle) with those components, filled by the placeholder rule.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, false, false) { m_ActiveSelf = false };
            foreach (var t in components) go.AddComponent(t);
            Populate(go);
            go.m_ActiveSelf = true;
            return go;
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && t != typeof(string) && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        // like Unity's serializer: a [Serializable] class field is never null, nor are its own strings and nested classes
        static object NewSerializable(Type t, int depth)
        {
            object o = Activator.CreateInstance(t);
            if (depth < 7)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f) && f.GetValue(o) == null)
                    {
                        if (f.FieldType == typeof(string)) f.SetValue(o, "");
                        else if (IsPlainSerializable(f.FieldType) && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>))) f.SetValue(o, NewSerializable(f.FieldType, depth + 1));
                    }
            return o;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        /// <summary>
        /// Unlike Unity, which leaves an unassigned reference null, an empty serialized GameObject,
        /// Transform or Component field gets a new child placeholder, or a live instance for a type
        /// with a static Instance property; Sprite and AudioClip fields get a blank asset.
        /// </summary>
        static void PopulateFields(Component c, int depth)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || c.m_Destroyed) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    if (v == null && ft == typeof(string)) { f.SetValue(c, ""); continue; }
                    if (v == null && IsPlainSerializable(ft)) { f.SetValue(c, NewSerializable(ft, 0)); continue; }
                    if (ft.IsArray) { if (v == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                    if (v is Object o && o || f.IsDefined(typeof(HideInInspector), false)) continue;
                    if (ft == typeof(Sprite) || ft == typeof(AudioClip)) { var art = (Object)Activator.CreateInstance(ft); art.name = f.Name; f.SetValue(c, art); continue; } // missing art: a blank asset
                    if (ft == typeof(GameObject)) { f.SetValue(c, MakePlaceholder(c.transform, f.Name).gameObject); continue; }
                    if (!typeof(Component).IsAssignableFrom(ft)) continue;
                    if (typeof(Transform).IsAssignableFrom(ft))
                    {
                        Transform p = MakePlaceholder(c.transform, f.Name);
                        f.SetValue(c, ft == typeof(RectTransform) ? p.m_GameObject.AddComponent<RectTransform>() : p);
                        continue;
                    }
                    if (ft.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy) != null)
                    {
                        Component inst = s_Components.Where(x => ft.IsInstanceOfType(x) && !x.m_Destroyed).OrderBy(x => x.m_GameObject.m_Placeholder).FirstOrDefault();
                        if (inst) { f.SetValue(c, inst); continue; }
                    }
                    Type concrete = Concrete(ft);
                    if (concrete == null) continue;
                    var go = new GameObject(f.Name, false, c.transform is RectTransform) { m_Placeholder = true, m_ActiveSelf = false };
                    go.m_Transform.SetParentRaw(c.transform);
                    if (c.m_GameObject.m_InScene) Register(go);
                    Component nc = go.AddComponent(concrete);
                    // Placeholders of types from outside the engine are filled the same way down
                    // to depth 7, so a type holding a field of its own type stops after eight
                    // filled levels.
                    if (depth < 7 && concrete.Assembly != engine) PopulateFields(nc, depth + 1);
                    f.SetValue(c, nc);
                    go.SetActive(true);
                }
        }

        /// <summary>
        /// Collider becomes BoxCollider and the engine's Renderer becomes MeshRenderer; another
        /// abstract type becomes the first concrete subtype by name in its own assembly, and none
        /// leaves the field empty.
        /// </summary>
        internal static Type Concrete(Type t)
        {
            Assembly engine = typeof(Object).Assembly;
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t.Name == "Renderer" && t.Assembly == engine) return engine.GetType("UnityEngine.MeshRenderer");
            if (!t.IsAbstract && !t.ContainsGenericParameters) return t;
            return t.Assembly.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters).OrderBy(x => x.Name).FirstOrDefault();
        }

        // ---- pointer events ----
        static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            for (Transform t = target.m_Transform; (object)t != null; t = t.m_Parent)
            {
                var handlers = t.m_GameObject.m_Components.Where(c => c is T && !c.m_Destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToArray();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers)
                    try { call((T)(object)h); } catch (Exception e) { LogException(e); }
                return true;
            }
            return false;
        }

        internal static Vector3 ScreenPointOf(GameObject target)
        {
            // A UI element's position is taken as its screen point, as on a screen-space overlay
            // canvas; others are projected by the main camera, or take the mouse position without
            // one.
            if (target.m_Transform is RectTransform) { Vector3 p = target.m_Transform.position; return new Vector3(p.x, p.y, 0f); }
            Camera cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(target.m_Transform.position) : Input.mousePosition;
        }

        /// <summary>
        /// No raycast picks the target as in Unity's EventSystem: the caller names it, and each
        /// kind runs at once, click as down, up, click and drag as begin, one drag, drop, end;
        /// pointerId -2 and -3 mean right and middle.
        /// </summary>
        public static void Pointer(GameObject target, string kind, int pointerId = -1, Vector3? dragTo = null) // dragTo: screen point the drag moves to
        {
            if (!target) return;
            Vector3 pos = ScreenPointOf(target);
            Input.mousePosition = pos;
            var ed = new PointerEventData(EventSystem.current)
            {
                position = pos, pointerId = pointerId, pointerEnter = target,
                button = pointerId == -2 ? PointerEventData.InputButton.Right : pointerId == -3 ? PointerEventData.InputButton.Middle : PointerEventData.InputButton.Left
            };
            switch (kind)
            {
                case "enter": EventSystem.s_Hovered = target; Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(ed)); break;
                case "exit": if (EventSystem.s_Hovered == target) EventSystem.s_Hovered = null; Execute<IPointerExitHandler>(target, h => h.OnPointerExit(ed)); break;
                case "down": Down(target, ed); break;
                case "up": Execute<IPointerUpHandler>(target, h => h.OnPointerUp(ed)); break;
                case "click":
                    Down(target, ed);
                    Execute<IPointerUpHandler>(target, h => h.OnPointerUp(ed));
                    Execute<IPointerClickHandler>(target, h => h.OnPointerClick(ed));
                    break;
                case "drag":
                    ed.pointerDrag = target;
                    Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(ed));
                    if (dragTo.HasValue) Input.mousePosition = ed.position = pos = dragTo.Value;
                    Execute<IDragHandler>(target, h => h.OnDrag(ed));
                    // The drop target is the object last entered if not the dragged one, else the
                    // nearest physics hit outside the dragged hierarchy; UI graphics are never
                    // raycast.
                    GameObject drop = EventSystem.s_Hovered;
                    if (!drop || drop == target)
                    {
                        drop = null;
                        Camera cam = Camera.main;
                        if (cam != null)
                            foreach (var hit in Physics.RaycastAll(cam.ScreenPointToRay(pos)).OrderBy(x => x.distance))
                                if (!hit.transform.IsChildOf(target.m_Transform)) { drop = hit.collider.gameObject; break; }
                    }
                    if (drop) { ed.pointerEnter = drop; Execute<IDropHandler>(drop, h => h.OnDrop(ed)); }
                    Execute<IEndDragHandler>(target, h => h.OnEndDrag(ed));
                    break;
                default: throw new ArgumentException("unknown pointer event " + kind);
            }
        }

        static void Down(GameObject target, PointerEventData ed)
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(target.GetComponentInParent<UnityEngine.UI.Selectable>()?.gameObject); // Unity selects only selectables
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(ed));
        }
    }
}
