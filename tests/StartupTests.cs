/*
 * Startup tests drive the start scene through the engine loop and check what is shown, logged,
 * stored on the REST service and sent over UDP. The static helper J starts the scene and can bind
 * a loopback UdpClient on the controller's send port to act as the peer. Given a user id, J also
 * writes an optional local save and runs the project lookup until loading finishes. Each test uses
 * its own numeric user id, so the data the REST service keeps between tests stays apart. Tests
 * that change shared files or static fields put them back in finally blocks.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Shared by the Startup/Udp/Save/Language tests: the start scene with an outside-simulator peer on UDP,
// behind the licence check for a user of the test's own (the REST stand-in keeps data between tests).
public static class J
{
    /// <summary>
    /// The loopback socket playing the simulator. Up closes the previous one before binding a new
    /// one, so at most one test peer holds the port, and the field is null when Up is called
    /// without peer.
    /// </summary>
    public static UdpClient Peer;

    /// <summary>
    /// With uid null the scene only runs a tenth of a second of frames, before any user or data is
    /// loaded. Otherwise it sets the user id, writes localFile as the user's save and asks
    /// HomeMapViewer for the project id with LoadLocalData as callback. It fails with the engine
    /// log if loadFinish never turns true.
    /// </summary>
    public static VRController Up(string uid = null, bool peer = false, string localFile = null)
    {
        // The return value of Engine.Rest is the REST port, the same value Rest below puts into
        // its URLs.
        Engine.Rest();
        var vr = Engine.StartScene(false);
        if (Peer != null) Peer.Close();
        // The peer binds the port udpSend1 sends to, so every datagram the scene sends there
        // arrives here. Binding before EngineLoop.Run lets it catch the message sent at start.
        Peer = peer ? new UdpClient(new IPEndPoint(IPAddress.Loopback, vr.udpSend1.port)) : null;
        EngineLoop.Run(0.1f);
        if (uid == null) return vr;
        vr.currUser.UserId = uid;
        // For example uid 7106 gives StreamingAssets/Data/lc7106.db, the save that LoadLocalData
        // then reads.
        if (localFile != null) File.WriteAllText(Engine.DataPath + "/StreamingAssets/Data/lc" + uid + ".db", localFile);
        SingletonMonoBehaviour<HomeMapViewer>.Instance.GetCommonUserProjectId(vr.LoadLocalData);
        Assert.True(Engine.RunUntil(() => vr.loadFinish), "not loaded: " + string.Join(" / ", EngineLoop.Log));
        return vr;
    }

    public static string Recv(float seconds = 5f)
    {
        // Returns null when nothing arrives within the timeout (5 s by default), which tests use
        // to show no answer was sent. Each call takes exactly one datagram.
        if (!Engine.RunUntil(() => Peer.Available > 0, seconds)) return null;
        var ep = new IPEndPoint(IPAddress.Any, 0);
        return Encoding.UTF8.GetString(Peer.Receive(ref ep));
    }

    public static void Send(string line)
    {
        // Every line ends in a NUL and a newline, the same terminator the scene puts on its own
        // answers such as UserInfoReceived.
        byte[] b = Encoding.UTF8.GetBytes(line + "\0\n");
        // Goes to the receive port of the running VRController singleton, not to udpSend1.
        Peer.Send(b, b.Length, new IPEndPoint(IPAddress.Loopback, SingletonMonoBehaviour<VRController>.Instance.udpReceive.port));
    }

    public static string Rest(string path, string uid, string json = null)
    {
        using (var c = new HttpClient())
        {
            // Every call uses the fixed project id default_projecId_0001. For example path
            // HomeMap/GetHomeMapList with uid 7108 gives
            // /restliteapi/HomeMap/GetHomeMapList.action?userId=7108&projectId=default_projecId_0001.
            string url = "http://127.0.0.1:" + Engine.Rest() + "/restliteapi/" + path + ".action?userId=" + uid + "&projectId=default_projecId_0001";
            // Without json this is a GET. With json it POSTs the form body
            // id=-1&jsonData=<url-encoded json>, and .Result blocks the test thread until the
            // response body is read.
            return json == null ? c.GetStringAsync(url).Result
                : c.PostAsync(url, new StringContent("id=-1&jsonData=" + WebUtility.UrlEncode(json), Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>
    /// A LAN record with empty metadata on both corners, enough to be saved and listed by its
    /// serial number.
    /// </summary>
    public static LanData Lan(string sn) { return new LanData { sNumber = sn, c1Meta = new LanCornerMetaData(), c2Meta = new LanCornerMetaData() }; }

    /// <summary>
    /// Transform.Find also returns inactive children, which lets tests read activeSelf on hidden
    /// panels.
    /// </summary>
    public static GameObject UI(string path) { return GameObject.Find("Controllers/UIRoot").transform.Find(path).gameObject; }

    // VRController's private licence flag, set only behind the licence check
    public static readonly System.Reflection.FieldInfo Licensed = typeof(VRController).GetField("licensed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
}

public class StartupTests
{
    [Fact]
    public void StartStopsAtTheLicenceCheckWithTheLoginPanelOverTheHomeMap()
    {
        // Unlike Up, StartScene here leaves the licence check to run. After a second the login
        // panel still shows its loading text and nothing behind it has loaded.
        var vr = Engine.StartScene();
        EngineLoop.Run(1f);
        Assert.True(Engine.Logged("bananabanana"));
        Assert.True(J.UI("panelLogin").activeSelf);
        Assert.False(J.UI("btnEnter").activeSelf);
        Assert.Equal("加载中.", J.UI("txtLoginWarning").GetComponent<Text>().text);
        Assert.False(vr.loadFinish);
        Assert.True(J.UI("PanelMap").activeSelf);
        Assert.False(J.UI("panelDevices").activeSelf);
        Assert.False(J.UI("toolControls").activeSelf);
        Assert.False(J.UI("panelProperty").activeSelf);
        Assert.False(J.UI("MapTitle").activeSelf);
    }

    [Fact]
    public void ThePlayersSetChangesOneCoordinateOfAPosition()
    {
        Engine.StartScene();
        var box = new GameObject("Box").transform;
        box.position = new Vector3(1, 2, 3);
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(Program).GetField("assemblies", flags).SetValue(null, new[] { typeof(VRController).Assembly, typeof(GameObject).Assembly });
        // Execute and the assemblies it resolves type names in are private, so both are reached by
        // reflection. The command sets only x of Box's position, leaving 2 and 3 untouched.
        typeof(Program).GetMethod("Execute", flags).Invoke(null, new object[] { "set Box Transform.position.x 5" });
        Assert.Equal(new Vector3(5, 2, 3), box.position);
    }

    [Fact]
    public void LoginPictureIsLoadedFromTheDataFolderAndAMissingOneShowsNothing()
    {
        Engine.StartScene();
        // The default login picture arrives asynchronously, so the test waits for a texture before
        // swapping the path.
        Assert.True(Engine.RunUntil(() => J.UI("panelLogin").GetComponent<RawImage>().texture != null));
        // loginPath is static and shared by every test, so it is saved here and restored in
        // finally even if an assertion fails.
        string path = UIController.loginPath;
        try
        {
            UIController.loginPath = "Base/LoginMap/none.png";
            // Clearing the texture first means a null texture afterwards shows the missing file
            // set nothing, rather than an old picture remaining.
            J.UI("panelLogin").GetComponent<RawImage>().texture = null;
            SingletonMonoBehaviour<UIController>.Instance.LoadLoginMap();
            EngineLoop.Run(0.5f);
            Assert.Null(J.UI("panelLogin").GetComponent<RawImage>().texture);
        }
        finally { UIController.loginPath = path; }
    }

    [Fact]
    public void MissingConfigFilesAreToastedAndStopTheStart()
    {
        // Both config files are real files under StreamingAssets that the other tests start with,
        // so their text is read before any change and written back in finally.
        string app = Engine.DataPath + "/StreamingAssets/AppCfg.db", user = Engine.DataPath + "/StreamingAssets/UserCFG.db";
        Engine.Rest();
        string appText = File.ReadAllText(app), userText = File.ReadAllText(user);
        try
        {
            File.Delete(app);
            // AppCfg is deleted outright while UserCFG becomes an empty JSON object. The toast and
            // the licensed flag staying false show the start stops there.
            File.WriteAllText(user, "{}");
            var vr = Engine.StartScene();
            Assert.True(Engine.Logged("Toast: AppCFG不存在"));
            Assert.True(Engine.Logged("bananabanana"));
            Assert.False((bool)J.Licensed.GetValue(vr));
        }
        finally { File.WriteAllText(app, appText); File.WriteAllText(user, userText); }
    }

    [Fact]
    public void WithoutAnAnswerFromTheServerTheProjectIsDefaultAndAskedAgainFiveSecondsLater()
    {
        // Up without a uid only starts the scene, so the user id and HTTP config are set by hand
        // before the project lookup.
        var vr = J.Up();
        vr.currUser.UserId = "7105";
        var http = SingletonMonoBehaviour<HttpHelper>.Instance;
        // Engine.FreePort gives a port with nothing listening, so the project-id request gets no
        // answer.
        http.Init(new AppCfg { Server = "http://127.0.0.1", Port = Engine.FreePort().ToString() });
        SingletonMonoBehaviour<HomeMapViewer>.Instance.GetCommonUserProjectId(vr.LoadLocalData);
        // RunUntil with a condition that never holds just runs the loop for one second.
        Engine.RunUntil(() => false, 1f);
        Assert.Equal("default_projecId_0001", SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId);
        Assert.False(vr.loadFinish);
        http.Init(new AppCfg { Server = "http://127.0.0.1", Port = Engine.Rest().ToString() });
        // Five seconds of frames reach the repeated request, which now goes to the live REST port
        // and completes the load.
        EngineLoop.Run(5f);
        Assert.True(Engine.RunUntil(() => vr.loadFinish));
    }

    [Fact]
    public void ALocalSaveIsLoadedAndReplacesTheServersScenes()
    {
        // Server scene data "old" is posted first, so the later asserts show the local save
        // replaced it.
        J.Rest("SceneDevice/AddOrUpdateSceneDevices", "7106", "old");
        MessageHelper.lastUid = "7106";
        // The save holds dataNum 4, one scene on level L6, no LANs and map MAP6 titled M6, values
        // expected back in VRController's static map fields and dataNum.
        var vr = J.Up("7106", localFile: "{\"dataNum\":4,\"listSceneData\":[{\"levelName\":\"L6\",\"worldMapSN\":\"MAP6\"}],"
            + "\"listLans\":{\"lans\":[]},\"mapdata\":{\"title\":\"M6\",\"sn\":\"MAP6\",\"marks\":[]}}");
        Assert.Equal("MAP6", VRController.WorldMapSN);
        Assert.Equal("M6", VRController.WorldMapName);
        Assert.Equal(4, vr.dataNum);
        Assert.Equal("user7106", vr.userCfg.GetChild(0).GetComponent<Text>().text);
        // Waiting for a positive devicesId on the first scene lets the upload finish before the
        // server lists are read.
        Assert.True(Engine.RunUntil(() => vr.listDevices_scenes[0].devicesId > 0));
        string scenes = J.Rest("SceneDevice/GetSceneDeviceList", "7106");
        Assert.Contains("L6", scenes);
        Assert.DoesNotContain("old", scenes);
        Assert.Contains("zalvabex", J.Rest("connection/GetConnectionList", "7106"));
    }

    [Fact]
    public void FromTheServerTheNewestMapIsShownTheLoginPanelHidesAndTheSceneStateGoesOutOnUdp()
    {
        // Two maps are posted for the user. The one posted last, S2 titled new, is the one
        // expected on screen.
        J.Rest("HomeMap/AddOrUpdateHomeMapData", "7107", "{\"title\":\"old\",\"sn\":\"S1\",\"marks\":[]}");
        J.Rest("HomeMap/AddOrUpdateHomeMapData", "7107", "{\"title\":\"new\",\"sn\":\"S2\",\"marks\":[]}");
        var vr = J.Up("7107", peer: true);
        Assert.Equal("default_projecId_0001", SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId);
        Assert.Equal("user7107", vr.currUser.UserName);
        Assert.Equal("new", VRController.WorldMapName);
        Assert.Equal("S2", VRController.WorldMapSN);
        Assert.True(vr.isLoad);
        // Datagrams arrive in order: the reset first, then after loading one deviceInfo and one
        // lineInfo message.
        Assert.Contains("resetCountId", J.Recv());
        Assert.True(J.UI("btnEnter").activeSelf);
        Assert.False(J.UI("txtLoginWarning").activeSelf);
        Assert.False(J.UI("panelLogin").activeSelf);
        Assert.Contains("\"dataType\":\"deviceInfo\"", J.Recv());
        Assert.Contains("\"dataType\":\"lineInfo\"", J.Recv());
    }

    [Fact]
    public void ALocalSaveUpdatesOnlyItsOwnServerMapAndUploadsItsScenesWhenTheServerHasNone()
    {
        // Data of the first post is the server id of map S1. The local save with sn S1 must update
        // that record, whose id shows up as mapId, and leave S2 untouched.
        int own = JsonUtility.FromJson<HttpResult>(J.Rest("HomeMap/AddOrUpdateHomeMapData", "7108", "{\"title\":\"A\",\"sn\":\"S1\",\"marks\":[]}")).Data;
        J.Rest("HomeMap/AddOrUpdateHomeMapData", "7108", "{\"title\":\"B\",\"sn\":\"S2\",\"marks\":[]}");
        MessageHelper.lastUid = "7108";
        var vr = J.Up("7108", localFile: "{\"dataNum\":1,\"listSceneData\":[{\"levelName\":\"L8\"}],"
            + "\"listLans\":{\"lans\":[]},\"mapdata\":{\"title\":\"A2\",\"sn\":\"S1\",\"marks\":[]}}");
        // Joins the titles of the user's server maps, for example A2,B once the local save has
        // renamed S1.
        System.Func<string> titles = () => string.Join(",", JsonUtility.FromJson<HttpResult_HomeMap>(J.Rest("HomeMap/GetHomeMapList", "7108")).Data
            .ConvertAll(m => JsonUtility.FromJson<WorldMapData>(m.MetaData).title));
        Assert.True(Engine.RunUntil(() => titles().Contains("A2") && vr.listDevices_scenes[0].devicesId > 0));
        // The extra half second gives a second, unwanted map upload time to appear before the
        // titles are compared exactly.
        Engine.RunUntil(() => false, 0.5f);
        Assert.Equal("A2,B", titles());
        Assert.Equal(own, SingletonMonoBehaviour<HomeMapViewer>.Instance.GetMarksData().mapId);
        Assert.Contains("L8", J.Rest("SceneDevice/GetSceneDeviceList", "7108"));
    }

    [Fact]
    public void StartTellsTheSimulatorToResetItsCountsWhateverTheLicence()
    {
        var vr = J.Up(peer: true);
        // The reset is sent as this exact JSON even though licensed stays false.
        Assert.Equal("{\"dataType\":\"resetCountId\"}", J.Recv());
        Assert.False((bool)J.Licensed.GetValue(vr));
    }

    [Fact]
    public void HomeMenuConfigIsReadForTheMapBackgrounds()
    {
        Engine.StartScene();
        var menus = GameObject.Find("Controllers/MenusConfig").GetComponent<MenusConfig>();
        Assert.NotEmpty(menus.GetMenus());
        Assert.Equal("Maps/map0.png", menus.GetMapBackgroundAt(0));
    }

    [Fact]
    public void PrefabsAreFoundByNameDuplicatesLoggedAndTheLibraryIsTheFallback()
    {
        Engine.StartScene();
        GameObject a = new GameObject("cab"), a2 = new GameObject("cab"), lib = new GameObject("board");
        SingletonMonoBehaviour<UIController>.Instance.devicesConfig.objects.Add(lib);
        var go = new GameObject("Hash");
        // Awake of a component added to an inactive object is deferred until activation, so the
        // prefab list is in place when SetActive(true) runs the setup.
        go.SetActive(false);
        var hash = go.AddComponent<PrefabHash>();
        hash.prefabs = new System.Collections.Generic.List<GameObject> { a, a2 };
        go.SetActive(true);
        Assert.Same(a, hash.GetPrefabByName("cab"));
        Assert.Same(lib, hash.GetPrefabByName("board"));
        Assert.Null(hash.GetPrefabByName("none"));
        // GetPrefabByName returns the first cab, and the duplicate is written to the DebugPanel
        // text.
        Assert.Contains("元素名有重复,index: 2,name: cab", J.UI("DebugPanel").GetComponent<DebugPanel>().txtDebug.text);
    }
}
