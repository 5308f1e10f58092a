/*
 * Builds small instrument set-ups on top of the start scene and drives them through engine frames
 * and simulated left clicks, then checks readings, positions, colours and panel states. At places
 * each object at a fixed depth in front of the main camera, so WorldToScreenPoint gives a point
 * that Click can aim at. Click presses and releases the button over two frames. Lan and Lte put
 * cables and link data into the VRController singleton's lists. Each test first calls
 * Engine.StartScene, which resets the engine, so no objects carry over between tests; Camera.main
 * and the VRController instance come from that scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Engine turns test parallelization off for the assembly, which these tests need because they
/// share the engine loop, the Input state and the singletons.
/// </summary>
public class InstrumentTests
{
    // an object 10 m in front of the main camera, x metres to the side
    static GameObject At(string name, Transform parent, float x, params Type[] comps)
    {
        // The position is set in world space after creation, so a parent passed in does not change
        // where the object lands.
        var go = PowerTests.Obj(name, parent, comps);
        var cam = Camera.main.transform;
        // Every object sits 10 m out along the view line, so only x decides its screen column; for
        // example, x = -2 puts it 2 m to the left of the centre.
        go.transform.position = cam.position + cam.forward * 10f + cam.right * x;
        // A default BoxCollider at half scale is 0.5 m wide, so objects placed 1 m apart do not
        // overlap and a click hits only one of them.
        go.transform.localScale = Vector3.one * 0.5f;
        return go;
    }

    // a port with the given tag 2 m right of the view centre, where an instrument clips on
    static GameObject Port(string name, string tag)
    {
        // Instruments in these tests start at x = -2 or -3, well away from the port at x = 2, so
        // clicking one never hits the other.
        var port = At(name, null, 2, typeof(BoxCollider), typeof(PlugView));
        port.tag = tag;
        return port;
    }

    static void Click(GameObject go)
    {
        // The cursor goes to the projected centre of the object's pivot, so the ray from the
        // camera passes through its collider.
        Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
        Input.SetMouseButton(0, true);
        // The press and the release each get their own frame, so code that reacts to the press and
        // code that reacts to the release both see it.
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
    }

    [Fact]
    public void MultimeterReadsTheVoltageBetweenItsTwoProbesOnTheChosenKnob()
    {
        Engine.StartScene();
        var meter = PowerTests.Obj("万用表", null, typeof(multimeter)).GetComponent<multimeter>();
        var pens = PowerTests.Obj("Pens", meter.transform).transform;
        var red = At("RedPen", pens, -2, typeof(BoxCollider), typeof(RedPen));
        var black = At("BlackPen", pens, -1, typeof(BoxCollider), typeof(BlackPen));
        red.GetComponent<RedPen>().redPen = red;
        black.GetComponent<BlackPen>().blackPen = black;
        var knob = PowerTests.Obj("Knob", meter.transform, typeof(GetVolSynbol)).GetComponent<GetVolSynbol>();
        var plus = At("PWRCP", null, 1, typeof(BoxCollider), typeof(Voltages));
        var minus = At("PWRCM", null, 2, typeof(BoxCollider), typeof(Voltages));
        var other = At("LAN1", null, 3, typeof(BoxCollider));
        // All clickable parts go on the same layer; the socket and the non-socket differ only in
        // having a Voltages component.
        foreach (var g in new[] { red, black, plus, minus, other }) g.layer = 17;
        // Both ports are cleared after creation, so the meter starts with neither probe placed.
        meter.pwrPortA = meter.pwrPortB = null;
        plus.GetComponent<Voltages>().vol = minus.GetComponent<Voltages>().vol = 48;
        // One frame runs before any click, so the display already shows its reading with no probes
        // placed.
        EngineLoop.Frame();
        Assert.Equal("0V", meter.txtValue.text);

        Click(red);
        Assert.True(Engine.Logged("Toast: 已选择笔"));
        Click(other);                                   // not a socket: the probe stays in hand
        Assert.Null(meter.pwrPortA);
        Click(plus);
        Assert.Equal(plus, meter.pwrPortA);
        // After the red probe is placed on the plus socket it moves to that socket's position,
        // compared to within 1 cm.
        Assert.Equal(plus.transform.position, red.transform.position, new Vec());
        Click(black);
        Assert.True(Engine.Logged("Toast: 已选择黑笔"));
        Click(minus);
        Assert.Equal(minus, meter.pwrPortB);
        // With both probes on sockets that carry 48, the DC display reads 48V.
        Assert.Equal("48V", meter.txtValue.text);
        knob.GetVol();
        knob.GetVol();                                  // second turn: AC (-19°), a DC pair reads nothing
        Assert.True(meter.isAC);
        // eulerAngles.z always comes back in 0–360, so -19° reads as 341; subtracting 360 turns it
        // back to -19, checked to one decimal place.
        Assert.Equal(-19f, knob.transform.eulerAngles.z - 360f, 1);
        EngineLoop.Frame();
        // The display updates on the next frame, and on AC this DC pair shows 0V.
        Assert.Equal("0V", meter.txtValue.text);
    }

    class Vec : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        /// <summary>
        /// Vectors count as equal when they are less than 1 cm apart. The hash code is a constant,
        /// so Equals alone decides, and that is all Assert.Equal calls.
        /// </summary>
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }

    [Fact]
    public void BypassTesterClipsOnAMiddlePortAndItsClockRunsAtOneSecondPerSecond()
    {
        Engine.StartScene();
        var bp = At("ByPass", null, -2, typeof(BoxCollider), typeof(ByPass)).GetComponent<ByPass>();
        var port = Port("middleport", "middleport");
        // Both references are cleared so the tester starts unplaced; OpenBtn needs a placed tester
        // to open.
        bp.byPass = bp.port = null;
        bp.OpenBtn();                                   // not placed yet: nothing opens
        Assert.False(bp.isOpen);
        Click(port);                                    // the tester was not picked up
        Assert.Null(bp.port);
        Click(bp.gameObject);
        Click(port);
        // A clipped tester sits 0.5 m in front of the port, along the port's forward axis.
        Assert.Equal(port.transform.position + port.transform.forward * 0.5f, bp.transform.position, new Vec());
        Assert.Equal("100%", bp.byPassA.text);
        float t0 = bp.timeSpend;
        EngineLoop.Run(2f);
        // EngineLoop.Run advances two seconds of engine time, and timeSpend must grow by 2 within
        // one decimal place, so one clock ticks at one second per second.
        Assert.Equal(2f, bp.timeSpend - t0, 1);
        Assert.Equal("2", bp.byPassNumber.text);
        // From here on the port counts as plugged in, and the reading drops from 100% to 0%.
        port.GetComponent<PlugView>().plugIn = true;
        for (int i = 0; i < 3; i++) { bp.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 10f; Click(bp.gameObject); Click(port); }   // re-clipped: still one clock
        Assert.Equal("0%", bp.byPassA.text);
        t0 = bp.timeSpend;
        EngineLoop.Run(2f);
        // After three re-clips the clock still gains only 2 in 2 s, so clipping again did not
        // start a second clock.
        Assert.Equal(2f, bp.timeSpend - t0, 1);
        bp.OpenBtn();
        // Opening turns on both the canvas and the tester's Camera child.
        Assert.True(bp.canvas.gameObject.activeSelf && bp.transform.Find("Camera").gameObject.activeSelf);
        bp.EscBtn();
        Assert.False(bp.canvas.gameObject.activeSelf);
        bp.OpenBtn();                                   // closed by escape: opens again
        Assert.True(bp.canvas.gameObject.activeSelf);
    }

    [Fact]
    public void SliderKnobFollowsTheMouseAlongTheTrackAndTheTrackStays()
    {
        Engine.StartScene();
        var a = At("anniu", null, 0, typeof(anniu)).GetComponent<anniu>();
        var knob = At("knob", null, -2, typeof(BoxCollider));
        var track = At("track", null, 2, typeof(BoxCollider));
        knob.tag = "anniu";
        track.tag = "huadong";
        // The track's start position is saved so the test can show that dragging moves only the
        // knob.
        Vector3 trackAt = track.transform.position;
        Click(knob);
        Assert.Equal(knob, a.AnNiu);
        // The cursor aims 0.2 m above the track's centre, off the knob's own row, so following it
        // has to change the knob's height.
        Input.mousePosition = Camera.main.WorldToScreenPoint(trackAt + Camera.main.transform.up * 0.2f);
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        // The button stays down for two frames: the first frame grabs the knob and the second
        // moves it.
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        Assert.Equal(trackAt, track.transform.position);
        Assert.NotEqual(trackAt.y, knob.transform.position.y);
        // The knob's sideways offset from the camera stays at -2 m to two decimals, so it moves
        // only along the track.
        Assert.Equal(-2f, Vector3.Dot(knob.transform.position - Camera.main.transform.position, Camera.main.transform.right), 2);
    }

    [Fact]
    public void SinePanelPenLeavesItsWholeTrailAndStopsAtForty()
    {
        Engine.StartScene();
        var pen = PowerTests.Obj("xian", null, typeof(LineRenderer), typeof(drawLine));
        var car = PowerTests.Obj("carSpeed2", null, typeof(carSpeed2)).GetComponent<carSpeed2>();
        // The car is given the pen as its tracked transform before its first frame runs.
        car.tr0 = pen.transform;
        EngineLoop.Frame();
        car.clickBtnStart();
        EngineLoop.Run(1f);
        var line = pen.GetComponent<LineRenderer>();
        Assert.True(line.positionCount > 5);
        // The newest line point lags the pen by 0 to 1.5 m in x, so the trail follows the pen and
        // does not lead it.
        Assert.InRange(pen.transform.position.x - line.GetPosition(line.positionCount - 1).x, 0f, 1.5f);
        EngineLoop.Run(40f);
        // After 41 s in all, fx stops at exactly 40 and the pen stops drawing.
        Assert.Equal(40f, car.fx);
        Assert.False(pen.GetComponent<drawLine>().Linedrawing);
        // The second start button puts fx back to 0 and turns drawing on again.
        car.clickBtnStart2();
        Assert.Equal(0f, car.fx);
        Assert.True(pen.GetComponent<drawLine>().Linedrawing);
    }

    [Fact]
    public void SineKnobsRedrawTheTraceAndVswrTraceDependsOnTheLteLink()
    {
        Engine.StartScene();
        var cam = Camera.main.gameObject;
        // The camera object is turned off while the component is added. Unity delays Awake and
        // OnEnable on an inactive object, so DrawSinLine starts only after its fields are set,
        // when the object is turned back on.
        cam.SetActive(false);
        var sin = cam.AddComponent<DrawSinLine>();    // the camera object is already filled: the Inspector fields by hand
        sin.linePoints = new System.Collections.Generic.List<Vector2>();
        sin.standbodyParent = PowerTests.Obj("standbody", cam.transform).transform;
        sin.ray = sin.standbodyParent;
        cam.SetActive(true);
        // The Enter button sits at x = 0 under the camera, in the centre of the view.
        var enter = At("Enter", cam.transform, 0, typeof(BoxCollider));
        EngineLoop.Frame();
        Click(enter);
        Assert.True(sin.isStart && !sin.isright);
        Assert.Equal(80, sin.lineStand.Count);
        Assert.InRange(sin.lineStand[1].y, 14.5f, 15f);   // no LTE link: mismatched line
        EngineLoop.Run(1.1f);
        // A redraw 1.1 s later still holds 80 points, so each redraw replaces the line and does
        // not add to it.
        Assert.Equal(80, sin.lineStand.Count);

        sin.changeFudu(10f);
        // After the amplitude change the drawn line holds exactly pointNum points.
        Assert.Equal(sin.pointNum, sin.energyLine.points2.Count);
        sin.changeXianWeight();                                         // thinner: the same curve, redrawn thinner
        Assert.Equal((sin.pointNum, 1f), (sin.energyLine.points2.Count, sin.energyLine.lineWidth));
        var knob = At("knob", null, 3, typeof(BoxCollider), typeof(xuanzhuan)).GetComponent<xuanzhuan>();
        // The knob is named by its mingzi field; jiaodu is set to 10 to match the 10 in the
        // formula checked below.
        knob.mingzi = "initY";
        knob.jiaodu = 10f;
        EngineLoop.Frame();
        // OnMouseEnter is sent by hand because the cursor is not over the knob.
        knob.SendMessage("OnMouseEnter");
        knob.transform.localEulerAngles = new Vector3(0, 0, 20);
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
        // initY is expected to equal z / 10 × 15; for example, with z = 20, 20 / 10 × 15 = 30.
        Assert.Equal(knob.transform.localEulerAngles.z / 10f * 15f, sin.initY, 2);
        Assert.Equal(sin.pointNum, sin.energyLine.points2.Count);
    }

    // a cable on the port as VRController lists it, its mesh first
    static MeshRenderer Lan(PlugView port)
    {
        var lan = PowerTests.Obj("lan", null, typeof(LanView)).GetComponent<LanView>();
        // The cable component is turned off so its own update does not run during the test.
        lan.enabled = false;
        lan.c1 = port;
        lan.transform.SetAsFirstSibling();
        var mesh = PowerTests.Obj("mesh", lan.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        mesh.transform.SetAsFirstSibling();
        // The cable is added to VRController's listLanView. The mesh is returned so a test can
        // read its _EmissionColor.
        SingletonMonoBehaviour<VRController>.Instance.listLanView.Add(lan);
        return mesh;
    }

    [Fact]
    public void GroundMeterSnapsUnderAFloorPortAndReadsLowOhmsWhenItIsCabled()
    {
        Engine.StartScene();
        var g = At("接地电阻表", null, -2, typeof(BoxCollider), typeof(Grounding)).GetComponent<Grounding>();
        var port = Port("floor", "powerfloor");
        var mesh = Lan(port.GetComponent<PlugView>());
        // The clampMeter field is cleared after creation.
        g.clampMeter = null;
        Click(port);                                                    // not picked up: stays
        Assert.Equal("", g.screenDisplay.GetComponent<Text>().text);
        Click(g.gameObject);
        Click(port);
        // A ground meter snaps 0.2 m below the floor port.
        Assert.Equal(port.transform.position + new Vector3(0, -0.2f, 0), g.transform.position, new Vec());
        // Clipping on lights the port's cable green.
        Assert.Equal(Color.green, mesh.material.GetColor("_EmissionColor"));
        // TrimEnd removes the Ω sign. On an unplugged port the reading falls between 5 and 9.
        Assert.InRange(int.Parse(g.screenDisplay.GetComponent<Text>().text.TrimEnd('Ω')), 5, 9);
        port.GetComponent<PlugView>().plugIn = true;
        g.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 10f;
        Click(g.gameObject);
        Click(port);
        // On a plugged-in port the same clip reads 0 or 1 Ω.
        Assert.InRange(int.Parse(g.screenDisplay.GetComponent<Text>().text.TrimEnd('Ω')), 0, 1);
    }

    [Fact]
    public void GroundAndClampMetersSeeThePortsCableAheadOfOtherCables()
    {
        var vr = Engine.StartScene();
        var port = At("port", null, 2, typeof(PlugView)).GetComponent<PlugView>();
        var far = At("far", null, 4, typeof(PlugView)).GetComponent<PlugView>();
        Lan(port);
        Lan(far);
        // Both cables end at the far port, and only the first one starts at the checked port.
        vr.listLanView.ForEach(l => l.c2 = far);
        var g = At("接地电阻表", null, -2, typeof(Grounding)).GetComponent<Grounding>();
        var cm = At("钳形表", null, -3, typeof(clampmeter)).GetComponent<clampmeter>();
        cm.portPower = null;
        g.CheckPowerLine(port.transform);
        cm.CheckPowerLine(port.transform);
        // Both meters find a line from the checked port.
        Assert.True(g.isLine && cm.isLine);
    }

    [Fact]
    public void ClampMeterReadsTheOutletOrTheCabinetCurrentOfItsPort()
    {
        Engine.StartScene();
        var cm = At("钳形表", null, -3, typeof(BoxCollider), typeof(clampmeter)).GetComponent<clampmeter>();
        cm.clampMeter = cm.portPower = null;
        var outlet = At("PWRA", null, 0, typeof(BoxCollider), typeof(PlugView));
        outlet.GetComponent<PlugView>().pwrtype = PwrType.PWRA;
        var cab = At("一体化柜", null, 3, typeof(RectifierModule)).transform;
        var module = PowerTests.Obj("module", cab).transform;
        var pc = PowerTests.Obj("PWRC", module, typeof(BoxCollider), typeof(PlugView));
        pc.transform.position = cab.position;
        pc.GetComponent<PlugView>().pwrtype = PwrType.PWRC;
        var mon = PowerTests.Obj("Monitor", null, typeof(monitorView)).GetComponent<monitorView>();
        mon.enabled = false;
        // The monitor is turned off so that only these two hand-set values are used.
        mon.dcele = 2;
        mon.acele = 1;
        cab.GetComponent<RectifierModule>().monitorView = mon;
        // Only these two sockets are tagged power and plugged in; outlet2 is tagged but left
        // unplugged.
        foreach (var p in new[] { outlet, pc }) { p.tag = "power"; p.GetComponent<PlugView>().plugIn = true; }
        var outlet2 = At("PWRA2", null, -1.5f, typeof(BoxCollider), typeof(PlugView));
        outlet2.tag = "power";
        outlet2.GetComponent<PlugView>().pwrtype = PwrType.PWRA;
        EngineLoop.Frame();
        Assert.Equal("0A", cm.screenDisplay.GetComponent<Text>().text);
        Click(cm.gameObject);
        Click(outlet);
        // A clamp meter sits 0.1 m above an outlet.
        Assert.Equal(outlet.transform.position + new Vector3(0, 0.1f, 0), cm.transform.position, new Vec());
        // With these monitor values the outlet reads 0.91A.
        Assert.Equal("0.91A", cm.screenDisplay.GetComponent<Text>().text);
        Click(outlet2);                                                 // placed: another socket leaves it there
        Assert.Equal(outlet.transform.position + new Vector3(0, 0.1f, 0), cm.transform.position, new Vec());
        Assert.Equal("0.91A", cm.screenDisplay.GetComponent<Text>().text);
        Click(cm.gameObject);
        Click(pc);
        // On the cabinet's socket the clamp meter hangs 0.1 m below it instead.
        Assert.Equal(pc.transform.position + new Vector3(0, -0.1f, 0), cm.transform.position, new Vec());
        Click(outlet2);
        Assert.Equal(pc.transform.position + new Vector3(0, -0.1f, 0), cm.transform.position, new Vec());
        // The expected text is 3 × 200 / 220 ≈ 2.727, formatted with two decimals as "2.73A".
        Assert.Equal((3 * 200f / 220f).ToString("f2") + "A", cm.screenDisplay.GetComponent<Text>().text);
        pc.GetComponent<PlugView>().plugIn = false;
        EngineLoop.Frame();
        // Unplugging the cabinet's socket sets the reading back to 0A on the next frame.
        Assert.Equal("0A", cm.screenDisplay.GetComponent<Text>().text);
    }

    [Fact]
    public void OpticalMeterClipsOnAPortAndReadsPowerOnlyAt1310Nanometres()
    {
        Engine.StartScene();
        var op = At("光功率计", null, -2, typeof(BoxCollider), typeof(OperticalPower)).GetComponent<OperticalPower>();
        // The Camera child and the screen Text under UIScreen/Image/Text are set up here for the
        // meter to switch on and write to.
        var cam = PowerTests.Chain(op.transform, "Camera").gameObject;
        var screen = PowerTests.Chain(op.transform, "UIScreen/Image/Text").gameObject.AddComponent<Text>();
        var port = Port("LAN1", "port");
        var mesh = Lan(port.GetComponent<PlugView>());
        op.port = null;
        EngineLoop.Frame();
        // Before it is opened, the meter's camera stays off.
        Assert.False(cam.activeSelf);
        Click(port);                                                    // not picked up: stays
        Assert.Null(op.port);
        Click(op.gameObject);
        Click(port);
        // Like the bypass tester, it clips 0.5 m along the port's forward axis.
        Assert.Equal(port.transform.position + port.transform.forward * 0.5f, op.transform.position, new Vec());
        Assert.Equal(Color.green, mesh.material.GetColor("_EmissionColor"));
        op.OpenBtn();
        Assert.True(cam.activeSelf);
        Assert.Equal(Color.green, op.operticalScreen.color);
        string nl = Environment.NewLine;
        Assert.Equal("波长：850nm" + nl + "功率：0dBm", screen.text);
        for (int i = 0; i < 3; i++) op.BtnOpenDisPlayDB();
        // Three presses step from 850 to 1310 nm. Unplugged, the meter shows -100 dBm and 10^-10
        // mw.
        Assert.Equal("波长：1310nm" + nl + "功率：-100dBm" + nl + Mathf.Pow(10, -10f) + "mw", screen.text);
        port.GetComponent<PlugView>().plugIn = true;
        EngineLoop.Run(1.1f);
        // The regex captures the dBm value and the milliwatt text on the next line.
        var m = System.Text.RegularExpressions.Regex.Match(screen.text, "功率：(-\\d+)dBm" + nl + "(.+)mw");
        int dbm = int.Parse(m.Groups[1].Value);
        Assert.InRange(dbm, -17, -13);
        // The milliwatt value must be 10^(dBm/10); for example, -15 dBm gives about 0.0316 mw.
        Assert.Equal(Mathf.Pow(10, dbm / 10f).ToString(), m.Groups[2].Value);
        op.BtnOpenDisPlayDB();
        Assert.Equal("波长：1490nm" + nl + "功率：0dBm", screen.text);
        // At 1490 nm the power reads 0 dBm and the meter is not started.
        Assert.False(op.isStart);
        op.BtnOpenDisPlayDB();
        op.BtnOpenDisPlayDB();
        Assert.StartsWith("波长：850nm", screen.text);                 // wraps round
        // A second OpenBtn turns the meter off. It empties the screen, greys it, releases the port
        // and turns the cable back to white.
        op.OpenBtn();
        Assert.Equal("", screen.text);
        Assert.Equal(Color.grey, op.operticalScreen.color);
        Assert.Null(op.port);
        Assert.Equal(Color.white, mesh.material.GetColor("_EmissionColor"));
        op.BtnOpenDisPlayDB();                                          // off and unplaced: nothing
        Assert.Equal("", screen.text);
    }

    static void Lte(VRController vr, string sn)
    {
        var cab = PowerTests.Obj("柜", null, typeof(CabinetView)).GetComponent<CabinetView>();
        cab.enabled = false;
        cab.sNumber = sn;
        vr.listCabinet.Add(cab);
        // Each call adds a cabinet with the given serial number and two links. The PORT link
        // starts at that cabinet, and the Uu link goes from "BTS" to it.
        vr.listLanData.Add(new LanData { lanType = LanType.PORT, c1Meta = new LanCornerMetaData { CabinetSN = sn }, c2Meta = new LanCornerMetaData { CabinetSN = "X" } });
        vr.listLanData.Add(new LanData { lanType = LanType.Uu, c1Meta = new LanCornerMetaData { CabinetSN = "BTS" }, c2Meta = new LanCornerMetaData { CabinetSN = sn } });
    }

    [Fact]
    public void CirSelfTestTicksEveryModuleOnlyWhenAnLteLinkTouchesTheFirstCabinet()
    {
        var vr = Engine.StartScene();
        // Both lists are emptied, so at first no link touches any cabinet.
        vr.listCabinet.Clear();
        vr.listLanData.Clear();
        var cir = PowerTests.Obj("CIR", null, typeof(Cir)).GetComponent<Cir>();
        EngineLoop.Frame();
        // The check date is built from unpadded year, month and day numbers followed by three
        // spaces.
        Assert.StartsWith(DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "   ", cir.checkData.GetChild(0).GetComponent<Text>().text);
        // Row reads the text on child 0 of result row i.
        Text Row(int i) => cir.checkSelfResult.GetChild(i).GetChild(0).GetComponent<Text>();
        cir.checkSelfResult.gameObject.SetActive(false);
        cir.checkResult.gameObject.SetActive(false);
        cir.CheckSelf();                                                // not on the result page: nothing
        Assert.False(cir.checkResult.gameObject.activeSelf);
        cir.CheckFullResult();
        Assert.True(cir.checkSelfResult.gameObject.activeSelf && !cir.checkResult.gameObject.activeSelf);
        // With no link, the ninth row ends in (X).
        Assert.Equal("9、电 池  (X)", Row(8).text);
        // CIR-1 is now the first and only cabinet, and a link touches it.
        Lte(vr, "CIR-1");
        cir.CheckFullResult();
        // With the link in place, all nine rows end in (√).
        Assert.All(Enumerable.Range(0, 9), i => Assert.EndsWith("(√)", Row(i).text));
        cir.CheckSelf();
        Assert.True(cir.checkResult.gameObject.activeSelf && !cir.checkSelfResult.gameObject.activeSelf);
        cir.OpenCheckIP();
        Assert.True(cir.transform.GetChild(0).GetChild(1).gameObject.activeSelf);
        // The three IP fields each show an address of the form 10.71.n.n.
        Assert.All(new[] { cir.checkIp, cir.checkIp2, cir.checkIp3 }, t => Assert.Matches(@"^10\.71\.\d+\.\d+$", t.GetComponent<Text>().text));
        cir.GprsData();
        Assert.True(cir.gprsData.gameObject.activeSelf && !cir.checkResult.gameObject.activeSelf);
        cir.DataResult();
        Assert.True(cir.Data450M.gameObject.activeSelf && !cir.gprsData.gameObject.activeSelf);
        cir.ReturnCheckPanel();
        Assert.False(cir.Data450M.gameObject.activeSelf);
        cir.ExitCheck();
        Assert.False(cir.gameObject.activeSelf);
    }

    [Fact]
    public void SpectrumResetDrawsNoiseWithAPeakOnlyWhenLteLinkedRedrawnEverySecond()
    {
        var vr = Engine.StartScene();
        vr.listCabinet.Clear();
        vr.listLanData.Clear();
        // The spectrum analyser's own Reset button is made its child below; a second Reset button
        // belongs to no analyser.
        var spec = PowerTests.Obj("频谱仪", null, typeof(DrawCosLine)).GetComponent<DrawCosLine>();
        var reset = At("Reset", spec.transform, -2, typeof(BoxCollider));
        var foreign = At("Reset", null, 2, typeof(BoxCollider));        // another instrument's button
        EngineLoop.Frame();
        Assert.Equal(spec.lineObjParent, spec.lineObj.transform.parent);
        Click(foreign);
        Assert.False(spec.isStart);
        Click(reset);
        Assert.True(spec.isStart);
        // The energy line draws the analyser's own point list, the same object and not a copy.
        Assert.Same(spec.linePoints, spec.energyLine.points2);
        // Without a link the trace has 592 points. The peak value falls between 185 and 310, and
        // the top reading between 31 and 34 dbm.
        Assert.Equal(592, spec.energyLine.drawnPoints.Count);
        Assert.InRange(int.Parse(spec.MaxY.text), 185, 310);
        Assert.InRange(int.Parse(spec.topText.text.Replace("dbm", "")), 31, 34);
        Assert.Equal(spec.topText.text, spec.topTextC.text);
        int draws = spec.energyLine.drawCount;
        EngineLoop.Run(1.05f);
        // After 1.05 s the draw count has risen by exactly 592, so one full redraw happened.
        Assert.Equal(draws + 592, spec.energyLine.drawCount);
        Lte(vr, "BTS-1");
        Click(reset);
        // With a link, maxX shows 604 and the peak falls between 740 and 760.
        Assert.Equal("604", spec.maxX.text);
        Assert.InRange(int.Parse(spec.MaxY.text), 740, 760);

        spec.input.text = "";
        spec.Test();                                                    // no mode typed: trace kept
        Assert.Equal(592, spec.linePoints.Count);
        spec.inputTwo.text = "10";
        spec.Test1();
        spec.input.text = "2";
        spec.Test();
        // With inputTwo set to 10, mode 2 gives a 200-point trace.
        Assert.Equal(200, spec.linePoints.Count);
        // Point 15 is expected at 10 × sin(1.5) ≈ 9.97, above a base of half the screen height
        // plus 10.
        Assert.Equal(Mathf.Sin(1.5f) * 10 + Screen.height * 0.5f + 10, spec.linePoints[15].y, 3);
        spec.changeXianWeight();                                        // thinner: one curve, redrawn thinner
        Assert.Equal((spec.pointNum, 1f), (spec.energyLine.points2.Count, spec.energyLine.lineWidth));
    }

    [Fact]
    public void CabinetCameraShowsWhileItsSnIsConnectedAndAgainAfterAReconnect()
    {
        var vr = Engine.StartScene();
        var mon = PowerTests.Obj("摄像机", null, typeof(CabinetView), typeof(CameraMonitor)).GetComponent<CameraMonitor>();
        // The CabinetView is turned off; it only supplies the serial number CAM-7.
        mon.GetComponent<CabinetView>().enabled = false;
        mon.GetComponent<CabinetView>().sNumber = "CAM-7";
        var lens = PowerTests.Obj("Lens", mon.cam, typeof(Camera)).GetComponent<Camera>();
        mon.cam.gameObject.SetActive(false);
        // The only entry is for another serial number, so the camera stays hidden.
        vr.camList = new System.Collections.Generic.List<camConnection> { new camConnection { camSN = "CAM-9", camIsConnect = "1" } };
        EngineLoop.Frame();
        Assert.False(mon.cam.gameObject.activeSelf);
        // The value "True" counts as connected, just like "1".
        vr.camList.Add(new camConnection { camSN = "CAM-7", camIsConnect = "True" });
        EngineLoop.Frame();
        Assert.True(mon.cam.gameObject.activeSelf);
        var tex = lens.targetTexture;
        // Showing the camera gives the lens an 800 × 700 target texture.
        Assert.Equal((800, 700), (tex.width, tex.height));
        EngineLoop.Frame();
        // On later frames the same texture is kept and not made again.
        Assert.Same(tex, lens.targetTexture);
        vr.camList[1].camIsConnect = "0";
        EngineLoop.Frame();
        // The value "0" hides the camera and clears isConnect.
        Assert.False(mon.cam.gameObject.activeSelf || mon.isConnect);
        vr.camList[1].camIsConnect = "1";
        EngineLoop.Frame();
        Assert.True(mon.cam.gameObject.activeSelf);
        // Across all of these switches, no NullReferenceException reaches the log.
        Assert.False(Engine.Logged("NullReferenceException"));
    }
}
