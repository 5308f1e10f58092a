/*
 * UDP command tests send text lines from the loopback peer set up by J.Up and check the scene's
 * answers, state and side effects. Most tests first discard the reset sent at start with one
 * J.Recv, so later receives see only replies. Board, Go and Line build small object trees by hand
 * for the device warning and PC console tests.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UdpTests
{
    static PilotLightView Board(DeviceView dev, int slot)
    {
        // Builds a board with the given slot number under the device and, under that, a pilot
        // light with two renderers named green and red. It returns the light for checks.
        var bd = Engine.New<BoardView>("Bd" + slot, dev.transform);
        bd.slotNumber = slot;
        var led = Engine.New<PilotLightView>("Led", bd.transform);
        led.rds = new List<MeshRenderer> { Engine.New<MeshRenderer>("green", led.transform), Engine.New<MeshRenderer>("red", led.transform) };
        return led;
    }

    static Transform Go(string name, Transform parent)
    {
        var t = new GameObject(name).transform;
        // Passing false keeps the new object's local position, rotation and scale as they are,
        // instead of keeping its world values.
        t.SetParent(parent, false);
        return t;
    }

    // a console line as the prefab holds it: Text / prompt Text / input (placeholder Text, typed Text)
    static Transform Line(Transform parent)
    {
        // Returns the input object. Its second Text in GetComponentsInChildren, the typed one, is
        // where tests write commands.
        var text = Go("line", parent).gameObject.AddComponent<Text>();
        var input = Go("input", Go("prompt", text.transform).gameObject.AddComponent<Text>().transform);
        Go("placeholder", input).gameObject.AddComponent<Text>();
        Go("text", input).gameObject.AddComponent<Text>();
        return input;
    }

    [Fact]
    public void UserInfoWithoutTheLicenceLoadsNothingBehindItItLoadsAndAnswers()
    {
        var vr = J.Up(peer: true);
        J.Recv();
        J.Send("uid:7201");
        // licensed is false after Up, so the uid line only records lastUid, with no answer and no
        // load. Setting the flag by reflection and matching currUser lets the same line bring the
        // answer and a load.
        Assert.Null(J.Recv(1f));
        Assert.False(vr.loadFinish);
        Assert.Equal("7201", MessageHelper.lastUid);
        J.Licensed.SetValue(vr, true);
        vr.currUser.UserId = "7201";
        J.Send("uid:7201");
        Assert.Equal("UserInfoReceived\0\n", J.Recv());
        Assert.True(Engine.RunUntil(() => vr.loadFinish));
    }

    [Fact]
    public void AWarningLightsTheNamedBoardOrAllBoardsOfAPoweredDeviceAndIsAnswered()
    {
        J.Up(peer: true);
        J.Recv();
        var dev = Engine.New<DeviceView>("Dev");
        dev.sNumber = "D1";
        PilotLightView led1 = Board(dev, 1), led2 = Board(dev, 2);
        // The line holds the device sn, a slot (-1 for all boards) and a third value. With power
        // off the scene still answers but only toasts, and no light flashes.
        J.Send("warning:D1,-1,1");
        Assert.Equal("WarningRecieved\0\n", J.Recv());
        Assert.True(Engine.Logged("Toast: 连接电源线，并打开电源"));
        Assert.False(led1.isFlash);
        dev.powerIsOn = true;
        // A slot that is not a number gets no answer at all.
        J.Send("warning:D1,x,1");
        Assert.Null(J.Recv(1f));
        J.Send("warning:D1,2,1");
        Assert.Equal("WarningRecieved\0\n", J.Recv());
        // Only slot 2's light switches to Error. Sending slot -1 afterwards brings slot 1 to Error
        // too.
        Assert.Equal(LightWarningMode.Error, led2.LightMode);
        Assert.Equal(LightWarningMode.Normal, led1.LightMode);
        Assert.True(led2.isFlash);
        J.Send("warning:D1,-1,1");
        J.Recv();
        Assert.Equal(LightWarningMode.Error, led1.LightMode);
    }

    [Fact]
    public void SystemSavesAndQuitsBeforeLoadingItOnlyQuits()
    {
        var vr = J.Up(peer: true);
        J.Recv();
        // Before any user is loaded, system quits without writing lc1001.db.
        J.Send("system");
        Assert.True(Engine.RunUntil(() => Application.isQuitting, 3f));
        Assert.False(System.IO.File.Exists(Engine.DataPath + "/StreamingAssets/Data/lc1001.db"));
        vr = J.Up("7204");
        vr.listLanData.Add(J.Lan("L1"));
        // The same terminated line the socket would deliver is handed straight to HandCmmsMessage.
        // After loading, system quits, uploads the connection list with L1 and writes lc7204.db.
        vr.HandCmmsMessage("system\0\n");
        Assert.True(Application.isQuitting);
        Assert.True(Engine.RunUntil(() => J.Rest("connection/GetConnectionList", "7204").Contains("L1")));
        Assert.True(System.IO.File.Exists(Engine.DataPath + "/StreamingAssets/Data/lc7204.db"));
    }

    [Fact]
    public void MapSnAnswersTheShownMapAndTheRoomsLevelName()
    {
        J.Rest("HomeMap/AddOrUpdateHomeMapData", "7205", "{\"title\":\"m\",\"sn\":\"MAPU\",\"marks\":[]}");
        var vr = J.Up("7205", peer: true);
        // Loading sends several datagrams, and receiving until a half-second gap drains them
        // before the first query.
        while (J.Recv(0.5f) != null) { }
        J.Send("mapSn:");
        Assert.Equal("mapSn:MAPU\0\n", J.Recv());
        VRController.AreaMapSN = "A"; VRController.BuildSN = ""; VRController.RoomFirstSN = "R1"; VRController.RoomSecondSN = "";
        // With area A, room R1 and empty build and second-room SNs, the five parts joined by
        // underscores give MAPU_A__R1_. The level name is the lowercase hex MD5 of that string.
        string md5 = string.Concat(System.Array.ConvertAll(MD5.HashData(Encoding.UTF8.GetBytes("MAPU_A__R1_")), b => b.ToString("x2")));
        J.Send("mapSn:");
        Assert.Equal("mapSn:MAPU;;levelName:" + md5 + "\0\n", J.Recv());
        // The same pair goes to the clipboard as map SN, "::", level name.
        Assert.Equal("MAPU::" + md5, ClipboardHelper.clipBoard);
        vr.ClearSNs();
        VRController.WorldMapSN = "";
        // With every SN cleared and no map SN, the query gets a toast instead of an answer.
        J.Send("mapSn:");
        Assert.Null(J.Recv(1f));
        Assert.True(Engine.Logged("Toast: 没有数据"));
    }

    [Fact]
    public void ReloadDropsUnsavedWorkAndLoadsAgainFromTheServer()
    {
        var vr = J.Up("7206", peer: true);
        vr.listLanData.Add(J.Lan("unsaved"));
        J.Send("reload");
        // reload first clears loadFinish and then loads again from the server. The unsaved LAN is
        // gone because the server never had it.
        Assert.True(Engine.RunUntil(() => !vr.loadFinish));
        Assert.True(Engine.RunUntil(() => vr.loadFinish), string.Join(" / ", EngineLoop.Log));
        Assert.Empty(vr.listLanData);
    }

    [Fact]
    public void SceneStateGoesOutOneDeviceOrTerminalAMessageAndLansByThree()
    {
        var vr = J.Up(peer: true);
        J.Recv();
        var scene = new DevicesDataVo();
        scene.cabinets.Add(new AttachData { prefabName = "terminal_01", sNumber = "T" });
        scene.cabinets.Add(new AttachData { prefabName = "rack", sNumber = "R" });
        scene.devices.Add(new AttachData { sNumber = "D" });
        scene.boards.Add(new AttachData { sNumber = "B", parentSN = "D" });
        scene.plugs.Add(new PlugData { parentSN = "B" });
        scene.plugs.Add(new PlugData { parentSN = "T" });
        scene.devices.Add(new AttachData { sNumber = "E" });
        scene.boards.Add(new AttachData { sNumber = "C", parentSN = "E" });
        scene.plugs.Add(new PlugData { parentSN = "C" });
        vr.listDevices_scenes.Add(scene);
        // Four LANs go out in groups of at most three: one message with L0 to L2, then one with
        // L3.
        for (int i = 0; i < 4; i++) vr.listLanData.Add(J.Lan("L" + i));
        vr.SendInfo();
        var t = JsonUtility.FromJson<DevicInfo>(J.Recv());
        Assert.Equal("T", t.metaData.cabinets[0].sNumber);
        Assert.Single(t.metaData.plugs);
        var d = JsonUtility.FromJson<DevicInfo>(J.Recv());
        Assert.Equal(new[] { "D", "B" }, new[] { d.metaData.devices[0].sNumber, d.metaData.boards[0].sNumber });
        Assert.Empty(d.metaData.cabinets);
        Assert.Equal("B", Assert.Single(d.metaData.plugs).parentSN);
        Assert.Equal("C", Assert.Single(JsonUtility.FromJson<DevicInfo>(J.Recv()).metaData.plugs).parentSN);
        Assert.Equal(3, JsonUtility.FromJson<LinkInfo>(J.Recv()).metaData.lans.Count);
        Assert.Equal("L3", JsonUtility.FromJson<LinkInfo>(J.Recv()).metaData.lans[0].sNumber);
        // Nothing more follows the terminal message, the two device messages and the two LAN
        // messages.
        Assert.Null(J.Recv(0.5f));
    }

    [Fact]
    public void PcConsoleAnswersLocalPingsUnknownCommandsAndSendsRemotePings()
    {
        J.Up(peer: true);
        J.Recv();
        VRController.Linking = true;
        var pc = Engine.New<DeviceView>("PC");
        pc.sNumber = "PC1";
        // The console sits three levels under device PC1, whose sNumber appears as start_SN in the
        // remote ping.
        var cmd = Engine.New<WindowCMD>("cmd", Go("c", Go("b", Go("a", pc.transform))));
        cmd.cmdText = Go("text", null);
        cmd.cmdInput = cmd.startInput = Line(cmd.cmdText);
        cmd.startInput.gameObject.AddComponent<InputField>();
        Line(cmd.cmdInputField = Go("field", null));
        Line(cmd.cmdFail = Go("fail", null));
        Line(cmd.cmdFailure = Go("failure", null));
        // Reads the first child's Text of the last line added to cmdText, which is the newest
        // output.
        System.Func<Text> said = () => cmd.cmdText.GetChild(cmd.cmdText.childCount - 1).GetChild(0).GetComponent<Text>();
        cmd.cmdInput.GetComponentsInChildren<Text>()[1].text = "dir";
        // Return and KeypadEnter both submit the typed command.
        Input.PressKey(KeyCode.Return);
        EngineLoop.Frame();
        Assert.StartsWith("dir 不是内部或外部命令", said().text);
        cmd.cmdInput.GetComponentsInChildren<Text>()[1].text = "ping 127.0.0.1";
        Input.PressKey(KeyCode.KeypadEnter);
        EngineLoop.Frame();
        Assert.Contains("已接收=4", said().text);
        cmd.cmdInput.GetComponentsInChildren<Text>()[1].text = "ping 127.0.0.9";
        Input.PressKey(KeyCode.Return);
        EngineLoop.Frame();
        string sent = J.Recv();
        Assert.Contains("\"connection_type\":\"ping:pc-pc\"", sent);
        Assert.Contains("\"start_SN\":\"PC1\"", sent);
        Assert.Contains("\"end_param\":\"127.0.0.9\"", sent);
        Assert.False(cmd.islink);
        // After 121 seconds of frames with no reply from the peer, the console shows the failure
        // and islink turns true.
        EngineLoop.Run(121f);
        Assert.Contains("PING:传输失败。General failure.", said().text);
        Assert.True(cmd.islink);
    }
}
