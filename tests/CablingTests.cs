/*
 * Builds a small cabling scene and drives links between ports with simulated pointer events. It
 * then checks the link records in VRController, the cable views and the port flags. A link is a
 * sequence: a click on the first port starts it, entering the second port sets the cursor sprite,
 * and a click on the second port completes it. The LanLinkPanel shows progress and can cancel it.
 * Static flags and the chosen cable type are shared through static members, so each test sets them
 * before it starts. Later tests check how cables are routed, how they are shown in install-point
 * rooms and how the room's line frames are laid out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CablingTests
{
    // The start scene with FE cables chosen, and two devices in one cabinet, one FE port each, as the room scene holds them.
    static (VRController, PlugView, PlugView) TwoPorts()
    {
        // The room uses Normal alignment, so links are drawn as curved LanViews and not as
        // install-point meshes.
        var vr = Engine.StartScene();
        var room = Engine.New<SimpleRoom>("Room");
        room.alignType = LanViewAlignType.Normal;
        DrawHelper.Instance.CurrRoom = room;
        var cab = Engine.New<CabinetView>("Cab1", room.transform);
        cab.title = "机柜A"; cab.sNumber = "CAB-A";
        // The cabinet and each device get item data with an empty descrFile, as their views appear
        // to expect.
        cab.gameObject.AddComponent<DeviceItemView_prefab>().data = new DeviceItemData { descrFile = "" };
        var ports = new List<PlugView>();
        foreach (var n in new[] { "A", "B" })
        {
            var dev = Engine.New<DeviceView>("Dev" + n, cab.transform);
            dev.gameObject.AddComponent<DeviceItemView_prefab>().data = new DeviceItemData { descrFile = "" };
            dev.title = "交换机" + n; dev.sNumber = "DEV-" + n;
            var pv = Engine.New<PlugView>("PORT0", dev.transform);
            // Each port's parentSN is its device's sNumber, and both ports are FE so they can be
            // linked once FE is chosen.
            pv.data.title = "PORT0"; pv.data.lanType = LanType.FE; pv.data.parentSN = dev.sNumber;
            ports.Add(pv);
        }
        // The cabinet is registered in listCabinet so the controller can find these devices.
        vr.listCabinet = new List<AttachBase> { cab };
        // These are static flags, set here so that each test starts with the cable list hidden and
        // no link or accident view in progress, whatever an earlier test left behind.
        LanLinkPanel.Instance.linePanel.SetActive(false);
        PlugView.StartPluging = false;
        VRController.IsLanLinking = false;
        Accident.Instance.isOpen = false;
        // FE is chosen last so the chosen cable type matches both ports.
        Choose(LanType.FE);
        return (vr, ports[0], ports[1]);
    }

    static void Choose(LanType type)
    {
        var t = Engine.New<Toggle>("Lan" + type);
        t.gameObject.AddComponent<LanTypeChooser>().lanType = type;
        // The listener is wired by hand, and setting isOn afterwards is expected to invoke it.
        // That call is what sets DrawHelper.CurrLanTypeChoosed.
        t.onValueChanged.AddListener(t.GetComponent<LanTypeChooser>().OnValueChanged);
        t.isOn = true;
    }

    [Fact]
    public void CableTypeToggleChoosesTheTypeOnlyWhenTurnedOn()
    {
        Engine.StartScene();
        Choose(LanType.TEL);
        Assert.Equal(LanType.TEL, DrawHelper.CurrLanTypeChoosed);
        var fe = Engine.New<LanTypeChooser>("FE");
        fe.lanType = LanType.FE;
        // A toggle turning off does not choose its type, so TEL stays chosen.
        fe.OnValueChanged(false);
        Assert.Equal(LanType.TEL, DrawHelper.CurrLanTypeChoosed);
    }

    [Fact]
    public void ClickingAPortStartsALinkAndTheSecondPortCompletesIt()
    {
        var (vr, a, b) = TwoPorts();
        EngineLoop.Pointer(a.gameObject, "click");
        // The first click locks camera movement while a link is pending and records port a as the
        // first end in c1Plug.
        Assert.True(VRController.IsLanLinking && VRController.LockMove);
        Assert.Equal("设备连接中...", LanLinkPanel.Instance.title.text);
        Assert.True(LanLinkPanel.Instance.innerPanel.activeSelf);
        Assert.Equal(a, DrawHelper.Instance.c1Plug);
        EngineLoop.Pointer(b.gameObject, "enter");
        // Entering a port that fits shows the spOK sprite on the cursor follower.
        Assert.Equal("spOK", UIController.Instance.uiFollower.GetComponent<Image>().sprite.name);
        EngineLoop.Pointer(b.gameObject, "click");
        Assert.False(VRController.IsLanLinking);
        Assert.Equal("连接成功", LanLinkPanel.Instance.title.text);
        // The finished link is stored as exactly one record, with a's serial as the first end and
        // b's as the second.
        var lan = Assert.Single(vr.listLanData);
        Assert.Equal(a.data.sNumber, lan.c1Number);
        Assert.Equal(b.data.sNumber, lan.c2Number);
        // The panel is expected to hide itself about a second after success, so 1.1 s of run time
        // is enough.
        EngineLoop.Run(1.1f);
        Assert.False(LanLinkPanel.Instance.innerPanel.activeSelf);
    }

    [Fact]
    public void APortOfAnotherTypeOrAlreadyPluggedIsRefused()
    {
        var (vr, a, b) = TwoPorts();
        Choose(LanType.TEL);
        EngineLoop.Pointer(a.gameObject, "click");
        // The chosen type is TEL but the port is FE, so the click is refused with a toast. Toasts
        // are checked through the engine log.
        Assert.True(Engine.Logged("Toast: 不能连接，接口不匹配"));
        Choose(LanType.FE);
        // A port already marked as plugged is refused even when its type fits.
        a.plugIn = true;
        EngineLoop.Pointer(a.gameObject, "click");
        Assert.True(Engine.Logged("Toast: 端口已经存在于其他连接"));
        Assert.False(VRController.IsLanLinking);
        Assert.Empty(vr.listLanData);
    }

    [Fact]
    public void HoveringAPortOfAnotherTypeShowsTheErrorCursorAndCancelReleasesTheFirstPort()
    {
        var (vr, a, _) = TwoPorts();
        // A TEL port is added on the second device, whose parentSN matches DEV-B. Port a's
        // parent's parent is the cabinet, which is how the second device is found.
        var tel = Engine.New<PlugView>("TEL0", a.transform.parent.parent.Find("DevB"));
        tel.data.lanType = LanType.TEL; tel.data.parentSN = "DEV-B";
        EngineLoop.Pointer(a.gameObject, "click");
        EngineLoop.Pointer(tel.gameObject, "enter");
        Assert.Equal("spError", UIController.Instance.uiFollower.GetComponent<Image>().sprite.name);
        // Cancelling must undo everything the first click set: the static flags, the first port's
        // isPlugin, the panel, and the controller's pending first end.
        LanLinkPanel.Instance.CancelLink();
        Assert.False(VRController.IsLanLinking || PlugView.StartPluging);
        Assert.False(a.isPlugin);
        Assert.False(LanLinkPanel.Instance.innerPanel.activeSelf);
        Assert.Null(vr.lanC1MetaData);
    }

    /// <summary>
    /// The same click, enter, click sequence as a user making a link, so the cursor check on enter
    /// also runs.
    /// </summary>
    static void Link(PlugView a, PlugView b)
    {
        EngineLoop.Pointer(a.gameObject, "click");
        EngineLoop.Pointer(b.gameObject, "enter");
        EngineLoop.Pointer(b.gameObject, "click");
    }

    [Fact]
    public void ATargetPortNamedUuMakesAWirelessLinkWithoutACable()
    {
        var (vr, a, b) = TwoPorts();
        // A target port whose name contains "UU" gives a link record but no cable view.
        // ConnectionsChanged is still raised.
        b.name = "PORT_UU0";
        Link(a, b);
        var lan = Assert.Single(vr.listLanData);
        Assert.Equal(b.data.sNumber, lan.c2Number);
        Assert.Empty(vr.listLanView);
        Assert.False(VRController.IsLanLinking);
        Assert.True(VRController.ConnectionsChanged);
    }

    [Fact]
    public void RemovingACableTakesItsViewAndFreesBothPorts()
    {
        var (vr, a, b) = TwoPorts();
        Link(a, b);
        var view = Assert.Single(vr.listLanView);
        Assert.True(a.plugIn && b.plugIn);
        // The flag is cleared first so that the assertion below sees the value set by the removal
        // and not the one left by the link.
        VRController.ConnectionsChanged = false;
        vr.RemoveLanData(vr.listLanData[0]);
        // The cable view is destroyed at the end of a frame, so one frame has to run before the
        // view and list checks.
        EngineLoop.Frame();
        Assert.Empty(vr.listLanData);
        Assert.Empty(vr.listLanView);
        // A destroyed view compares equal to null through UnityEngine.Object's equality, which is
        // why this is not an Assert.Null.
        Assert.True(view == null);
        Assert.False(a.plugIn || b.plugIn);
        Assert.True(VRController.ConnectionsChanged);
    }

    [Fact]
    public void HoveringAPortShowsItsNameBesideTheMouse()
    {
        var (_, a, _) = TwoPorts();
        // The port needs a collider for the tip's hit test to find it.
        a.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        a.transform.position = new Vector3(2f, 1f, 0f);
        var tip = Engine.New<ShowPortTitle>("Tip");
        EngineLoop.Frame();
        Assert.False(tip.portTitle.gameObject.activeSelf);
        EngineLoop.Pointer(a.gameObject, "enter");
        EngineLoop.Frame();
        Assert.True(tip.portTitle.gameObject.activeSelf);
        Assert.Equal("PORT0", tip.portTitle.GetComponent<Text>().text);
        // The tip is placed at the mouse position offset by 5 right and 10 up.
        Assert.Equal(Input.mousePosition + new Vector3(5f, 10f, 0f), tip.portTitle.position);
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0f, 0f, 50f));
        // The mouse now points at a wall collider 50 units away instead of the port, and the tip
        // is expected to hide on the next frame.
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(0f, 0f, 50f);
        EngineLoop.Frame();
        Assert.False(tip.portTitle.gameObject.activeSelf);
    }

    [Fact]
    public void TheCablePanelButtonOpensTheListAndClosingCancelsTheLink()
    {
        var (_, a, _) = TwoPorts();
        var panel = LanLinkPanel.Instance;
        var btn = panel.gameObject.AddComponent<LineOpenOrClose>();
        btn.linePanel = panel.linePanel.transform;
        btn.lineLink = Engine.New<RectTransform>("lineLink", panel.transform);
        btn.lineDescri = Engine.New<RectTransform>("lineDescri", panel.transform);
        var pages = Engine.New<LineChange>("Pages");
        // The scrollbar starts at 0.5. The page buttons are expected to jump it to the ends, 1 for
        // next and 0 for last.
        pages.scroll.gameObject.AddComponent<Scrollbar>().value = 0.5f;
        btn.OpenOrCloseLine();
        Assert.True(panel.linePanel.activeSelf && btn.lineLink.gameObject.activeSelf);
        Assert.False(btn.lineDescri.gameObject.activeSelf);
        pages.NextLinePage();
        Assert.Equal(1f, pages.scroll.GetComponent<Scrollbar>().value);
        pages.LastLinePage();
        Assert.Equal(0f, pages.scroll.GetComponent<Scrollbar>().value);
        EngineLoop.Pointer(a.gameObject, "click");
        Assert.True(VRController.IsLanLinking);
        // The button is a toggle: this second press closes the panel and cancels the link started
        // by the click above.
        btn.OpenOrCloseLine();
        Assert.False(panel.linePanel.activeSelf || btn.lineLink.gameObject.activeSelf);
        Assert.False(VRController.IsLanLinking);
    }

    [Fact]
    public void InACenterRoomASavedCableShowsTheInstallPointsPreMadeMeshNotACurve()
    {
        var vr = Engine.StartScene();
        // Saved data and the Center room come from DeviceTests helpers. The marker stands for the
        // room's install point.
        DeviceTests.Saved(vr);
        DeviceTests.Room(LanViewAlignType.Center);
        var ip = DeviceTests.Marker(null);
        ip.transform.position = new Vector3(1, 1, 2);
        // 1.3 s of run time lets the saved scene load. After that, cabinet A hangs under the
        // install point.
        EngineLoop.Run(1.3f);
        var a = vr.listCabinet.Find(x => x.sNumber == "A");
        Assert.Equal(ip.transform, a.transform.parent);
        Assert.True(ip.lan1.activeSelf);
        // The install point shows lan1 and keeps lan2 and its collider off, while the cable is
        // shown only through the point's own mesh and not as a LanView.
        Assert.False(ip.lan2.activeSelf || ip.boxCol.enabled);
        Assert.True(a.GetComponentInChildren<PlugView>().plugIn);
        Assert.Empty(vr.listLanView);
        a.GetComponentInChildren<PlugView>().plugIn = false;
        // Unplugging the port and redrawing hides the mesh again, so lan1 follows the plugged
        // state.
        DrawHelper.Instance.CurrRoom.UpdateLanViews();
        Assert.False(ip.lan1.activeSelf);
    }

    // The route of the last cable, drawn again (as when devices move).
    static List<Vector3> Curve(VRController vr)
    {
        vr.UpdateLanViews();
        return vr.listLanView[vr.listLanView.Count - 1].curveRender.line0.vertices;
    }

    [Fact]
    public void AnAntennaCableTakesTheAntennaRouteFromEitherEndAndACameraCableStartsAtItsPort()
    {
        var (vr, a, b) = TwoPorts();
        // The second device is moved 0.5 along x so that the two ends of the route have different
        // x values and can be told apart.
        b.transform.parent.position = new Vector3(0.5f, 0f, 0f);
        Link(a, b);
        // The type is changed after linking. Curve draws the route again with the new PWR type and
        // antenna kinds.
        a.data.lanType = b.data.lanType = LanType.PWR;
        a.pwrtype = PwrType.ANTC; b.pwrtype = PwrType.ANTT;
        // The route is expected to pass 1.5 units along negative x from whichever end is ANTC.
        // Here that is a, and after the swap below it is b.
        Assert.Contains(Curve(vr), v => v.x == a.transform.position.x - 1.5f);
        a.pwrtype = PwrType.ANTT; b.pwrtype = PwrType.ANTC;
        Assert.Contains(Curve(vr), v => v.x == b.transform.position.x - 1.5f);
        vr.RemoveLanData(vr.listLanData[0]);
        a.data.lanType = b.data.lanType = LanType.FE;
        // With a marked as a camera line, the route starts exactly at a's port.
        a.line = lineType.cam;
        Link(a, b);
        Assert.Equal(a.transform.position, Curve(vr)[0]);
        var pole = new GameObject("Pole").transform;   // the far end on a camera: its own route up to the pole
        new GameObject("p0").transform.SetParent(pole); new GameObject("p1").transform.SetParent(pole);
        b.transform.parent.name = "camB";
        b.transform.parent.gameObject.AddComponent<CameraInstall>().cameraPole = pole;
        b.data.lanType = LanType.TEL;
        // When the far device is a camera named with a "cam" prefix and has a pole, a point 0.03
        // in front of and 0.03 above b's port is expected on the route.
        Vector3 up = b.transform.position + b.transform.forward * 0.03f + Vector3.up * 0.03f;
        Assert.Contains(Curve(vr), v => Vector3.Distance(v, up) < 0.001f);
        // Drawing is also expected to log no exception, and the log is printed if one was logged.
        Assert.True(!EngineLoop.Log.Exists(l => l.Contains("Exception")), string.Join("\n", EngineLoop.Log));
    }

    [Fact]
    public void ACrossAreaLinkInTheSameLimitSceneNeedsNoMiddleDevice()
    {
        var (vr, a, b) = TwoPorts();
        // "PORT" matches the start of both port names, so both count as cross-area corners.
        vr.crossCornerNames = new List<string> { "PORT" };
        VRController.IsLinkLimit = true;
        VRController.RoomFirstSN = "R1"; VRController.RoomSecondSN = ""; VRController.AreaMapSN = "A1";
        EngineLoop.Pointer(a.gameObject, "click");
        // The area changes between the two clicks, so this is a cross-area link inside one limit
        // scene.
        VRController.AreaMapSN = "A2";
        EngineLoop.Pointer(b.gameObject, "enter");
        EngineLoop.Pointer(b.gameObject, "click");
        // The limit flag is reset before the assertions, so a failed assertion does not leave it
        // set for later tests.
        VRController.IsLinkLimit = false;
        Assert.Single(vr.listLanData);
        Assert.False(VRController.IsLanLinking);
    }

    /// <summary>
    /// Reads the emission colour of the cable mesh, which sits under the view's first child.
    /// </summary>
    static Color Glow(LanView lv) { return lv.transform.GetChild(0).GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"); }

    [Fact]
    public void RightClickOnAPortLightsItsCablesGreenAndShowsItsLinkResetTurnsThemWhite()
    {
        var (vr, a, b) = TwoPorts();
        // A second pair of FE ports gives a second cable that is not connected to port a.
        var c = Engine.New<PlugView>("PORT1", a.transform.parent);
        var d = Engine.New<PlugView>("PORT1", b.transform.parent);
        c.data.lanType = d.data.lanType = LanType.FE;
        Link(a, b);
        Link(c, d);
        Assert.NotEmpty(vr.listLanView[0].curveRender.line0.vertices);
        // The "up" event with -2 stands for the right-click named in this test. Only the cable on
        // port a should turn green.
        EngineLoop.Pointer(a.gameObject, "up", -2);
        Assert.Equal(Color.green, Glow(vr.listLanView[0]));
        Assert.Equal(Color.white, Glow(vr.listLanView[1]));
        var reset = Engine.New<Reset>("Reset");
        // Reset turns every cable back to white, hides the reset control and shows the property
        // panel.
        reset.ResetM();
        Assert.Equal(Color.white, Glow(vr.listLanView[0]));
        Assert.False(reset.gameObject.activeSelf);
        Assert.True(Object.FindObjectOfType<PropertyPanel>().gameObject.activeSelf);
    }

    [Fact]
    public void ALiveLinkInACenterRoomShowsTheInstallPointsPreMadeMesh()
    {
        var (vr, a, b) = TwoPorts();
        var room = DrawHelper.Instance.CurrRoom;
        room.alignType = LanViewAlignType.Center;
        var ip = DeviceTests.Marker(null);
        // Moving the device under the install point and updating it puts the port in the
        // Center-room case.
        a.transform.parent.SetParent(ip.transform);
        ip.UpdateStatus();
        room.ips = new List<InstallPoint> { ip };
        Link(a, b);
        Assert.Single(vr.listLanData);
        Assert.Empty(vr.listLanView);
        // A live link is stored but drawn only with the install point's mesh, as in the saved case
        // above.
        Assert.True(ip.lan1.activeSelf && a.plugIn && b.plugIn);
    }

    [Fact]
    public void ARoomLaysLineFramesBetweenItsPointsAndShowsTheRowsInLineWithCabinets()
    {
        var vr = Engine.StartScene();
        var sr = DeviceTests.Room(LanViewAlignType.Normal);
        // The flag is cleared so that the next frame builds the frames from the three corner
        // points.
        sr.isLineFramesExist = false;
        sr.leftPoint.position = Vector3.zero; sr.rightPoint.position = new Vector3(4f, 0f, 0f); sr.leftForwardPoint.position = new Vector3(0f, 0f, 3f);
        EngineLoop.Frame();
        // The 4-unit side gives 4 frames, laid out in 2 rows. Index 7, the last frame of the
        // second row, sits at (3, 0, 1.8). There are also 4 vertical frames.
        Assert.Equal(4 * 2, vr.lineFrames.Count);
        Assert.Equal(new Vector3(3f, 0f, 1.8f), vr.lineFrames[7].position);
        Assert.Equal(4, vr.lineVFrames.Count);
        Assert.DoesNotContain(vr.lineFrames, f => f.gameObject.activeSelf);
        var cab = Engine.New<CabinetView>("Cab");
        cab.transform.position = new Vector3(2f, 0f, 1.85f);
        vr.listCabinet = new List<AttachBase> { cab };
        vr.UpdateLineFrameStatus();
        // A cabinet at z 1.85, near the second row at z 1.8, turns on that whole row: indices 4 to
        // 7.
        Assert.Equal(new[] { 4, 5, 6, 7 }, vr.lineFrames.FindAll(f => f.gameObject.activeSelf).ConvertAll(f => vr.lineFrames.IndexOf(f)));
    }
}
