using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: a fresh engine stand-in, a private copy of src/Assets/StreamingAssets, the start scene,
// and the REST back-end's stand-in on a free port of 127.0.0.1.
public static class Engine
{
    /// <summary>
    /// Initialised before DataPath, because static initialisers run in textual order and
    /// MakeDataPath reads Root.
    /// </summary>
    public static readonly string Root = FindRoot();
    public static readonly string DataPath = MakeDataPath();
    static int restPort;

    /// <summary>
    /// The compile-time path of this file; two levels up from tests/Engine.cs is the repository
    /// root, so the sources must still sit there at run time.
    /// </summary>
    static string FindRoot([CallerFilePath] string self = "") { return Path.GetDirectoryName(Path.GetDirectoryName(self)); }

    static string MakeDataPath()
    {
        // A new directory per test process, so repeated runs never share copied data or saves.
        string dir = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"), "Assets");
        string from = Path.Combine(Root, "src", "Assets", "StreamingAssets");
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, "StreamingAssets", Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        // Created even when the sources have no Data folder, so Fresh always has a directory to
        // list.
        Directory.CreateDirectory(Path.Combine(dir, "StreamingAssets", "Data"));
        return dir.Replace('\\', '/');
    }

    public static int FreePort(bool udp = false)
    {
        if (udp) { using (var u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) return ((IPEndPoint)u.Client.LocalEndPoint).Port; }
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// The engine as new: no objects, clean time and input, the test copy of the data files (no local save).
    public static void Fresh()
    {
        EngineLoop.Reset();
        EngineLoop.Echo = false;
        Application.dataPath = DataPath;
        // Only *.db files under Data go; AppCfg.db one level up, written by Rest, survives every
        // Fresh.
        foreach (string f in Directory.GetFiles(Path.Combine(DataPath, "StreamingAssets", "Data"), "*.db")) File.Delete(f);
    }

    /// The player's start scene, with the UDP objects on free ports; run = the first frames.
    public static VRController StartScene(bool run = true)
    {
        Fresh();
        global::StartScene.Build();
        var vr = SingletonMonoBehaviour<VRController>.Instance;
        vr.udpReceive.port = FreePort(true);
        // The receive port is not bound yet, so the probe can hand it out again; the loop redraws
        // until the shared send port differs.
        do vr.udpSend0.port = vr.udpSend1.port = FreePort(true); while (vr.udpSend1.port == vr.udpReceive.port);
        if (run) EngineLoop.Run(0.1f);
        return vr;
    }

    /// The REST back-end's stand-in (stubs/RestServer) in this process; AppCfg.db of the test copy points at it.
    public static int Rest()
    {
        // One server per process; later calls reuse its port and the AppCfg.db already written.
        if (restPort != 0) return restPort;
        string dll = Path.Combine(AppContext.BaseDirectory, "RestServer.dll");
        // Main may be private or public, hence both binding flags.
        MethodInfo main = Assembly.LoadFrom(dll).GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        int port = FreePort();
        // Background thread, so a blocking Main does not keep the test process alive.
        new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true }.Start();
        // Polls up to 100 times at 50 ms, about 5 s in all, for the listener to accept.
        for (int i = 0; i < 100; i++)
        {
            try { using (var c = new TcpClient("127.0.0.1", port)) break; } catch (SocketException) { Thread.Sleep(50); }
        }
        File.WriteAllText(Path.Combine(DataPath, "StreamingAssets", "AppCfg.db"),
            "{\"Server\":\"http://127.0.0.1\",\"Port\":\"" + port + "\",\"VRExePath\":\"\",\"VRExeCfgPath\":\"\",\"VRUserCfgPath\":\"\"}");
        return restPort = port;
    }

    /// Runs frames until the condition holds (HTTP replies arrive on other threads), at most the given seconds of wall time.
    public static bool RunUntil(Func<bool> done, float seconds = 10f)
    {
        // A wall-clock limit, not engine time, because the replies arrive on real threads.
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.Now > end) return false;
            EngineLoop.Frame();
            Thread.Sleep(2);
        }
        return true;
    }

    /// The start scene behind the licence check, loaded from the REST stand-in as the start would after it.
    public static VRController LoggedIn()
    {
        Rest();
        var vr = StartScene();
        SingletonMonoBehaviour<HomeMapViewer>.Instance.GetCommonUserProjectId(vr.LoadLocalData);
        Assert.True(RunUntil(() => vr.loadFinish), "loading did not finish: " + string.Join(" / ", EngineLoop.Log));
        return vr;
    }

    public static T New<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Kept inactive until Populate has run, so activation happens only on the populated
        // object.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        var c = go.AddComponent<T>();
        EngineLoop.Populate(go);
        go.SetActive(true);
        return c;
    }

    public static bool Logged(string text) { return EngineLoop.Log.Any(l => l.Contains(text)); }
}
