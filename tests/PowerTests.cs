/*
 * Runs the power simulation of a scene started by Engine.StartScene: source cabinets, the
 * integrated cabinet's power module, DC and AC breakers, the UPS, battery banks with their
 * jumpers, board LEDs and the monitor screens that read them. Helpers such as Obj, Socket, Source,
 * Module and Cable build each part from bare GameObjects and wire only the references a test
 * needs. Tests advance time with EngineLoop.Frame and EngineLoop.Run and act through the
 * components' own toggle methods or pointer clicks. They then check component flags, lamp material
 * colours, transform angles, text fields and the lists of Accident.Instance. Some components are
 * disabled, and their flags are set directly instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PowerTests
{
    // an object as the scene holds it, with several components
    internal static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        var go = new GameObject(name);
        // Adding components to an inactive object defers their Awake until SetActive(true), so
        // EngineLoop.Populate runs on the object before any of its components wake.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        foreach (var t in comps) go.AddComponent(t);
        EngineLoop.Populate(go);
        go.SetActive(true);
        return go;
    }

    internal static List<MeshRenderer> Lamps(Transform parent, int n)
    {
        // Creates n objects lamp0 to lamp(n-1) under parent, each with a MeshRenderer; tests
        // assign the list to pilotLightControl fields and read material colours back by index.
        return Enumerable.Range(0, n).Select(i => Obj("lamp" + i, parent, typeof(MeshRenderer)).GetComponent<MeshRenderer>()).ToList();
    }

    internal static Transform Chain(Transform t, string path)
    {
        // Walks the slash-separated path one name at a time, reusing a child when Find returns it
        // and creating a plain child otherwise. It returns the last transform, so
        // ToolControls/LinkLock/Background/Checkmark yields the Checkmark transform.
        foreach (var n in path.Split('/')) t = t.Find(n) ?? Obj(n, t).transform;
        return t;
    }

    // the start scene in learning-power mode (accidents on)
    static VRController Learning()
    {
        var vr = Engine.StartScene();
        vr.learningPower = true;
        return vr;
    }

    [Fact]
    public void PowerModeButtonAndLinkLockSwitchLearningPower()
    {
        var vr = Engine.StartScene();
        var btn = Obj("PowerModle", null, typeof(ButtonDecs), typeof(ShowBtnDecs), typeof(PowerModle)).GetComponent<PowerModle>();
        // Each ChangePowerModle call flips learningPower. From the started scene the first call
        // leaves it false, enables noPowerM, disables powerM and changes the description text; the
        // second call sets it back.
        btn.ChangePowerModle();
        Assert.False(vr.learningPower);
        Assert.True(btn.noPowerM.enabled && !btn.powerM.enabled);
        Assert.Equal("非电源模式", btn.GetComponent<ShowBtnDecs>().btnDecs.GetChild(0).GetComponent<Text>().text);
        btn.ChangePowerModle();
        Assert.True(vr.learningPower);
        Assert.Equal("电源模式", btn.GetComponent<ButtonDecs>().buttonDecs);

        var ui = SingletonMonoBehaviour<UIController>.Instance;
        // The checkmark path is created under the UIController before the toggle; each ToggleLink
        // call is checked to set learningPower and the checkmark's active state together.
        var check = Chain(ui.transform, "ToolControls/LinkLock/Background/Checkmark");
        ui.OpenChangeWarning();
        ui.ToggleLink();
        Assert.False(vr.learningPower);
        Assert.False(check.gameObject.activeSelf);
        ui.ToggleLink();
        Assert.True(vr.learningPower && check.gameObject.activeSelf);
    }

    [Fact]
    public void SourceCabinetSwitchTurnsTheLampGreenAndAShortBurnsItDownAfterTenSeconds()
    {
        var vr = Engine.StartScene();
        // The door object carries both the lamp control and the switch, with three lamps under it;
        // one second lets the switch finish turning to 58 degrees on z, with lamps[1] green.
        var cab = Obj("电源柜1", null).transform;
        var psc = Obj("Door", cab, typeof(pilotLightControl), typeof(PowerSourceControl)).GetComponent<PowerSourceControl>();
        var lamps = psc.GetComponent<pilotLightControl>().lt = Lamps(psc.transform, 3);
        psc.OpenOrClosePowerSorce();
        EngineLoop.Run(1f);
        Assert.True(psc.pwrOpen && psc.isClose);
        Assert.Equal(58f, psc.powerSourceOpen.localEulerAngles.z, 1);
        Assert.Equal(Color.green, lamps[1].material.color);
        psc.OpenOrClosePowerSorce();
        EngineLoop.Run(1f);
        Assert.False(psc.pwrOpen);
        Assert.Equal(Color.grey, lamps[1].material.color);
        // isShort is set while the switch is off, and a second with the switch off records no
        // accident.
        psc.isShort = true;
        EngineLoop.Run(1f);
        Assert.Empty(Accident.Instance.listAccident);   // no fire while the switch is off
        // Switching on with isShort set lists one accident named after the cabinet and puts the
        // door transform first in currBuild. It also adds one fire effect child and activates the
        // water fog.
        psc.OpenOrClosePowerSorce();
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "短路电源柜1" }, Accident.Instance.listAccident);
        Assert.Equal(psc.transform, Accident.Instance.currBuild[0]);
        Assert.Equal(1, psc.effectFireParent.childCount);
        Assert.True(vr.waterFog.gameObject.activeSelf);
        Assert.Equal(1, Pending("DelDevice"));                         // one burn-down, not one a frame
        // Ten seconds later the cabinet has been destroyed, which the overloaded
        // UnityEngine.Object equality reports as == null, and the fog is off.
        EngineLoop.Run(10f);
        Assert.True(cab == null);
        Assert.False(vr.waterFog.gameObject.activeSelf);
    }

    // the Invoke calls the engine stand-in holds for that method
    static int Pending(string method)
    {
        // Reads EngineLoop's non-public static s_Invokes by reflection and counts the entries
        // whose Method field equals the given name.
        var all = (System.Collections.IEnumerable)typeof(EngineLoop).GetField("s_Invokes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        return all.Cast<object>().Count(i => (string)i.GetType().GetField("Method").GetValue(i) == method);
    }

    /// <summary>
    /// Builds a pack with three terminals A, B and C, B marked positive, plugStart A and PlugEnd C;
    /// with closedLoop, A's opposite terminal is C itself, otherwise B.
    /// </summary>
    static LinkCheck Pack(string name, bool closedLoop)
    {
        var pack = Obj(name, null, typeof(BatteryControl), typeof(LinkCheck)).GetComponent<LinkCheck>();
        var a = Obj("A", pack.transform, typeof(BatteryEleOpp), typeof(PlugView)).transform;
        var b = Obj("B", pack.transform, typeof(BatteryEleOpp), typeof(PlugView)).transform;
        var c = Obj("C", pack.transform, typeof(BatteryEleOpp), typeof(PlugView)).transform;
        a.GetComponent<BatteryEleOpp>().oppsiteBattery = closedLoop ? c : b;
        b.GetComponent<BatteryEleOpp>().isPositive = true;
        pack.plugStart = a;
        pack.PlugEnd = c;
        return pack;
    }

    [Fact]
    public void EachShortedBatteryPackIsListedByNameBurnsAndIsDeleted()
    {
        var vr = Engine.StartScene();
        var open = Pack("电池组0", false);
        open.GetComponent<BatteryControl>().batteryEle.Add(new BatteryElectrode());   // one jumper only: open circuit
        var one = Pack("电池组1", true);
        var two = Pack("电池组2", true);
        // One second lists the two closed packs by name, in creation order, while the open pack is
        // not marked as a circuit; the first closed pack gains one fire effect child and turns the
        // water fog on.
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "短路电池组1", "短路电池组2" }, Accident.Instance.listAccident);
        Assert.False(open.isCircuit);
        Assert.True(one.isCircuit && one.effect.childCount == 1 && vr.waterFog.gameObject.activeSelf);
        // After ten more seconds both burning packs are destroyed and the open one still exists.
        EngineLoop.Run(10f);
        Assert.True(one == null && two == null);
        Assert.True(open != null);
    }

    [Fact]
    public async Task JumpersThatRunRoundACellWithoutReachingTheEndGiveAnOpenCircuitAndDoNotHang()
    {
        Engine.StartScene();
        var pack = Pack("电池组", false);                              // A's cell is A/B; the walk must reach C
        Transform a = pack.plugStart, b = pack.transform.Find("B");
        // B now points back at A, so A and B form a cell whose terminals lead only to each other
        // and not to C.
        b.GetComponent<BatteryEleOpp>().oppsiteBattery = a;
        var bank = pack.GetComponent<BatteryControl>();
        EngineLoop.Frame();
        // Two identical jumpers between A and B are added after a frame, giving the walk a loop to
        // go round.
        for (int i = 0; i < 2; i++) bank.batteryEle.Add(new BatteryElectrode { batterys = { a, b } });
        await Task.Run(pack.LinkCheak).WaitAsync(TimeSpan.FromSeconds(5));   // a hang ends in a TimeoutException
        Assert.False(pack.isCircuit);
        // The bank is given the same endpoints, and CheckBattery must likewise finish within five
        // seconds and leave voltage at 0.
        bank.plugStart = a;
        bank.PlugEnd = pack.PlugEnd;
        await Task.Run(bank.CheckBattery).WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(0, bank.voltage);
    }

    [Fact]
    public void DeletingAJumperCableDropsItFromTheBatteryBank()
    {
        var vr = Engine.StartScene();
        var bank = Obj("电池组", null, typeof(BatteryControl)).GetComponent<BatteryControl>();
        // All five ports report the bank as their layout, so the test can see which ones lose it
        // when their jumper goes.
        var ports = Enumerable.Range(0, 5).Select(i => Obj("P" + i, bank.transform, typeof(PlugView)).transform).ToList();
        ports.ForEach(p => p.GetComponent<PlugView>().layout = bank.transform);
        var j1 = new BatteryElectrode { batterys = { ports[0], ports[1] } };
        var j2 = new BatteryElectrode { batterys = { ports[2], ports[3] } };
        var loose = new BatteryElectrode { batterys = { ports[4] } };
        bank.batteryEle.AddRange(new[] { loose, j1, j2 });
        // A tenth of a second is enough for the bank to drop the one-ended jumper and keep j1 and
        // j2 in order.
        EngineLoop.Run(0.1f);
        Assert.Equal(new[] { j1, j2 }, bank.batteryEle);   // a jumper with one end is dropped
        // Setting removeLanData with the serial of port 0 makes the bank remove j1 and clear the
        // layout of its other end, port 1. j2's ports keep theirs, removeLanData returns to null
        // and no InvalidOperationException reaches the log.
        vr.removeLanData = new LanData { c1Meta = new LanCornerMetaData { sNumber = ports[0].GetComponent<PlugView>().data.sNumber } };
        EngineLoop.Run(0.1f);
        Assert.Equal(new[] { j2 }, bank.batteryEle);
        Assert.Null(ports[1].GetComponent<PlugView>().layout);
        Assert.NotNull(ports[2].GetComponent<PlugView>().layout);
        Assert.Null(vr.removeLanData);
        Assert.False(Engine.Logged("InvalidOperationException"));
    }

    /// <summary>
    /// A terminal with BatteryEleOpp and PlugView whose power type and data title are set; the
    /// wiring tests compare these titles between cable ends.
    /// </summary>
    static PlugView Port(string name, Transform parent, PwrType type, string title)
    {
        var p = Obj(name, parent, typeof(BatteryEleOpp), typeof(PlugView)).GetComponent<PlugView>();
        p.pwrtype = type;
        p.data.title = title;
        return p;
    }

    [Fact]
    public void DcDeviceWiredToAWrongTerminalCatchesFireAndCannotBeSwitchedOn()
    {
        Learning();
        var room = Obj("Room", null).transform;
        var dc = Obj("DC", room, typeof(PowerDC));
        // The DC unit's component is disabled, so its Update does not run; its voltage is set to
        // 48 by hand, and it is not opened in this test.
        dc.GetComponent<PowerDC>().enabled = false;
        dc.GetComponent<PowerDC>().vol = 48;
        var dev = Obj("设备1", room, typeof(HighlightableObject), typeof(UnderVoltageDev)).GetComponent<UnderVoltageDev>();
        var board = Obj("board", dev.transform).transform;
        // The device's plug is titled PWR_B while both cables start from PWR_A terminals of the DC
        // unit, the mismatch this test expects to short.
        var plug = Port("PWRD1", board, PwrType.PWRD, "PWR_B");
        var sw = Obj("switch", dev.transform, typeof(BoxCollider), typeof(MeshRenderer), typeof(PowerSwitch)).GetComponent<PowerSwitch>();
        for (int i = 0; i < 2; i++)
        {
            // Each cable's renderer and view are disabled so their Update does not run. The view's
            // two ends are both the device plug, while the renderer runs from a DC terminal to the
            // plug.
            var cable = Obj("cable" + i, room, typeof(LanView), typeof(MyCurveRenderer));
            cable.GetComponent<MyCurveRenderer>().enabled = cable.GetComponent<LanView>().enabled = false;
            cable.GetComponent<MyCurveRenderer>().tranPower = Port("PWRT" + i, dc.transform, PwrType.PWRT, "PWR_A").transform;
            cable.GetComponent<MyCurveRenderer>().tranDevices = plug.transform;
            cable.GetComponent<LanView>().c1 = plug;
            cable.GetComponent<LanView>().c2 = plug;
            dev.lineD.Add(cable.GetComponent<MyCurveRenderer>());
        }
        // One frame lets the device start before its switch is clicked twice; afterwards one
        // accident naming the device is listed, one fire effect sits under it, and the switch is
        // shorted and off.
        EngineLoop.Frame();
        for (int i = 0; i < 2; i++) EngineLoop.Pointer(sw.gameObject, "click");
        Assert.Equal(new[] { "短路设备1" }, Accident.Instance.listAccident);
        Assert.Equal(1, dev.effectFireParent.childCount);
        Assert.True(sw.isShort);
        Assert.False(sw.isOn);
    }

    [Fact]
    public void DcDeviceSwitchFindsNoPowerOnceItsSecondCableIsDeleted()
    {
        Learning();
        var dc = Obj("DC", null, typeof(PowerDC)).GetComponent<PowerDC>();
        dc.enabled = false;
        dc.vol = 48;
        // Here the DC unit is open and the plug's title matches the cables', so the first click
        // turns the switch on.
        dc.isOpen = true;
        var dev = Obj("设备1", null, typeof(HighlightableObject), typeof(UnderVoltageDev)).GetComponent<UnderVoltageDev>();
        var plug = Port("PWRD1", Obj("board", dev.transform).transform, PwrType.PWRD, "PWR_A");
        var sw = Obj("switch", dev.transform, typeof(BoxCollider), typeof(MeshRenderer), typeof(PowerSwitch)).GetComponent<PowerSwitch>();
        for (int i = 0; i < 2; i++)
        {
            var cable = Obj("cable" + i, null, typeof(LanView)).GetComponent<MyCurveRenderer>();
            cable.enabled = cable.GetComponent<LanView>().enabled = false;
            cable.tranPower = Port("PWRT" + i, dc.transform, PwrType.PWRT, "PWR_A").transform;
            cable.tranDevices = plug.transform;
            dev.lineD.Add(cable);
        }
        EngineLoop.Frame();
        EngineLoop.Pointer(sw.gameObject, "click");
        Assert.True(sw.open && sw.isOn);
        UnityEngine.Object.Destroy(dev.lineD[1].gameObject);            // deleted at the end of this frame; the click comes before the device's next Update
        // After this frame the destroyed cable is gone, so the next click sees one cable: the
        // switch stays off and lineD is pruned to one entry.
        EngineLoop.Frame();
        EngineLoop.Pointer(sw.gameObject, "click");
        Assert.False(sw.open);
        Assert.Single(dev.lineD);
    }

    // a cabinet's power socket: nothing plugged in, no children
    static PlugView Socket(string name, Transform parent, PwrType type, string title)
    {
        var p = Port(name, parent, type, title);
        p.data.lanType = LanType.PWR;
        // Power sockets start empty: the layout and opposite terminal are cleared and any children
        // are removed with DestroyImmediate, whose removal shows in childCount at once, whereas
        // Destroy waits for the end of the frame.
        p.layout = p.GetComponent<BatteryEleOpp>().oppsiteBattery = null;
        while (p.transform.childCount > 0) UnityEngine.Object.DestroyImmediate(p.transform.GetChild(0).gameObject);
        return p;
    }

    // a source cabinet: door switch (child 0), n source ports titled title
    static Transform Source(string name, int n, string title)
    {
        var cab = Obj(name, null).transform;
        // The door with its switch and three lamps is created first, since Flip and several
        // assertions take the switch from child 0.
        Obj("Door", cab, typeof(pilotLightControl), typeof(PowerSourceControl)).GetComponent<pilotLightControl>().lt = Lamps(cab.GetChild(0), 3);
        cab.gameObject.AddComponent<lightOff>();
        var panel = Obj("Panel", cab).transform;
        // The n sockets S0 to S(n-1) sit under Panel with the PWRSource type and the given title.
        for (int i = 0; i < n; i++) Socket("S" + i, panel, PwrType.PWRSource, title);
        return cab;
    }

    // the power module of an integrated cabinet (with its monitor screen and battery readout) and its n input ports
    static PowerSource Module(Transform cab, int n)
    {
        // The module's single alarm lamp is ltAlarmPowerSource[0]; the monitor is a sibling whose
        // openPowerSource and openUPS both point at the module, and ModuleBattery points back at
        // the monitor.
        var m = Obj("Module", cab, typeof(pilotLightControl), typeof(PowerSource)).GetComponent<PowerSource>();
        m.portNum = n;
        m.GetComponent<pilotLightControl>().ltAlarmPowerSource = Lamps(m.transform, 1);
        var mon = Obj("Monitor", cab, typeof(monitorView)).GetComponent<monitorView>();
        mon.openPowerSource = mon.openUPS = m.transform;
        mon.battery = Obj("Battery", cab, typeof(BatteryLine)).transform;
        mon.monitorPannel = new List<Transform> { Obj("Pannel", mon.transform).transform };
        m.ModuleBattery = mon.transform;
        for (int i = 0; i < n; i++)
        {
            // Each input socket C0 to C(n-1) is a PWRC socket titled PWR_A, carrying a GetSwitch
            // that points at the module object.
            Socket("C" + i, m.transform, PwrType.PWRC, "PWR_A").gameObject.AddComponent<GetSwitch>().allSwicth = m.gameObject;
        }
        return m;
    }

    static MyCurveRenderer Cable(Transform from, Transform to)
    {
        var c = Obj("cable", null, typeof(MyCurveRenderer)).GetComponent<MyCurveRenderer>();
        // Both cable ends are cleared before Draw(from, to); the sparks test later reads tranSou
        // and tranPow back, so Draw fills them.
        c.tranPow = c.tranSou = null;
        c.Draw(from, to);
        return c;
    }

    /// <summary>
    /// Toggles the door switch of a cabinet built by Source.
    /// </summary>
    static void Flip(Transform src) { src.GetChild(0).GetComponent<PowerSourceControl>().OpenOrClosePowerSorce(); }

    [Fact]
    public void PowerModuleRunsOnlyOnAFullCablingFromAnOpenSourceCabinet()
    {
        var vr = Learning();
        var src = Source("电源柜A", 3, "PWR_A");
        var cab = Obj("一体化柜", null).transform;
        var m = Module(cab, 3);
        // Only two of the module's three inputs are cabled at first.
        var lines = Enumerable.Range(0, 2).Select(i => Cable(src.Find("Panel").GetChild(i), m.transform.Find("C" + i))).ToList();
        // The module switch is turned on with the source cabinet still off; after a second the
        // source check passes and both cables are marked under-voltage, yet the module stays off.
        m.OpenOrClosePower();
        EngineLoop.Run(1f);
        Assert.True(m.powerSourceCheck);
        Assert.False(m.isOpen);                                         // source switch off, 2 of 3 cables
        Assert.True(lines.All(l => l.isUnderVolt));
        // The third cable completes the cabling, but the module stays off until the source switch
        // is flipped.
        Cable(src.Find("Panel").GetChild(2), m.transform.Find("C2"));
        EngineLoop.Run(0.1f);
        Assert.False(m.isOpen);
        Flip(src);
        // With all three cables on an open source, the module runs and records the source cabinet.
        // The source's lightOff records the integrated cabinet, and the module's alarm lamp turns
        // red.
        EngineLoop.Run(1f);
        Assert.True(m.isOpen && m.powerSourceLine);
        Assert.Equal(src, m.powerSource);
        Assert.Equal(cab, src.GetComponent<lightOff>().powerCabinet);
        Assert.Equal(Color.red, m.GetComponent<pilotLightControl>().ltAlarmPowerSource[0].material.color);
        // Switching the module off greys the lamp, and the whole sequence raised no accident.
        m.OpenOrClosePower();
        EngineLoop.Run(0.1f);
        Assert.False(m.isOpen);
        Assert.Equal(Color.grey, m.GetComponent<pilotLightControl>().ltAlarmPowerSource[0].material.color);
        Assert.Empty(Accident.Instance.listAccident);

        vr.learningPower = false;                                       // normal mode: the switch alone drives the monitor page
        m.OpenOrClosePower();
        EngineLoop.Run(0.1f);
        var mon = m.ModuleBattery.GetComponent<monitorView>();
        Assert.True(m.isOpen && mon.firstPage.gameObject.activeSelf);
    }

    [Fact]
    public void PowerModuleTakesItsDcFlagsFromTheFirstOpenDcUnitEachFrame()
    {
        Learning();
        var m = Module(Obj("一体化柜", null).transform, 1);
        PowerDC rect = Obj("Rect", null, typeof(PowerDC)).GetComponent<PowerDC>(), bat = Obj("Bat", null, typeof(PowerDC)).GetComponent<PowerDC>();
        // Both DC units are disabled and their flags are set by hand; the module reads them in
        // list order, rectifier first, then battery.
        rect.enabled = bat.enabled = false;
        bat.isBattery = bat.isOpen = true;
        m.batteryDC.AddRange(new[] { rect, bat });
        EngineLoop.Frame();
        // With only the battery unit open, the module takes both isDc and isBattery from it.
        Assert.True(m.isDc && m.isBattery);
        rect.isOpen = true;                                             // the rectifier unit comes first
        EngineLoop.Frame();
        Assert.True(m.isDc && !m.isBattery);
        // With the list empty, isDc reads false on the next frame.
        m.batteryDC.Clear();
        EngineLoop.Frame();
        Assert.False(m.isDc);
    }

    [Fact]
    public void WrongTitleShortsTheSourceAndTheCablingOfAnotherCabinetDoesNotCount()
    {
        Learning();
        var other = Source("电源柜B", 1, "PWR_B");
        var src = Source("电源柜A", 2, "PWR_A");
        var m = Module(Obj("一体化柜", null).transform, 2);
        // This cable from cabinet B is titled PWR_B, against the module's PWR_A input.
        Cable(other.Find("Panel/S0"), m.transform.Find("C0"));          // wrong title, alone on its cabinet: no short
        Cable(src.Find("Panel/S0"), m.transform.Find("C0"));
        Cable(src.Find("Panel/S1"), m.transform.Find("C1"));
        Flip(src);
        m.OpenOrClosePower();
        EngineLoop.Run(1f);
        // Cabinet A's matching cables win: it becomes the module's source, and B's lightOff gets
        // no power cabinet.
        Assert.Equal(src, m.powerSource);
        Assert.True(m.isOpen);
        Assert.Null(other.GetComponent<lightOff>().powerCabinet);

        // Retitling one of A's live sockets to PWR_B shorts cabinet A within half a second and
        // lists that single accident.
        src.Find("Panel/S1").GetComponent<PlugView>().data.title = "PWR_B";
        EngineLoop.Run(0.5f);
        Assert.True(src.GetChild(0).GetComponent<PowerSourceControl>().isShort);
        Assert.Equal(new[] { "短路电源柜A" }, Accident.Instance.listAccident);
        m.OpenOrClosePower();                                           // the module switch resets the accident list and its devices together
        Assert.Empty(Accident.Instance.listAccident);
        Assert.Empty(Accident.Instance.currBuild);
    }

    [Fact]
    public void PlugingIntoALiveSourceShocksAndTripsItPartialCablingSparks()
    {
        Learning();
        var dh = SingletonMonoBehaviour<DrawHelper>.Instance;
        // The spark object is created under DrawHelper's person transform.
        Obj("spark", dh.person, typeof(ParticleSystem));
        var src = Source("电源柜A", 3, "PWR_A");
        var m = Module(Obj("一体化柜", null).transform, 3);
        m.OpenOrClosePower();
        // One cable is drawn while the source is off, so only the cable added after the flip is
        // plugged in live.
        var c0 = Cable(src.Find("Panel/S0"), m.transform.Find("C0"));
        Flip(src);
        EngineLoop.Run(1f);
        var c1 = Cable(src.Find("Panel/S1"), m.transform.Find("C1"));  // live cable
        EngineLoop.Run(0.5f);
        // Plugging a cable into the switched-on source lists one shock accident and switches the
        // source off. It also places DrawHelper's people figure 1.5 units along the cabinet's
        // forward axis and 0.2 up.
        Assert.Equal(new[] { "触电电源柜A" }, Accident.Instance.listAccident);
        Assert.False(src.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen);
        Assert.True(dh.people.gameObject.activeSelf);
        Assert.Equal(src.position + src.forward * 1.5f + Vector3.up * 0.2f, dh.people.position);
        // Three seconds later the figure has turned to 90 degrees on x, and two more seconds hide
        // it.
        EngineLoop.Run(3f);
        Assert.Equal(90f, dh.people.localEulerAngles.x, 1);
        EngineLoop.Run(2f);
        Assert.False(dh.people.gameObject.activeSelf);

        Flip(src);                                                      // 2 of 3 cables on a live source: under-voltage
        EngineLoop.Run(1f);
        Assert.Contains("欠压电源柜A", Accident.Instance.listAccident);
        // The under-voltage spark shows as the active first child at the live cable's source end,
        // with one child at its module end.
        Assert.True(c1.tranSou.GetChild(0).gameObject.activeSelf && c1.tranPow.childCount == 1);
        // Cabling the third input puts the spark out.
        Cable(src.Find("Panel/S2"), m.transform.Find("C2"));
        EngineLoop.Run(0.5f);
        Assert.False(c1.tranSou.GetChild(0).gameObject.activeSelf);
    }

    /// <summary>
    /// A socket of type PWRAC titled with its own name and given a polarity; the test then pairs
    /// the two terminals of each cell as each other's opposite.
    /// </summary>
    static Transform Terminal(string name, Transform cell, bool plus)
    {
        var t = Socket(name, cell, PwrType.PWRAC, name).transform;
        t.GetComponent<BatteryEleOpp>().isPositive = plus;
        return t;
    }

    [Fact]
    public void DcSwitchGivesFortyEightVoltsFromTheRectifierElseTwoVoltsPerCabledCell()
    {
        Engine.StartScene();
        var cab = Obj("一体化柜", null).transform;
        var m = Module(cab, 1);
        var open = Obj("PowerOpen", cab, typeof(PowerOpen)).GetComponent<PowerOpen>();
        open.powSourceSwitch = m.gameObject;
        var recti = Obj("RectiLamp", cab, typeof(pilotLightControl), typeof(RectiIsOn)).GetComponent<RectiIsOn>();
        recti.power = open;
        var lamps = recti.GetComponent<pilotLightControl>().lt = Lamps(recti.transform, 2);
        var rs = Obj("DCPower", cab, typeof(GetRectiSwitch), typeof(DevecesLine)).GetComponent<GetRectiSwitch>();
        rs.rectiPos = recti.transform;
        rs.rectify = new List<Transform> { Obj("整流模块", cab).transform };
        var dc = Obj("DC", rs.transform, typeof(PowerDC)).GetComponent<PowerDC>();
        dc.powerSource = rs.gameObject;
        var dcp = Obj("DCP", cab, typeof(PowerDCP)).GetComponent<PowerDCP>();
        dcp.power = dc.transform;
        // The DC unit's two terminals carry Voltages so the voltage each reports can be read; only
        // the plus terminal is positive.
        PlugView plus = Socket("DC+", dc.transform, PwrType.PWRT, "+"), minus = Socket("DC-", dc.transform, PwrType.PWRT, "-");
        plus.GetComponent<BatteryEleOpp>().isPositive = true;
        plus.gameObject.AddComponent<Voltages>();
        minus.gameObject.AddComponent<Voltages>();
        dc.powDC = new List<PlugView> { plus, minus };
        var pack = Obj("电池组", null, typeof(BatteryControl)).GetComponent<BatteryControl>();
        Transform c1 = Obj("cell1", pack.transform).transform, c2 = Obj("cell2", pack.transform).transform;
        Transform p1 = Terminal("p1", c1, true), n1 = Terminal("n1", c1, false), p2 = Terminal("p2", c2, true), n2 = Terminal("n2", c2, false);
        p1.GetComponent<BatteryEleOpp>().oppsiteBattery = n1;
        n1.GetComponent<BatteryEleOpp>().oppsiteBattery = p1;
        p2.GetComponent<BatteryEleOpp>().oppsiteBattery = n2;
        n2.GetComponent<BatteryEleOpp>().oppsiteBattery = p2;
        // The wiring is a series string: plus to p1, n1 jumped to p2, n2 to minus. Each connection
        // is listed as a two-ended jumper, and the two end links are also set through layout in
        // both directions.
        plus.layout = p1;
        minus.layout = n2;
        p1.GetComponent<PlugView>().layout = plus.transform;
        n2.GetComponent<PlugView>().layout = minus.transform;
        var jumper = new BatteryElectrode { batterys = { n1, p2 } };
        pack.batteryEle.AddRange(new[] { new BatteryElectrode { batterys = { plus.transform, p1 } }, jumper, new BatteryElectrode { batterys = { n2, minus.transform } } });
        EngineLoop.Frame();

        dc.OpenOrClosePower();                                          // rectifier off: the battery string
        EngineLoop.Frame();
        // With the rectifier off the string gives two volts per cell, so two cells put 4 on the
        // plus terminal and on the unit; the DC unit, its battery flag and the PowerDCP reader all
        // report open.
        Assert.Equal(4, plus.GetComponent<Voltages>().vol);
        Assert.True(dc.isOpen && dc.isBattery && dcp.isOpen);
        Assert.Equal(4, dc.vol);
        // Turning on the module and then PowerOpen brings the rectifier lamp and switch on within
        // a tenth of a second; the DC unit then reports 48, both as vol and through GetVol on the
        // plus terminal.
        m.OpenOrClosePower();
        open.OpenOrClosePower();
        EngineLoop.Run(0.1f);
        Assert.True(open.isOpen && recti.isOpen && rs.isOpen);
        Assert.Equal(Color.green, lamps[1].material.color);
        Assert.Equal(48, dc.vol);
        Assert.Equal(48, dc.GetVol(plus.transform));
        // Switching PowerOpen and the DC unit off closes the DC unit, its reader and the rectifier
        // lamp, and vol returns to 0.
        open.OpenOrClosePower();
        dc.OpenOrClosePower();
        EngineLoop.Run(0.1f);
        Assert.False(dc.isOpen || dcp.isOpen || recti.isOpen);
        Assert.Equal(Color.grey, lamps[1].material.color);
        Assert.Equal(0, dc.vol);

        jumper.batterys[1] = n2;                                        // - to -: polarity error
        dc.OpenOrClosePower();
        // With the jumper joining n1 to n2, negative to negative, the string gives 0 volts and the
        // DC unit does not open.
        EngineLoop.Frame();
        Assert.Equal(0, plus.GetComponent<Voltages>().vol);
        Assert.False(dc.isOpen);
        pack.batteryEle.Remove(jumper);                                 // open circuit
        dc.OpenOrClosePower();
        dc.OpenOrClosePower();
        Assert.Equal(0, plus.GetComponent<Voltages>().vol);
    }

    [Fact]
    public void AcBreakerFeedsItsDevicesFromTheMainOrUpsAndALiveCableShocksAndTripsIt()
    {
        var vr = Engine.StartScene();
        var cab = Obj("一体化柜", null).transform;
        var m = Module(cab, 1);
        // The UPS module is disabled and its isOpen is set by hand, so the breaker's UPS feed can
        // be switched directly.
        var ups = Obj("UPSModule", cab, typeof(PowerSource)).GetComponent<PowerSource>();
        ups.enabled = false;
        var panel = Obj("ACPanel", cab, typeof(pilotLightControl), typeof(lightAC)).GetComponent<lightAC>();
        var lamps = panel.GetComponent<pilotLightControl>().lt = Lamps(panel.transform, 2);
        var ac = Obj("ACSwitch", panel.transform, typeof(PowerAC)).GetComponent<PowerAC>();
        ac.powerSource = m.gameObject;
        ac.powerUps = ups.gameObject;
        panel.switchAC = ac.gameObject;
        // The device's only cable runs from the panel's PWRA outlet.
        var outlet = Socket("PWRA", panel.transform, PwrType.PWRA, "AC");
        var dev = Obj("监控", null, typeof(DeviceAC)).GetComponent<DeviceAC>();
        var cable = Obj("cable", null, typeof(MyCurveRenderer)).GetComponent<MyCurveRenderer>();
        cable.tranPow = null;
        cable.tranPower = outlet.transform;
        dev.curveLines.Add(cable);
        // The breaker is switched on while neither the module nor the UPS is open, so nothing
        // comes on.
        ac.OpenOrClosePower();
        EngineLoop.Run(0.1f);
        Assert.False(ac.isOpen || panel.isOpen || dev.isOpen);          // breaker on, nothing feeds it
        // Opening the UPS alone feeds breaker, panel and device, with lamps[0] green; closing it
        // with the module running keeps the device fed from the main side.
        ups.isOpen = true;
        EngineLoop.Run(0.1f);
        Assert.True(ac.isOpen && panel.isOpen && dev.isOpen);
        Assert.Equal(Color.green, lamps[0].material.color);
        ups.isOpen = false;
        m.OpenOrClosePower();
        EngineLoop.Run(0.1f);
        Assert.True(dev.isOpen);

        // In learning mode, adding the device's cable to lineDevA with attachEleA set trips the
        // breaker within half a second. It turns to 90 degrees on x, all it fed goes off, and the
        // fall-down effect's first particle system plays.
        vr.learningPower = true;
        var dh = SingletonMonoBehaviour<DrawHelper>.Instance;
        Obj("spark", dh.person, typeof(ParticleSystem));
        dh.spark.gameObject.AddComponent<ParticleSystem>();
        ac.lineDevA.Add(cable);
        cable.attachEleA = true;
        EngineLoop.Run(0.5f);
        Assert.Equal(90f, ac.transform.eulerAngles.x, 1);
        Assert.False(ac.isOpen || dev.isOpen);                          // tripped
        Assert.True(dh.fallDownEffect.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        // The figure then lies at 90 degrees on x after a second and is hidden four seconds later.
        EngineLoop.Run(1f);
        Assert.Equal(90f, dh.people.localEulerAngles.x, 1);
        EngineLoop.Run(4f);
        Assert.False(dh.people.gameObject.activeSelf);
    }

    [Fact]
    public void UpsSwitchRunLampAndAlarmLampsNeedTheUpsCablingAndTheAlarmButton()
    {
        Engine.StartScene();
        var upsCab = Obj("UPS柜", null).transform;
        // Seven plain children come before UPSControl, so the control sits at child index 7 of the
        // UPS cabinet.
        for (int i = 0; i < 7; i++) Obj("part" + i, upsCab);
        var ctl = Obj("UPSControl", upsCab, typeof(pilotLightControl), typeof(UPSControl)).GetComponent<UPSControl>();
        var run = ctl.GetComponent<pilotLightControl>().lt = Lamps(ctl.transform, 3);
        var upsPorts = Obj("ports", upsCab).transform;
        var cab = Obj("一体化柜", null).transform;
        var sw = Obj("UPSPower", cab, typeof(pilotLightControl), typeof(UPSPower)).GetComponent<UPSPower>();
        var alarm = sw.GetComponent<pilotLightControl>().ltAlarmUPS = Lamps(sw.transform, 1);
        var inPorts = Obj("in", cab).transform;
        sw.powerPort = new List<Transform> { Obj("P0", inPorts).transform, Obj("P1", inPorts).transform };
        // The second UPS cable starts on a port under another cabinet, UPS2, so the first switch
        // call below leaves upsLine false and the alarm lamp grey.
        sw.powerUPS = new List<Transform> { Obj("U0", upsPorts).transform, Obj("U1", Obj("other", Obj("UPS2", null).transform).transform).transform };
        // One second after the UPS is switched on, UPSOpen has turned to 52 degrees on y and run
        // lamp 1 is green.
        ctl.OpenOrCloseUps();
        EngineLoop.Run(1f);
        Assert.Equal(52f, ctl.UPSOpen.transform.localEulerAngles.y, 1);
        Assert.Equal(Color.green, run[1].material.color);
        sw.OpenOrClosePower();                                          // the second UPS cable comes from another cabinet
        EngineLoop.Frame();
        Assert.False(sw.upsLine);
        Assert.Equal(Color.grey, alarm[0].material.color);
        // Once both UPS cables come from the UPS cabinet's port group, two more switch calls set
        // upsLine and upsCheck, record that cabinet as UPS and turn the alarm lamp red.
        sw.powerUPS[1].SetParent(upsPorts);
        sw.OpenOrClosePower();
        sw.OpenOrClosePower();
        EngineLoop.Frame();
        Assert.True(sw.upsLine && sw.upsCheck);
        Assert.Equal(upsCab, sw.UPS);
        Assert.Equal(Color.red, alarm[0].material.color);
        sw.powerPort[0].SetParent(Obj("in", Obj("柜2", null).transform).transform);   // the first input cable now from another cabinet
        sw.OpenOrClosePower();
        Assert.False(sw.upsLine);

        var dh = SingletonMonoBehaviour<DrawHelper>.Instance;
        var btn = Obj("AlarmBtn", null, typeof(pilotLightControl), typeof(PowerControl)).GetComponent<PowerControl>();
        var pl = btn.GetComponent<pilotLightControl>();
        pl.ltAlarmUPS = Lamps(btn.transform, 1);
        pl.ltAlarmPowerSource = Lamps(btn.transform, 1);
        // The alarm button reads DrawHelper's ups and powerSource; with only a UPS set and
        // lightUPS on, it lights the UPS alarm alone.
        dh.ups = ctl.transform;
        dh.powerSource = null;
        btn.lightUPS = true;
        btn.OpenOrClosePilotLight();
        Assert.True(btn.upsOpen && !btn.pwrSourceOpen);
        Assert.Equal(Color.red, pl.ltAlarmUPS[0].material.color);
        // After the UPS is switched off again, the next button press clears upsOpen and greys the
        // lamp.
        ctl.OpenOrCloseUps();
        btn.OpenOrClosePilotLight();
        Assert.False(btn.upsOpen);
        Assert.Equal(Color.grey, pl.ltAlarmUPS[0].material.color);
    }

    [Fact]
    public void BoardLedBlinksItsInfoLampEverySecondAndItsWarningLampTwiceASecondWithTheWarningSound()
    {
        var vr = Engine.StartScene();
        var led = Obj("Led", null, typeof(PilotLightView)).GetComponent<PilotLightView>();
        led.rds = new List<MeshRenderer> { Obj("green", led.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>(), Obj("red", led.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
        EngineLoop.Frame();
        // Reads the emission colour of lamp i from its material.
        Color Em(int i) => led.rds[i].material.GetColor("_EmissionColor");
        Assert.Equal(Color.black, Em(0));
        led.SetLightMode(0);
        int flips = 0;
        Color last = Em(0);
        // Forty steps of 0.1 s cover four seconds; at one toggle a second the counted changes are
        // 3 or 4, depending on where the first toggle falls, and the lamp ends either green or
        // dark.
        for (int i = 0; i < 40; i++) { EngineLoop.Run(0.1f); if (Em(0) != last) { flips++; last = Em(0); } }
        Assert.InRange(flips, 3, 4);                                   // 4 s at one toggle a second
        Assert.True(Em(0) == Color.green || Em(0) == Color.black);
        // Warning mode turns the first lamp steady white, and after UpdateWarningSound the private
        // acWarning source of MySoundManager, read here by reflection, plays.
        led.SetLightMode(1);
        vr.UpdateWarningSound();
        var warn = (AudioSource)typeof(MySoundManager).GetField("acWarning", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SingletonMonoBehaviour<MySoundManager>.Instance);
        Assert.True(warn.isPlaying);
        Assert.Equal(Color.white, Em(0));
        flips = 0;
        last = Em(1);
        // The warning lamp toggles twice a second, so the same four seconds give 7 or 8 changes.
        for (int i = 0; i < 40; i++) { EngineLoop.Run(0.1f); if (Em(1) != last) { flips++; last = Em(1); } }
        Assert.InRange(flips, 7, 8);
        Assert.True(Em(1) == Color.red || Em(1) == Color.black);
        // Back in mode 0 the warning sound stops, and PowerOff(true) darkens the first lamp and
        // clears isFlash.
        led.SetLightMode(0);
        vr.UpdateWarningSound();
        Assert.False(warn.isPlaying);
        led.PowerOff(true);
        Assert.Equal(Color.black, Em(0));
        Assert.False(led.isFlash);
    }

    [Fact]
    public void PortSparksLightTheEndsOfOneToThreeCablesAndGoOut()
    {
        Engine.StartScene();
        var ps = Obj("PortSpark", null, typeof(PortSpark)).GetComponent<PortSpark>();
        List<Transform> ends = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            // Each cable runs from a PWRSource socket to a PWRC socket, both titled A, with
            // renderer and view disabled; the test keeps each source end so it can count spark
            // children there.
            var c = Obj("cable" + i, null, typeof(MyCurveRenderer), typeof(LanView));
            c.GetComponent<MyCurveRenderer>().enabled = c.GetComponent<LanView>().enabled = false;
            c.GetComponent<LanView>().c1 = Socket("a" + i, null, PwrType.PWRSource, "A");
            c.GetComponent<LanView>().c2 = Socket("b" + i, null, PwrType.PWRC, "A");
            ends.Add(c.GetComponent<MyCurveRenderer>().tranSou = c.GetComponent<LanView>().c1.transform);
            c.GetComponent<MyCurveRenderer>().tranPow = c.GetComponent<LanView>().c2.transform;
            ps.line.Add(c.GetComponent<MyCurveRenderer>());
        }
        ps.OpenPowerSourceLineCabinetSpark();                          // four cables: no sparks
        Assert.Equal(0, ends[0].childCount);
        // With three cables, every source end and the third cable's module end get one spark
        // child.
        ps.line.RemoveAt(3);
        ps.OpenPowerSourceLineCabinetSpark();
        Assert.True(ends.Take(3).All(e => e.childCount == 1) && ps.line[2].GetComponent<LanView>().c2.transform.childCount == 1);
        // CloseSpark deactivates the sparks, and UnderVoltage reactivates them, reusing the
        // existing child rather than adding another.
        ps.CloseSpark();
        Assert.False(ends[0].GetChild(0).gameObject.activeSelf);
        ps.UnderVoltage();
        Assert.True(ends[0].GetChild(0).gameObject.activeSelf && ends[0].childCount == 1);
        UnityEngine.Object.DestroyImmediate(ps.line[1].gameObject);   // two cables deleted together
        UnityEngine.Object.DestroyImmediate(ps.line[2].gameObject);
        // UnderVoltage drops the destroyed cables from line, leaving only the first.
        ps.UnderVoltage();
        Assert.Single(ps.line);
    }

    // the rectifier switch and the power module as the battery and monitor screens read them (flags only)
    static (GetRectiSwitch, PowerSource) Flags()
    {
        var rs = Obj("DCPower", null, typeof(GetRectiSwitch), typeof(DevecesLine)).GetComponent<GetRectiSwitch>();
        var ps = Obj("Module", null, typeof(PowerSource)).GetComponent<PowerSource>();
        // Both components are disabled, so their Update does not run, and the tests set isOpen,
        // isDc and isBattery on them directly.
        rs.enabled = ps.enabled = false;
        return (rs, ps);
    }

    [Fact]
    public void BatteryScreenChargesOnePercentAMinutePerCabledBatteryOnTheRectifierAndDischargesWithout()
    {
        Engine.StartScene();
        var cab = Obj("一体化柜", null, typeof(RectifierModule)).transform;
        // The cabinet's monitorView is disabled, and its battery line gets two empty slots.
        // Batteries 1 and 2 then show a charge while 3 and 4 show 0%.
        cab.GetComponent<RectifierModule>().monitorView.enabled = false;
        Obj("Battery", cab, typeof(BatteryLine)).GetComponent<BatteryLine>().line.AddRange(new MyCurveRenderer[2]);
        var (rs, ps) = Flags();
        // With the rectifier open and the module on DC and battery, the mode text and output
        // labels show their charging values.
        rs.isOpen = ps.isDc = ps.isBattery = true;
        var mode = Obj("EleIn", null, typeof(Text), typeof(EleIn)).GetComponent<EleIn>();
        mode.powercabinet = cab;
        var amount = Obj("Amount", null, typeof(EleInAmount)).GetComponent<EleInAmount>();
        amount.powercabinet = cab;
        var pct = Obj("Pct", Obj("Page", amount.transform).transform, typeof(Text), typeof(EleAmount)).GetComponent<Text>();
        var output = Obj("Out", null, typeof(OutPut)).GetComponent<OutPut>();
        mode.rectifier = output.rectifier = rs.transform;
        mode.powerSourceOpen = output.powerSourceOpen = ps.transform;
        string T(Transform t) => t.GetComponent<Text>().text;
        EngineLoop.Frame();
        Assert.Equal("自动/浮充", mode.GetComponent<Text>().text);
        Assert.Equal(new[] { "11%", "11%", "0%", "0%", "11%" }, new[] { T(amount.battery1), T(amount.battery2), T(amount.battery3), T(amount.battery4), pct.text });
        // Only the ranges of the two temperatures are checked: 20 to 29 and 25 to 69 degrees.
        Assert.InRange(int.Parse(T(amount.temp).TrimEnd('℃')), 20, 29);
        Assert.InRange(int.Parse(T(amount.batteryTemp).TrimEnd('℃')), 25, 69);
        Assert.Equal(new[] { "均充", "上电", "下电" }, new[] { output.start.text, output.battery.text, output.overBattery.text });
        // Just over a minute on the rectifier adds one percent to battery 1, from 11% to 12%.
        EngineLoop.Run(60.5f);
        Assert.Equal("12%", T(amount.battery1));
        // Without the rectifier the mode text switches to discharge, the second and third output
        // labels trade texts, and the percentage page shows 0%.
        rs.isOpen = false;
        EngineLoop.Run(60.5f);
        Assert.Equal("放电", mode.GetComponent<Text>().text);
        Assert.Equal(new[] { "放电", "下电", "上电" }, new[] { output.start.text, output.battery.text, output.overBattery.text });
        Assert.Equal("0%", pct.text);
        // Once the module leaves battery mode, the mode text is empty.
        ps.isBattery = false;
        EngineLoop.Frame();
        Assert.Equal("", mode.GetComponent<Text>().text);
    }

    [Fact]
    public void ModulePageShowsAcFromEitherBreakerAndDcFromItsSwitchAndTheEnvScreenNeedsAPoweredDevice()
    {
        Engine.StartScene();
        var info = Obj("Info", null, typeof(ModuleInfor)).GetComponent<ModuleInfor>();
        PowerAC main = Obj("Main", null, typeof(PowerAC)).GetComponent<PowerAC>(), ups = Obj("Ups", null, typeof(PowerAC)).GetComponent<PowerAC>();
        var dc = Obj("DcSw", null, typeof(PowerOpen)).GetComponent<PowerOpen>();
        main.enabled = ups.enabled = dc.enabled = false;
        // The module page reads AC from two PowerAC breakers and DC from a PowerOpen switch, all
        // disabled and set by hand; AC shows on when either breaker is open.
        info.powersourceOpen = main.transform;
        info.powerOpen = ups.transform;
        info.dcOpen = dc.transform;
        EngineLoop.Frame();
        Assert.Equal("交流关直流关", info.ac.text + info.dc.text);
        ups.isOpen = dc.isOpen = true;
        EngineLoop.Frame();
        Assert.Equal("交流开直流开", info.ac.text + info.dc.text);
        ups.isOpen = dc.isOpen = false;
        main.isOpen = true;
        EngineLoop.Frame();
        Assert.Equal("交流开直流关", info.ac.text + info.dc.text);

        // The environment screen's Monitor sits beside a DeviceAC whose isOpen and isOn are set by
        // hand; being fed without being switched on leaves the screen off.
        var env = Obj("Env", null, typeof(DeviceAC), typeof(Monitor)).GetComponent<Monitor>();
        var dev = env.GetComponent<DeviceAC>();
        dev.enabled = false;
        dev.isOpen = true;                                              // fed but not switched on
        EngineLoop.Frame();
        Assert.False(env.screen.gameObject.activeSelf);
        dev.isOn = true;
        EngineLoop.Frame();
        // Switched on, the screen shows a temperature of 0 to 39 degrees and a humidity of 30 to
        // 99 percent.
        string t = env.temprature.GetComponent<Text>().text, w = env.wetpercent.GetComponent<Text>().text;
        Assert.True(env.screen.gameObject.activeSelf);
        Assert.InRange(int.Parse(t.TrimEnd('℃')), 0, 39);
        Assert.InRange(int.Parse(w.TrimEnd('%')), 30, 99);
        EngineLoop.Frame();
        Assert.Equal(t, env.temprature.GetComponent<Text>().text);     // drawn once
        // Losing the feed turns the screen off again.
        dev.isOpen = false;
        EngineLoop.Frame();
        Assert.False(env.screen.gameObject.activeSelf);
    }

    [Fact]
    public void MonitorScreenShowsDateDcCurrentAndBatteryVoltagesAndPagesThroughItsMenus()
    {
        Engine.StartScene();
        var (rs, ps) = Flags();
        rs.isOpen = true;
        var ups = Obj("UPS", null, typeof(PowerSource)).GetComponent<PowerSource>();
        ups.enabled = false;
        var dc = Obj("DC", null, typeof(PowerDC)).GetComponent<PowerDC>();
        // The DC unit is fed from the open rectifier switch and has one terminal, plus, which
        // carries the battery line's only cable.
        dc.powerSource = rs.gameObject;
        var plus = Obj("DC+", null, typeof(PlugView), typeof(Voltages)).GetComponent<PlugView>();
        dc.powDC = new List<PlugView> { plus };
        var bl = Obj("Battery", null, typeof(BatteryLine)).GetComponent<BatteryLine>();
        var cable = Obj("cable", null, typeof(MyCurveRenderer)).GetComponent<MyCurveRenderer>();
        cable.enabled = false;
        cable.tranPower = plus.transform;
        bl.line.Add(cable);
        var v = Obj("Monitor", null, typeof(monitorView)).GetComponent<monitorView>();
        var pages = v.firstPage = Obj("Pages", v.transform).transform;  // child 0: the battery pages
        pages.SetAsFirstSibling();
        var p = Enumerable.Range(0, 6).Select(i => Obj("P" + i, pages, typeof(Text))).ToList();
        v.monitorPannel = new List<Transform> { Obj("Pannel", v.transform).transform };
        v.openPowerSource = ps.transform;
        v.openUPS = ups.transform;
        v.battery = bl.transform;
        v.batteryVoltage = dc.transform;
        // Two PowerDCP readers are open, but only the first has a plug in, and the current reading
        // follows the plugged ones.
        for (int i = 0; i < 2; i++)
        {
            var dcp = Obj("DCP" + i, null, typeof(PowerDCP), typeof(PlugView)).GetComponent<PowerDCP>();
            dcp.enabled = false;
            dcp.isOpen = true;
            dcp.GetComponent<PlugView>().plugIn = i == 0;
            v.dcisOpen.Add(dcp);
        }
        EngineLoop.Frame();
        // The DC unit runs for one frame and is then disabled; with the module closed, the pages
        // and main menu stay dark.
        dc.enabled = false;
        Assert.False(pages.gameObject.activeSelf || v.mainMenu.gameObject.activeSelf);   // no power: dark
        ps.isOpen = true;
        EngineLoop.Frame();
        Assert.True(pages.gameObject.activeSelf);
        // The first panel child shows today's date as year-month-day with no zero padding.
        Assert.Equal(DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day, v.monitorPannel[0].GetChild(0).GetComponent<Text>().text);
        // One plugged DCP reads 4.17A; plugging both later gives 8.33A and none gives 0.00A, each
        // to two decimals.
        Assert.Equal("4.17A", v.powerA.GetComponent<Text>().text);
        // The first page turn shows P1 alone, listing battery 1 on the cabled terminal at 48 V and
        // battery 2 at 0 V.
        v.NextBatteryPage();
        Assert.True(p[1].activeSelf && !p[0].activeSelf);
        Assert.Matches("电池1： +48V", p[1].GetComponent<Text>().text);
        Assert.Matches("电池2： +0V", p[1].GetComponent<Text>().text);
        // Seven page turns in all stop at the sixth page, P5, where the test expects i to read 5,
        // and one step back shows P4.
        for (int i = 0; i < 6; i++) v.NextBatteryPage();
        Assert.Equal(5, v.i);
        v.PreBatteryPage();
        Assert.True(p[4].activeSelf && !p[5].activeSelf);
        // Opening the main menu hides the battery pages and the page that was showing, and the
        // test expects i back at 0.
        v.OpenMainMenu();
        EngineLoop.Frame();
        Assert.True(v.mainMenu.gameObject.activeSelf && !pages.gameObject.activeSelf);
        Assert.Equal(0, v.i);
        Assert.False(p[4].activeSelf);
        // Two output-page turns leave a at 1, with the second output child shown and the first
        // hidden.
        v.NextBatteryOutPutPage(v.outPutInformation);
        v.NextBatteryOutPutPage(v.outPutInformation);
        Assert.Equal(1, v.a);
        Assert.True(v.outPutInformation.GetChild(1).gameObject.activeSelf && !v.outPutInformation.GetChild(0).gameObject.activeSelf);
        // The module page repeats the 4.17A current.
        v.Module();
        Assert.Equal("4.17A", v.moduleInformation.GetChild(0).GetChild(0).GetComponent<Text>().text);
        // EscPage returns to the battery pages at P0 and hides the main menu and the module page.
        v.EscPage();
        Assert.True(pages.gameObject.activeSelf && p[0].activeSelf);
        Assert.False(v.mainMenu.gameObject.activeSelf || v.moduleInformation.gameObject.activeSelf);
        v.dcisOpen[1].GetComponent<PlugView>().plugIn = true;
        EngineLoop.Frame();
        Assert.Equal("8.33A", v.powerA.GetComponent<Text>().text);
        v.dcisOpen.ForEach(d => d.GetComponent<PlugView>().plugIn = false);
        EngineLoop.Frame();
        Assert.Equal("0.00A", v.powerA.GetComponent<Text>().text);
        // Closing the module darkens the pages again.
        ps.isOpen = false;
        EngineLoop.Frame();
        Assert.False(pages.gameObject.activeSelf);
    }
}
