using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// CIR / dispatcher / PAD phones as a room scene holds them, behind the licence check.
public class PhoneTests
{
    static string T(Transform t) { return t.GetComponent<Text>().text; }

    // A phone cabinet as placed in a room: CabinetView + phone script + DeviceItemView_prefab, in VRController.listCabinet.
    static P Phone<P>(string name, string sn, string type) where P : Component
    {
        var go = new GameObject(name);
        // Inactive until the SN and device type are set, so the phone scripts wake up with them in
        // place.
        go.SetActive(false);
        // All phones share one "Cabinets" parent, created by the first call.
        go.transform.SetParent((GameObject.Find("Cabinets") ?? new GameObject("Cabinets")).transform, false);
        var ab = go.AddComponent<CabinetView>();
        var p = go.AddComponent<P>();
        var dv = go.AddComponent<DeviceItemView_prefab>();
        EngineLoop.Populate(go);
        ab.sNumber = sn;
        ab.attachType = ComType.Cabinet;
        dv.data.DeviceType = type;
        // The CIR's close button needs a CirCamOff holding a camera to switch the screen camera.
        if (p is CallOfCIR cir) cir.close.gameObject.AddComponent<CirCamOff>().cam = new GameObject("cirCam").AddComponent<Camera>().transform;
        go.SetActive(true);
        // Phones are found by number through listCabinet, so each one must be in it.
        SingletonMonoBehaviour<VRController>.Instance.listCabinet.Add(ab);
        return p;
    }

    // The row prefabs under Resources with their Text children.
    static void Rows(string prefab, int texts, bool toggle = false)
    {
        var p = (GameObject)Resources.Load(prefab);
        // Forced on so a selection row counts as chosen; the loop below pads the prefab with Text
        // children until rows can be read by index.
        if (toggle) (p.GetComponent<Toggle>() ?? p.AddComponent<Toggle>()).isOn = true;
        while (p.transform.childCount < texts) EngineLoop.Prefab("Text", typeof(Text)).transform.SetParent(p.transform, false);
    }

    static VRController Room(bool linking)
    {
        var vr = Engine.LoggedIn();
        // With Linking on, calls go out as UDP datagrams; off, they ring the other phones in the
        // room.
        VRController.Linking = linking;
        var ui = SingletonMonoBehaviour<UIController>.Instance;
        ui.ShowMapTitle(true);
        // This title becomes the phones' point name.
        ui.AddMapTitleSub("Station-1");
        Rows("CIRMessageItem", 5);
        Rows("CallMessageItem", 7);
        return vr;
    }

    static void Dial(MonoBehaviour phone, string digits)
    {
        string[] names = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
        // Each digit calls the matching InputNumber method by reflection; a non-digit character is
        // out of range.
        foreach (char c in digits) phone.GetType().GetMethod("InputNumber" + names[c - '0']).Invoke(phone, null);
    }

    static void SetOwn(CallOfCIR p, string number) { p.EnterSetMode(); Dial(p, number); p.UpdateSelfNumber(); }

    // a linked room with the outside simulator listening on udpSend1
    static UdpClient Peer()
    {
        // Binding the loopback port that udpSend1 sends to makes this client receive the room's
        // datagrams.
        var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, Room(true).udpSend1.port));
        // A silent room makes Receive throw after 3 s instead of hanging the test.
        peer.Client.ReceiveTimeout = 3000;
        return peer;
    }

    static string Datagram(UdpClient peer, string mark)
    {
        var from = new IPEndPoint(IPAddress.Any, 0);
        // Up to 50 unrelated datagrams are skipped; null if none holds the mark.
        for (int i = 0; i < 50; i++)
        {
            string s = Encoding.UTF8.GetString(peer.Receive(ref from));
            if (s.Contains(mark)) return s;
        }
        return null;
    }

    [Fact]
    public void CirDialSendsTheLinkedCallToThePeerAndTimesOut()
    {
        using (var peer = Peer())
        {
            var cir = Phone<CallOfCIR>("CIR1", "CIR-A", "terminal_01_cir");
            // With no digits entered, nothing is sent and the screen stays empty.
            cir.CallNumberAndWait();
            Assert.Equal("", T(cir.showText));
            Dial(cir, "12");
            // The star is erased by the backspace, so "12" is sent.
            cir.InputStar();
            cir.BackSpace();
            cir.CallNumberAndWait();
            Assert.Equal("正在拨打", T(cir.showText));
            Assert.Equal("{\"connection_type\":\"call:mob\",\"start_SN\":\"CIR-A\",\"end_param\":\"12\",\"bak_up\":\"\"}", Datagram(peer, "connection_type"));
            // 61 s of simulated time passes with no reply.
            EngineLoop.Run(61f);
            Assert.Equal("指令超时", T(cir.showText));
        }
    }

    [Fact]
    public void DispatcherAndPadLinkedCallsCarryTheirOwnTypes()
    {
        using (var peer = Peer())
        {
            var dd = Phone<CallOfDD>("DD1", "DD-A", "terminal_02_dd");
            var pad = Phone<CallofMeeting>("PAD1", "PAD-A", "terminal_05_pad");
            EngineLoop.Frame();
            Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), T(dd.dateText));
            Assert.Equal(DateTime.Now.DayOfWeek.ToString(), T(dd.weekText));
            Dial(dd, "7");
            dd.CallNumberAndWait();
            Assert.Contains("\"connection_type\":\"call:tel\",\"start_SN\":\"DD-A\",\"end_param\":\"7\"", Datagram(peer, "call:tel"));
            Dial(pad, "8");
            pad.CallNumberAndWait();
            // The PAD sends a pc-pc ping with "meet" as its backup field.
            Assert.Equal("{\"connection_type\":\"ping:pc-pc\",\"start_SN\":\"PAD-A\",\"end_param\":\"8\",\"bak_up\":\"meet\"}", Datagram(peer, "ping:pc-pc"));
        }
    }

    [Fact]
    public void LocalCallRingsUntilAnsweredThenTimesTheTalkAndLogsTheEnd()
    {
        Room(false);
        var a = Phone<CallOfCIR>("CIR1", "CIR-A", "terminal_01_cir");
        var b = Phone<CallOfCIR>("CIR2", "CIR-B", "terminal_01_cir");
        SetOwn(a, "101");
        SetOwn(b, "102");
        a.ShowNumber();
        Assert.Equal("101", T(a.numberText));
        Assert.Equal("本机号码", T(a.showText));
        a.ClearNumber();
        Dial(a, "102");
        a.CallNumberAndWait();
        Assert.Equal("来电中", T(b.showText));
        Assert.Equal("101", T(b.numberText));
        Assert.Equal("Station-1", a.pointName);
        // The ring sound is the private looping audio source of the sound manager.
        var ring = (AudioSource)typeof(MySoundManager).GetField("audioLoop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MySoundManager.Instance);
        Assert.True(ring.isPlaying && ring.loop && ring.clip.name == "callClip");
        b.AccectCall();
        Assert.False(ring.isPlaying);
        // 2.2 s shows as whole seconds, "00:00:02".
        EngineLoop.Run(2.2f);
        Assert.Equal("00:00:02", T(a.showText));
        Assert.Equal("00:00:02", T(b.showText));
        a.StopCall();
        EngineLoop.Frame();
        Assert.False(a.isCalling || b.isCalling);
        var row = a.content.GetChild(0).GetComponentsInChildren<Text>();
        // Text 0 is the row number, 1 the call kind, 4 the result.
        Assert.Equal(new[] { "1", "呼叫", "通话结束" }, new[] { row[0].text, row[1].text, row[4].text });
    }

    [Fact]
    public void LocalCallRefusesWrongNumbersBusyLinesAndDuplicateNumbers()
    {
        Room(false);
        var a = Phone<CallOfCIR>("CIR1", "CIR-A", "terminal_01_cir");
        var b = Phone<CallOfCIR>("CIR2", "CIR-B", "terminal_01_cir");
        var c = Phone<CallOfCIR>("CIR3", "CIR-C", "terminal_01_cir");
        Dial(a, "5");
        a.CallNumberAndWait();
        Assert.Equal("没有设置自身号码", T(a.showText));
        SetOwn(a, "101");
        // A number already used by another phone is refused, and set mode must be left before
        // trying again.
        SetOwn(b, "101");
        Assert.Equal("号码已存在", T(b.showText));
        b.ExitSetMode();
        SetOwn(b, "102");
        SetOwn(c, "103");
        Dial(a, "999");
        a.CallNumberAndWait();
        Assert.Equal("对方是空号", T(a.showText));
        // Clears the empty-number state before the next call.
        a.ReSetBtn();
        Dial(a, "102");
        a.CallNumberAndWait();
        Dial(c, "102");
        c.CallNumberAndWait();
        Assert.Equal("您拨打的号码正在通话中", T(c.showText));
        // B refuses while C also tried it; A is told the line is busy and B is left idle.
        b.ResfuseCall();
        Assert.Equal("对方正在通话中", T(a.showText));
        Assert.False(b.isCalling);
    }

    [Fact]
    public void PadOwnNumberSetInSetModeIsFoundAndDialled()
    {
        Room(false);
        var a = Phone<CallofMeeting>("PAD1", "PAD-A", "terminal_05_pad");
        var b = Phone<CallofMeeting>("PAD2", "PAD-B", "terminal_05_pad");
        a.EnterSetMode(); Dial(a, "55"); a.UpdateSelfNumber();
        b.EnterSetMode(); Dial(b, "66"); b.UpdateSelfNumber();
        UIController.Instance.SaveRoomData(); // the numbers are found once saved (DevicesChanged)
        a.ShowNumber();
        Assert.Equal("55", T(a.numberText));
        Assert.Equal("本机号码", T(a.showText));
        a.ClearNumber();
        Dial(a, "66");
        a.CallNumberAndWait();
        Assert.Equal("来电中", T(b.showText));
        b.AccectCall();
        EngineLoop.Run(1.1f);
        Assert.Equal("00:00:01", T(a.showText));
    }

    [Fact]
    public void PadRingStopsOnRefusalAndBusyAndTheHangUpRowIsTheCallsOwn()
    {
        Room(false);
        var a = Phone<CallofMeeting>("PAD1", "PAD-A", "terminal_05_pad");
        var b = Phone<CallofMeeting>("PAD2", "PAD-B", "terminal_05_pad");
        var c = Phone<CallofMeeting>("PAD3", "PAD-C", "terminal_05_pad");
        a.EnterSetMode(); Dial(a, "55"); a.UpdateSelfNumber();
        b.EnterSetMode(); Dial(b, "66"); b.UpdateSelfNumber();
        UIController.Instance.SaveRoomData();
        var ring = (AudioSource)typeof(MySoundManager).GetField("audioLoop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MySoundManager.Instance);
        // The log row copies this time text into column 3.
        a.timeText.GetComponent<Text>().text = "09:00";
        Dial(a, "66");
        a.CallNumberAndWait();
        Assert.True(ring.isPlaying);
        b.RefuseCall();
        Assert.False(ring.isPlaying);
        a.CallNumberAndWait();
        b.AccectCall();
        Dial(c, "66");
        c.CallNumberAndWait();
        Assert.Equal("您拨打的号码正在通话中", T(c.showText));
        // A call to a busy line does not start the ring.
        Assert.False(ring.isPlaying);
        EngineLoop.Run(1.1f);
        a.StopCall();
        var row = a.content.GetChild(0).GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "1", "09:00", "通话结束" }, new[] { row[0].text, row[3].text, row[4].text });
    }

    [Fact]
    public void SpeedDialStoresInSetModeAndDialsOutsideIt()
    {
        Room(false);
        var dd = Phone<CallOfDD>("DD1", "DD-A", "terminal_02_dd");
        var cir = Phone<CallOfCIR>("CIR1", "CIR-B", "terminal_01_cir");
        dd.EnterSetMode(); Dial(dd, "201"); dd.UpdateSelfNumber();
        SetOwn(cir, "301");
        dd.EnterSetMode();
        Assert.Equal("设置号码模式", T(dd.showText));
        Dial(dd, "301");
        // In set mode slot 3 stores the typed number and ends set mode; the same call outside set
        // mode dials the stored number.
        dd.UpdateSaveNumber(3);
        Assert.Equal("301", ((AttachBase)dd.GetComponent<CabinetView>()).saveNumber3);
        Assert.False(dd.isSetNumber);
        dd.UpdateSaveNumber(3);
        Assert.Equal("301", T(dd.numberText));
        Assert.Equal("来电中", T(cir.showText));
        Assert.Equal("201", T(cir.numberText));
    }

    [Fact]
    public void ConferenceListsTheOtherTerminalsAndEndsWithALogRow()
    {
        Room(false);
        Rows("CIRSelectItem", 2, true);
        var ui = SingletonMonoBehaviour<UIController>.Instance;
        var panel = ui.transform.Find("panelCallNumber").GetComponent<PanelCallNumber>();
        var a = Phone<CallOfCIR>("CIR1", "CIR-A", "terminal_01_cir");
        Phone<CallOfDD>("DD1", "DD-B", "terminal_02_dd");
        SetOwn(a, "101");
        a.Meetting();
        EngineLoop.Frame();
        Assert.True(a.beCalledPanel.gameObject.activeSelf);
        // The selection list holds the other terminals; its second Text is the SN.
        Assert.Equal("DD-B", a.selectContent.GetChild(0).GetComponentsInChildren<Text>()[1].text);
        a.SureBtn();
        EngineLoop.Frame();
        Assert.Equal("会议中...", T(a.numberText));
        Assert.True(panel.gameObject.activeSelf);
        Assert.Contains(panel.itemParent.Cast<Transform>(), t => t.name == "CallerItem_DD");
        // The selection list is emptied once the conference starts.
        Assert.Equal(0, a.selectContent.childCount);
        a.StopCall();
        EngineLoop.Frame();
        Assert.False(a.isMeeting || panel.gameObject.activeSelf);
        Assert.Equal("会议", a.content.GetChild(0).GetComponentsInChildren<Text>()[1].text);
    }

    [Fact]
    public void WarningsAndMessagesShowAFileEntryAndBlockEachOther()
    {
        Room(false);
        var cir = Phone<CallOfCIR>("CIR1", "CIR-A", "terminal_01_cir");
        // The warnings file holds entries each ended by "/warning/" and a newline; the panel shows
        // one of them.
        string[] warnings = StringUtil.Split(DataHelper.ReadDoc("cmd/WarningText1.txt"), "/warning/" + Environment.NewLine);
        cir.ShowWarningOne();
        EngineLoop.Frame();
        Assert.True(cir.warningPanel.gameObject.activeSelf);
        Assert.Contains(cir.warningPanel.GetComponentInChildren<Text>().text, warnings);
        Assert.Equal("警报", cir.content.GetChild(0).GetComponentsInChildren<Text>()[1].text);
        cir.ShowMessage();
        EngineLoop.Frame();
        // A message is blocked while the warning is open, so still one log row.
        Assert.Equal(1, cir.content.childCount);
        cir.CloseCallingPanel();
        cir.ShowMessage();
        EngineLoop.Frame();
        Assert.True(cir.messagePanel.gameObject.activeSelf);
        Assert.Equal("调度", cir.content.GetChild(1).GetComponentsInChildren<Text>()[1].text);
    }

    [Fact]
    public void CallLogHighlightMovesRoundAndCopyPrintsThePaper()
    {
        Room(false);
        var cir = Phone<CallOfCIR>("CIR1", "CIR-A", "terminal_01_cir");
        // The copied paper is placed under this object.
        new GameObject("CIR_Box02");
        Func<int, bool> lit = i => cir.content.GetChild(i).GetComponent<Image>().enabled;
        cir.GiveValueToPoint("P1");
        cir.CreateItem();
        cir.NextItem();
        cir.Copy();
        Assert.NotNull(GameObject.Find("Paper(Clone)"));
        cir.CreateItem();
        cir.CreateItem();
        // With three rows and none lit, next lights row 0, previous from 0 wraps to row 2, and
        // next from 2 wraps back to 0.
        foreach (Transform t in cir.content) t.GetComponent<Image>().enabled = false;
        cir.NextItem();
        Assert.True(lit(0));
        cir.PreferItem();
        Assert.True(lit(2) && !lit(0));
        cir.NextItem();
        Assert.True(lit(0) && !lit(2));
        cir.Copy();
        var paper = GameObject.Find("CIR_Box02/Paper(Clone)");
        Assert.StartsWith("序号：\n名称：P1", paper.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text);
        cir.ClearItem();
        EngineLoop.Frame();
        Assert.Equal(0, cir.content.childCount);
    }

    [Fact]
    public void ScreenCameraOffAndMmiCopyTakesTheCirIdentity()
    {
        Room(false);
        var cir = Phone<CallOfCIR>("CIR1", "CIR-A", "terminal_01_cir");
        SetOwn(cir, "101");
        var off = cir.close.GetComponent<CirCamOff>();
        off.CamOff();
        Assert.False(off.cam.gameObject.activeSelf || off.gameObject.activeSelf);
        // Entering a digit turns the screen camera and the close button back on.
        Dial(cir, "1");
        Assert.True(off.cam.gameObject.activeSelf && off.gameObject.activeSelf);
        Assert.Same(off.cam.GetComponent<Camera>(), cir.GetComponent<Canvas>().worldCamera);
        // CIRAndMMI copies the CIR's SN, number and point name onto the cabinet with this name.
        var mmi = new GameObject("0092_Cabine_MMI_Copy").AddComponent<CabinetView>();
        cir.gameObject.AddComponent<CIRAndMMI>();
        EngineLoop.Frame();
        Assert.Equal(new[] { "CIR-A", "101", "Station-1" }, new[] { mmi.sNumber, mmi.callNumber, mmi.pointName });
    }
}
