using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// The engine's part: builds the start scene, runs frames and passes a person's commands (one a line on standard input).
public static class Program
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static Assembly[] assemblies;

    public static int Main(string[] args)
    {
        // The search walks up from the working directory, then from the executable's folder, to
        // the folder holding Program.sln. The working directory is the last resort.
        string root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
        Application.dataPath = args.Length > 0 ? args[0] : Path.Combine(root, "src", "Assets").Replace('\\', '/');
        // Assemblies that fail to load are dropped. The engine assembly comes last, so FindType
        // prefers a game type with the same name.
        assemblies = new[] { "Assembly-CSharp", "Plugins" }.Select(Load).Where(a => a != null).Append(typeof(Object).Assembly).ToArray();
        // Any scene load, whatever its name, rebuilds the start scene.
        SceneManager.sceneBuilder = name => StartScene.Build();
        StartScene.Build();
        EngineLoop.Run(0.1f);
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try { Execute(line); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Print("? " + e.Message);
            }
            // This is checked after each command, so a command that quits ends the session with
            // "quit" and exit code 0.
            if (Application.isQuitting) { Print("quit"); return 0; }
        }
        EngineLoop.Quit();
        return 0;
    }

    static void Print(string line)
    {
        EngineLoop.Flush();
        Console.Out.WriteLine(line);
    }

    static Assembly Load(string name) { try { return Assembly.Load(name); } catch { return null; } }

    static string FindRoot(string dir)
    {
        for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "Program.sln"))) return d.FullName;
        return null;
    }

    /// <summary>
    /// Every command except tick ends with one engine frame.
    /// </summary>
    static void Execute(string line)
    {
        // Blank and # lines never reach here, so w[0] always exists.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string cmd = w[0], rest = line.Substring(cmd.Length).Trim();
        switch (cmd)
        {
            case "new": New(w); break;
            // Tail drops the path and COMPONENT.MEMBER words and keeps the value's own spaces:
            // "set Cube Text.text hello world" sets "hello world".
            case "set": Set(w, Tail(rest, 2)); break;
            case "call": Call(w, Tail(rest, 2)); break;
            case "click": case "down": case "up": case "enter": case "exit": case "drag":
                // "right" anywhere picks button -2, otherwise -1. A drag target is read only when
                // there are more than two words and the last is not "right".
                EngineLoop.Pointer(Need(Arg(w, 1)), cmd, w.Contains("right") ? -2 : -1, cmd == "drag" && w.Length > 2 && w[w.Length - 1] != "right" ? ScreenPoint(Need(w[w.Length - 1])) : (Vector3?)null); break; // drag PATH [right] [TOPATH]
            case "point": Input.mousePosition = ScreenPoint(Need(Arg(w, 1))); break;
            // A key command advances two frames: this one and the one after the switch.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(w, 1), true)); EngineLoop.Frame(); break;
            case "mouse": Input.SetMouseButton(int.Parse(Arg(w, 1)), Arg(w, 2) == "down"); break;
            case "axis": Input.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), float.Parse(w[w.Length - 1], Inv)); break; // axis "Mouse X"|"Mouse Y"|"Mouse ScrollWheel" VALUE: for the next frame
            case "type": TypeText(Need(Arg(w, 1)), Tail(rest, 1)); break;
            // Returning here adds no frame after the tick's own frames.
            case "tick": Tick(float.Parse(Arg(w, 1), Inv)); return;
            case "show": Show(Need(Arg(w, 1))); break;
            default: throw new Exception("unknown command " + cmd);
        }
        EngineLoop.Frame();
    }

    // frames for that much engine time; while an HTTP request is under way each frame also waits real time for its reply
    static void Tick(float seconds)
    {
        // The 0.01 s slack keeps float drift in Time.time from adding a frame past the requested
        // span. The do-while still runs one frame for zero or negative seconds.
        float end = Time.time + seconds - 0.01f;
        do
        {
            if (EngineLoop.NetworkPending) System.Threading.Thread.Sleep(20);
            EngineLoop.Frame();
        }
        while (Time.time < end);
        EngineLoop.Flush();
    }

    static string Arg(string[] w, int i) { if (i >= w.Length) throw new Exception("missing argument " + i); return w[i]; }
    static string Tail(string rest, int skip)
    {
        // TrimStart skips repeated spaces. With fewer than skip words the result is "".
        for (int i = 0; i < skip; i++) { int sp = rest.IndexOf(' '); rest = sp < 0 ? "" : rest.Substring(sp + 1).TrimStart(); }
        return rest;
    }

    // ---- objects and types ----
    public static GameObject FindPath(string path)
    {
        // GameObject.Find sees only active objects. The fallback walks transforms from the roots,
        // and GetChild reaches inactive children too.
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        string[] parts = path.Trim('/').Split('/');
        // "Resources:" is 10 characters, so Substring(10) is the resource name. The remaining
        // parts are children of the loaded prefab.
        if (parts[0].StartsWith("Resources:")) { Transform r = ((GameObject)Resources.Load(parts[0].Substring(10))).transform; for (int i = 1; i < parts.Length && r != null; i++) r = Child(r, parts[i]); return r != null ? r.gameObject : null; } // a prefab's object (as `new Resources:...` builds)
        Transform t = EngineLoop.Roots().Where(g => g.name == parts[0]).Select(g => g.transform).FirstOrDefault();
        for (int i = 1; i < parts.Length && t != null; i++) t = Child(t, parts[i]);
        return t != null ? t.gameObject : null;
    }
    static Transform Child(Transform t, string name)
    {
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).name == name) return t.GetChild(i);
        return null;
    }
    /// <summary>
    /// The underscore form is tried only after the exact path fails, so names that really contain
    /// underscores still resolve.
    /// </summary>
    static GameObject Need(string path) { return FindPath(path) ?? FindPath(path.Replace('_', ' ')) ?? throw new Exception("no object " + path); } // Main_Camera: a name with spaces

    static Type FindType(string name)
    {
        foreach (var a in assemblies)
        {
            // An exact full name is tried first, then the first type whose simple or full name
            // matches, in assembly order.
            Type t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t != null) return t;
        }
        throw new Exception("no type " + name);
    }

    static Component FindComponent(GameObject go, string name)
    {
        Type t = FindType(name);
        // A base-class name also matches a derived component. The first match on the object wins.
        return go.GetComponents<Component>().FirstOrDefault(c => t.IsInstanceOfType(c)) ?? throw new Exception("no " + name + " on " + go.name);
    }

    static void New(string[] w)
    {
        string[] parts = Arg(w, 1).Trim('/').Split('/');
        Transform parent = null;
        GameObject go = null;
        bool created = false, asset = parts[0].StartsWith("Resources:"); // Resources:NAME/...: the prefab Resources.Load(NAME) gives, and its children
        for (int i = 0; i < parts.Length; i++)
        {
            Transform t = parent == null ? (asset ? ((GameObject)Resources.Load(parts[0].Substring(10))).transform : EngineLoop.Roots().Where(g => g.name == parts[i]).Select(g => g.transform).FirstOrDefault()) : Child(parent, parts[i]);
            // Only the last path part's value survives the loop, and that decides the activation
            // below.
            created = t == null;
            if (created)
            {
                var n = asset ? EngineLoop.Prefab(parts[i]) : new GameObject(parts[i]);
                // Unity holds back Awake and OnEnable of components added to an inactive object.
                // The new leaf therefore stays inactive until after AddComponent and Populate, and
                // is activated below.
                if (i == parts.Length - 1 && !asset) n.SetActive(false);
                n.transform.SetParent(parent, false);
                t = n.transform;
            }
            parent = t;
            go = t.gameObject;
        }
        // Components go on the last object only. An object that already existed gets them too but
        // keeps its active state.
        foreach (var name in w.Skip(2)) go.AddComponent(FindType(name));
        EngineLoop.Populate(go);
        if (created && !asset) go.SetActive(true);
        Print("new " + w[1]);
    }

    static MemberInfo FindMember(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            // DeclaredOnly at each level lets private fields of base classes be found. A derived
            // member hides a base member of the same name.
            MemberInfo m = (MemberInfo)t.GetField(name, All | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, All | BindingFlags.DeclaredOnly);
            // A field outside the Inspector ends the search with an error instead of falling
            // through to a base class.
            if (m is FieldInfo f && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) throw new Exception(name + " is not in the Inspector"); // the Inspector: public or [SerializeField] fields only
            if (m != null) return m;
        }
        return null;
    }

    static (Component, string) Target(string[] w)
    {
        string spec = Arg(w, 2);
        int dot = spec.LastIndexOf('.');
        if (dot < 0) throw new Exception("expected COMPONENT.MEMBER");
        // Each earlier dot is tried as the split, and the first prefix that is a simple type name
        // wins. "Transform.position.x" splits after Transform. "UnityEngine.UI.Text.text" matches
        // no simple name, so it falls back to the last dot.
        for (int d = spec.IndexOf('.'); d < dot; d = spec.IndexOf('.', d + 1)) // COMPONENT.FIELD.FIELD: a field of a serialized class
            if (assemblies.Any(a => a.GetTypes().Any(x => x.Name == spec.Substring(0, d)))) { dot = d; break; }
        return (FindComponent(Need(Arg(w, 1)), spec.Substring(0, dot)), spec.Substring(dot + 1));
    }

    static void Set(string[] w, string value)
    {
        var (comp, name) = Target(w);
        object c = comp;
        var path = new List<(object, MemberInfo)>();
        for (int d; (d = name.IndexOf('.')) > 0; name = name.Substring(d + 1)) // FIELD or property (Transform.gameObject.layer)
        {
            MemberInfo on = FindMember(c.GetType(), name.Substring(0, d)) ?? throw new Exception("no field " + name);
            path.Add((c, on));
            c = on is PropertyInfo pi ? pi.GetValue(c) : ((FieldInfo)on).GetValue(c);
        }
        MemberInfo m = FindMember(c.GetType(), name) ?? throw new Exception("no field " + name);
        // A static field is set with a null target.
        if (m is FieldInfo f) f.SetValue(f.IsStatic ? null : c, Convert(value, f.FieldType));
        else ((PropertyInfo)m).SetValue(c, Convert(value, ((PropertyInfo)m).PropertyType));
        // Write-back runs innermost first and only while the held value is a struct: for
        // Transform.position.x the edited Vector3 goes back through the position property, then
        // the walk stops because Transform is a reference type.
        for (int i = path.Count - 1; i >= 0 && c.GetType().IsValueType; i--) // a struct (Transform.position.x) is a copy: store it back into its owner
        {
            var (owner, on) = path[i];
            if (on is PropertyInfo pi) pi.SetValue(owner, c); else ((FieldInfo)on).SetValue(owner, c);
            c = owner;
        }
        Print("set " + w[1] + " " + w[2] + " = " + value);
    }

    static void Call(string[] w, string argLine)
    {
        var (c, name) = Target(w);
        string[] args = argLine.Length == 0 ? new string[0] : argLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var methods = new List<MethodInfo>();
        for (Type t = c.GetType(); t != null; t = t.BaseType)
            methods.AddRange(t.GetMethods(All | BindingFlags.DeclaredOnly).Where(x => x.Name == name && !x.IsGenericMethodDefinition));
        // Overloads are matched in this order: exact argument count, then one string parameter
        // that takes the whole argument line, then any overload whose required non-delegate
        // parameters fit. Derived-class methods are listed first, so they win ties.
        MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == args.Length)
            ?? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(string) && args.Length > 0)
            ?? methods.FirstOrDefault(x => x.GetParameters().Count(p => !p.IsOptional && !typeof(Delegate).IsAssignableFrom(p.ParameterType)) <= args.Length && x.GetParameters().Length >= args.Length)
            ?? throw new Exception("no method " + name + " taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = ps.Length == 1 && ps[0].ParameterType == typeof(string) ? argLine
                : i < args.Length ? Convert(args[i], ps[i].ParameterType)
                : !ps[i].IsOptional && typeof(Delegate).IsAssignableFrom(ps[i].ParameterType) ? NoOp(ps[i].ParameterType) : ps[i].DefaultValue;
        object r;
        try { r = m.Invoke(m.IsStatic ? null : c, values); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
        if (m.ReturnType != typeof(void)) Print("=> " + Short(r));
    }

    // a callback the caller wires in code: does nothing here
    static Delegate NoOp(Type t)
    {
        var ps = t.GetMethod("Invoke").GetParameters().Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType)).ToArray();
        return System.Linq.Expressions.Expression.Lambda(t, System.Linq.Expressions.Expression.Empty(), ps).Compile();
    }

    static object Convert(string s, Type t)
    {
        // Strings return before the "null" test, so a string parameter receives the text "null"
        // itself.
        if (t == typeof(string)) return s;
        if (s == "null" && !t.IsValueType) return null;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // Anything but "1" or "true" in any case reads as false, "yes" included.
        if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        // Invariant culture: "1.5" uses a dot on any locale.
        if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(s, t, Inv);
        // @PATH names a scene object. GameObject and Object get the object itself, other types get
        // its first component of that type, and interfaces may fall back to data an item component
        // holds.
        if (s.StartsWith("@") && (typeof(Object).IsAssignableFrom(t) || t.IsInterface))
        {
            GameObject go = Need(s.Substring(1));
            if (t == typeof(GameObject) || t == typeof(Object)) return go;
            return (object)go.GetComponent(t) ?? (t.IsInterface ? go.GetComponents<Component>().Select(c => c.GetType().GetMethod("GetData", Type.EmptyTypes)?.Invoke(c, null) ?? c.GetType().GetField("data")?.GetValue(c)).FirstOrDefault(t.IsInstanceOfType) : null) // an item: the data it holds (what its list's event passes)
                ?? throw new Exception("no " + t.Name + " on " + go.name);
        }
        if (s.StartsWith("+") && typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) // +NAME: a new asset (Sprite, Texture...) named NAME
        { var a = (Object)Activator.CreateInstance(t); a.name = s.Substring(1); return a; }
        if ((s.StartsWith("[{") || s.StartsWith("{")) && !typeof(Object).IsAssignableFrom(t)) return Newtonsoft.Json.JsonConvert.DeserializeObject(s, t); // serialized classes as the Inspector fills them
        if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            // An empty string gives an empty collection. Every comma splits, so an element cannot
            // contain one, and each item is converted again: "1, 2,3" for int[] gives 1, 2, 3.
            var items = s.Length == 0 ? new string[0] : s.Split(',');
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
            foreach (var i in items) list.Add(Convert(i.Trim(), e));
            if (!t.IsArray) return list;
            Array a = Array.CreateInstance(e, list.Count);
            list.CopyTo(a, 0);
            return a;
        }
        // The number is a raw bit mask: "5" selects layers 0 and 2.
        if (t == typeof(LayerMask)) return (LayerMask)int.Parse(s, Inv);
        if (t.IsValueType && t.Namespace == "UnityEngine")
        {
            // Values are comma-separated floats. Quaternion takes Euler degrees ("0,90,0"), a
            // Vector3 may leave out z, and other structs use the constructor with that many floats
            // ("1,0,0,1" for a Color).
            float[] n = s.Split(',').Select(x => float.Parse(x.Trim(), Inv)).ToArray();
            if (t == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            if (t == typeof(Vector3) && n.Length == 2) return new Vector3(n[0], n[1], 0f);
            return Activator.CreateInstance(t, n.Cast<object>().ToArray());
        }
        throw new Exception("cannot convert '" + s + "' to " + t.Name);
    }

    // ---- input ----
    static Vector3 ScreenPoint(GameObject go)
    {
        // A RectTransform's world position is used as the screen point, with z dropped. Other
        // objects are projected through the main camera; without one, the mouse stays where it is.
        if (go.transform is RectTransform) { Vector3 p = go.transform.position; return new Vector3(p.x, p.y, 0f); }
        Camera cam = Camera.main;
        return cam != null ? cam.WorldToScreenPoint(go.transform.position) : Input.mousePosition;
    }

    static void TypeText(GameObject go, string text)
    {
        var field = (UnityEngine.UI.InputField)FindComponent(go, "InputField");
        field.text = text;
        // Setting text does not raise onEndEdit, so it is invoked here as if editing had ended.
        field.onEndEdit.Invoke(text);
        Print("type " + go.name + " " + text);
    }

    // ---- show ----
    static void Show(GameObject go)
    {
        // "inactive (parent)" means the object is active itself but an ancestor is not.
        Print(go.name + (go.activeInHierarchy ? " active" : go.activeSelf ? " inactive (parent)" : " inactive") + " at " + go.transform.position + " children " + go.transform.childCount);
        Assembly engine = typeof(Object).Assembly;
        foreach (var c in go.GetComponents<Component>())
        {
            Type type = c.GetType();
            Print("  " + type.Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            // Types from the game are listed up the hierarchy. Of engine types only the
            // component's own type is listed, and Transform and MonoBehaviour end the walk.
            for (Type t = type; t != null && (t.Assembly != engine || t == type) && t != typeof(Transform) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
                // Only public instance fields are listed. A nested serialized class is expanded
                // one level deep.
                foreach (var f in t.GetFields(flags)) { object v = f.GetValue(c); Print("    " + f.Name + " = " + Short(v));
                    if (v != null && !(v is Object) && !(v is IEnumerable) && v.GetType().IsClass && v.GetType().Assembly != engine) foreach (var g in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) Print("      ." + g.Name + " = " + Short(g.GetValue(v))); } // a serialized class: its fields
                foreach (var p in t.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    // On engine types, properties of other reference types are skipped.
                    if (t.Assembly == engine && !(p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType.IsEnum || p.PropertyType.IsValueType || typeof(Object).IsAssignableFrom(p.PropertyType))) continue;
                    string v;
                    // A throwing getter shows as its exception type, such as
                    // <NullReferenceException>, and the listing goes on.
                    try { v = Short(p.GetValue(c)); } catch (Exception e) { v = "<" + (e.InnerException ?? e).GetType().Name + ">"; }
                    Print("    " + p.Name + " = " + v);
                }
            }
        }
    }

    static string Short(object v)
    {
        if (v == null) return "null";
        // Unity's null test makes a destroyed object print "null". An empty name prints the type
        // in angle brackets.
        if (v is Object o) return o ? (o.name.Length > 0 ? o.name : "<" + o.GetType().Name + ">") : "null";
        if (v is string s) return "\"" + (s.Length > 60 ? s.Substring(0, 60) + "..." : s) + "\"";
        // At most three decimals, trailing zeros dropped: 1.23456f prints 1.235, 2f prints 2.
        if (v is float f) return f.ToString("0.###", Inv);
        if (v is double d) return d.ToString("0.###", Inv);
        if (v is IDictionary dict) return "{" + dict.Count + "}";
        if (v is IEnumerable e && !(v is string))
        {
            var items = e.Cast<object>().ToList();
            // The count and at most three items are printed: a five-element list prints [5: a, b,
            // c, ...].
            return "[" + items.Count + (items.Count > 0 ? ": " + string.Join(", ", items.Take(3).Select(Short)) + (items.Count > 3 ? ", ..." : "") : "") + "]";
        }
        return System.Convert.ToString(v, Inv);
    }
}
