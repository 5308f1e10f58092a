/*
 * Drives the property panel, the name and confirm dialogs of AlertPanel and the links panel of a
 * freshly started scene. The tests open them by a pointer click with button -2 on a scene object
 * or by calling UIController.ShowPanelProper. They then check the panels' text fields, which
 * buttons show, the toasts written to the log and the static VRController flags. Room gives the
 * shared fixture of two titled cabinets, and Lan builds cable records between named devices. Each
 * test calls Engine.StartScene first, since Room reaches the panel through the UIController
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PanelTests
{
    // A property panel as the scene holds it (with its pole sliders and link list), and two cabinets in the room.
    static (PropertyPanel, CabinetView, CabinetView) Room(VRController vr)
    {
        // The panel is taken from the scene's UI rather than created, so Room needs
        // Engine.StartScene to have run; if panelProperty is missing, Find returns null and the
        // GetComponent call throws.
        var panel = UIController.Instance.transform.Find("panelProperty").GetComponent<PropertyPanel>();
        var room = new GameObject("Room").transform;
        var cabs = new List<CabinetView>();
        foreach (var n in new[] { "机柜A", "机柜B" })
        {
            var cab = Engine.New<CabinetView>(n, room);
            cab.gameObject.AddComponent<DeviceItemView_prefab>().data = new DeviceItemData { descrFile = "" };
            cab.gameObject.AddComponent<HighlightableObject>();
            // The serial is derived from the name, so for 机柜A it is SN-机柜A, the value the first
            // test expects in the panel's SN field.
            cab.title = n; cab.sNumber = "SN-" + n; cab.attachType = ComType.Cabinet;
            cabs.Add(cab);
        }
        // Registering both cabinets gives the rename test an existing second title, 机柜B, which
        // renaming 机柜A must refuse.
        vr.listCabinet = new List<AttachBase>(cabs);
        // IsLanLinking is static and survives between tests; the port test shows that while it is
        // true ShowPanelProper leaves the panel closed, so the fixture starts with it off.
        VRController.IsLanLinking = false;
        return (panel, cabs[0], cabs[1]);
    }

    [Fact]
    public void RightClickOpensTheCabinetsPropertiesAndRenameChecksTheName()
    {
        var vr = Engine.StartScene();
        var (panel, a, _) = Room(vr);
        // Only the first cable end names cabinet A, by its serial and title, so the accepted
        // rename further down can be seen reaching lan.c1Meta.CabinetName.
        var lan = new LanData { c1Meta = new LanCornerMetaData { CabinetSN = a.sNumber, CabinetName = a.title }, c2Meta = new LanCornerMetaData() };
        vr.listLanData = new List<LanData> { lan };
        // Button -2 is the click this test treats as a right click; it opens the panel with the
        // cabinet's title followed by a fixed suffix in the heading.
        EngineLoop.Pointer(a.gameObject, "click", -2);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("机柜A 属性", panel.title.text);
        Assert.Equal("SN-机柜A", panel.tfSN.text);
        // Both change flags are cleared here so the assertions below separate a refused rename,
        // which leaves them false, from an accepted one, which sets both.
        VRController.DevicesChanged = VRController.ConnectionsChanged = false;
        // A title made of spaces alone is refused with the same toast as an empty one.
        panel.tfTitle.text = "  ";
        panel.ChangeName();
        Assert.True(Engine.Logged("Toast: 不能为空！"));
        panel.tfTitle.text = "机柜B";
        panel.ChangeName();
        Assert.True(Engine.Logged("Toast: 该名称已存在，请重新命名。"));
        // The duplicate title is refused too, and neither the cabinet's title nor DevicesChanged
        // moves.
        Assert.Equal("机柜A", a.title);
        Assert.False(VRController.DevicesChanged);
        panel.tfTitle.text = "机柜C";
        panel.ChangeName();
        // The accepted rename updates the cabinet, the panel heading and the first end of the
        // registered cable, and sets both change flags.
        Assert.Equal("机柜C", a.title);
        Assert.Equal("机柜C 属性", panel.title.text);
        Assert.Equal("机柜C", lan.c1Meta.CabinetName);
        Assert.True(VRController.DevicesChanged && VRController.ConnectionsChanged);
        panel.HideMe();
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void APortWithoutCableSaysSoAndHidesDelete()
    {
        var vr = Engine.StartScene();
        var (panel, a, _) = Room(vr);
        // The port is parented to cabinet A and no cable is registered for it in this test, so the
        // panel reports it unconnected and hides the delete button.
        var pv = Engine.New<PlugView>("PORT0", a.transform);
        pv.data.title = "PORT0";
        EngineLoop.Pointer(pv.gameObject, "click", -2);
        Assert.Equal("PORT0 属性", panel.title.text);
        Assert.Equal("没有连线", panel.descr2.text);
        Assert.False(panel.btnDelLan.gameObject.activeSelf);
        // With linking on, asking for the cabinet's panel leaves it closed; the flag is put back
        // afterwards because it is static.
        VRController.IsLanLinking = true;
        UIController.Instance.ShowPanelProper(a.gameObject);
        Assert.False(panel.gameObject.activeSelf);
        VRController.IsLanLinking = false;
    }

    [Fact]
    public void DeletingAPortsCableAsksFirstThenRemovesIt()
    {
        var vr = Engine.StartScene();
        var (panel, a, b) = Room(vr);
        var p1 = Engine.New<PlugView>("PORT0", a.transform);
        var p2 = Engine.New<PlugView>("PORT0", b.transform);
        // Both cable ends are tagged with the current scene id: the second room's serial when one
        // is set, otherwise the first room's. Each end's sNumber matches its port's data.
        string scene = string.IsNullOrEmpty(VRController.RoomSecondSN) ? VRController.RoomFirstSN : VRController.RoomSecondSN;
        var lan = new LanData { c1Number = p1.data.sNumber, c2Number = p2.data.sNumber,
            c1Meta = new LanCornerMetaData { sNumber = p1.data.sNumber, sceneId = scene }, c2Meta = new LanCornerMetaData { sNumber = p2.data.sNumber, sceneId = scene } };
        vr.listLanData = new List<LanData> { lan };
        UIController.Instance.ShowPanelProper(p1.gameObject);
        Assert.True(panel.btnDelLan.gameObject.activeSelf);
        Assert.StartsWith("端口1：", panel.descr2.text);
        // DelLan only raises the confirm dialog; the record stays in listLanData until
        // DoOKConfirmAction runs the confirmed action, which removes it and closes the property
        // panel.
        panel.DelLan();
        Assert.Equal("确定删除连接？", AlertPanel.Instance.txtConfirm.text);
        Assert.Single(vr.listLanData);
        AlertPanel.Instance.DoOKConfirmAction();
        Assert.Empty(vr.listLanData);
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void NameDialogRefusesAnEmptyNameAndConfirmOkReleasesTheCamera()
    {
        Engine.StartScene();
        var alert = AlertPanel.Instance;
        string named = null;
        // Opens the name dialog prefilled with old; the first callback receives the accepted name,
        // and the second is passed as an empty action.
        alert.ChangeName("重命名", n => named = n, () => { }, "old");
        Assert.True(alert.innerPanel_ChangeName.activeSelf);
        Assert.Equal("old", alert.txtField.text);
        // A single space is refused with the empty-name toast and the callback is not called, so
        // named stays null.
        alert.txtField.text = " ";
        alert.DoOKAction();
        Assert.True(Engine.Logged("Toast: 不能为空！"));
        Assert.Null(named);
        alert.txtField.text = "new";
        alert.DoOKAction();
        Assert.Equal("new", named);
        Assert.False(alert.background.activeSelf);
        bool ok = false;
        // Both flags are set beforehand so the test can see that confirming clears them, besides
        // running the OK callback and hiding the confirm panel.
        Accident.Instance.isOpen = true;
        CameraFollow.Instance.isDrag = true;
        alert.Confirm("确定?", _ => ok = true, () => { });
        alert.DoOKConfirmAction();
        Assert.True(ok);
        Assert.False(Accident.Instance.isOpen || CameraFollow.Instance.isDrag);
        Assert.False(alert.innerPanel_Confirm.activeSelf);
    }

    [Fact]
    public void PoleSlidersTurnTheAntennaAndSizeItsSignalRange()
    {
        var vr = Engine.StartScene();
        var (panel, a, _) = Room(vr);
        var view = a.GetComponent<DeviceItemView_prefab>();
        // The pole flag is set on both the view and the cabinet, and the pole gets three bare
        // transforms; with these, ShowPanelProper shows the pole sliders and the check-links
        // button.
        view.isPole = a.isPole = true;
        view.pole = new HoldPole { antenna = new GameObject("ant").transform, secondP = new GameObject("p2").transform, thirdP = new GameObject("p3").transform };
        // One frame runs after the SimpleRoom is created; its singleRangeParent is then replaced
        // by an empty Ranges object, whose child 0 the power assertions read.
        var room = Engine.New<SimpleRoom>("R");
        EngineLoop.Frame();
        room.singleRangeParent = new GameObject("Ranges").transform;
        var pp = panel.poleProperty;
        UIController.Instance.ShowPanelProper(a.gameObject);
        Assert.True(pp.gameObject.activeSelf && panel.btnCheckLinks.gameObject.activeSelf);
        VRController.DevicesChanged = false;
        // Yaw goes through the slider's value and pitch through OnPitchChange directly; after a
        // frame the antenna's local Euler angles read (35, 270, 0) and DevicesChanged is set.
        pp.sliderYaw.value = 90f;
        pp.OnPitchChange(50f);
        // At power 5 the first range object is inactive; at 250 it is active with a uniform scale
        // of 2.5.
        pp.sliderPower.value = 5f;
        EngineLoop.Frame();
        Assert.True(new Vector3(35f, 270f, 0f) == view.pole.antenna.localEulerAngles);
        Assert.True(VRController.DevicesChanged);
        Assert.False(room.singleRangeParent.GetChild(0).gameObject.activeSelf);
        pp.sliderPower.value = 250f;
        Assert.True(room.singleRangeParent.GetChild(0).gameObject.activeSelf);
        Assert.Equal(Vector3.one * 2.5f, room.singleRangeParent.GetChild(0).localScale);
        // CheckCmmModel opens cmmModel, and HideMe then closes it together with the pole sliders.
        panel.CheckCmmModel();
        Assert.True(panel.cmmModel.activeSelf);
        panel.HideMe();
        Assert.False(panel.cmmModel.activeSelf || pp.gameObject.activeSelf);
    }

    /// <summary>
    /// Each record gets sNumber dev1+dev2, port serials ending in P, a shared cabinet serial that
    /// defaults to C, area map A, and middle corners with empty serials.
    /// </summary>
    static LanData Lan(string dev1, string dev2, string cab = "C")
    {
        return new LanData { sNumber = dev1 + dev2, c1Meta = new LanCornerMetaData { sNumber = dev1 + "P", DeviceSN = dev1, DeviceName = dev1, CabinetSN = cab, AreaMapSN = "A" },
            c2Meta = new LanCornerMetaData { sNumber = dev2 + "P", DeviceSN = dev2, DeviceName = dev2, CabinetSN = cab, AreaMapSN = "A" },
            c1M_Meta = new LanMiddleCornerMetaData { sNumber = "" }, c2M_Meta = new LanMiddleCornerMetaData { sNumber = "" } };
    }

    [Fact]
    public void CheckLinksListsTheDevicesCablesAndARowHighlightsItsCable()
    {
        var vr = Engine.StartScene();
        var (panel, a, _) = Room(vr);
        var dev = Engine.New<DeviceView>("Dev1", a.transform);
        dev.gameObject.AddComponent<DeviceItemView_prefab>().data = new DeviceItemData { descrFile = "" };
        dev.gameObject.AddComponent<HighlightableObject>();
        dev.sNumber = "D1";
        var lp = LinksPanel.Instance;
        // D1 sits on an end of the first two records and on neither end of the third, so the check
        // lists two cables.
        vr.listLanData = new List<LanData> { Lan("D1", "D2"), Lan("D3", "D1"), Lan("D3", "D4") };
        var lv = Engine.New<LanView>("lv");
        // The only LanView is bound to the second record, the D3-D1 cable, so the highlight
        // assertion below holds just when clicking row 1 picks that record.
        lv.data = vr.listLanData[1];
        vr.listLanView.Add(lv);
        EngineLoop.Pointer(dev.gameObject, "click", -2);
        Assert.True(panel.btnCheckLinks.gameObject.activeSelf);
        panel.CheckLinks();
        Assert.True(lp.innerPanel.activeSelf);
        Assert.Equal(2, lp.result.Count);
        var rows = lp.list.menusContainer.transform;
        // Row 1 carries the second matching record, titled from both devices with the first end's
        // device first.
        Assert.Equal("D3_槽位0 - D1_槽位0", rows.GetChild(1).GetComponent<SimpleLanItemRenderer>().title.text);
        // Clicking the row opens the links detail with the first end naming D3, highlights the
        // bound LanView alone and leaves no build component selected.
        EngineLoop.Pointer(rows.GetChild(1).gameObject, "click");
        Assert.True(lp.links.gameObject.activeSelf);
        Assert.Contains("D3", lp.links.c1.text);
        Assert.Equal(new List<GameObject> { lv.gameObject }, DrawHelper.Instance.otherHightLightsONed);
        Assert.Null(DrawHelper.Instance.CurrBuildComSelected);
    }

    [Fact]
    public void LinksPanelListsByCabinetIgnoresAnEmptySnAndDeleteRefreshesTheList()
    {
        var vr = Engine.StartScene();
        var lp = LinksPanel.Instance;
        vr.listLanData = new List<LanData> { Lan("D1", "D2", "C1"), Lan("D3", "D4", "C1"), Lan("D5", "D6", "C2") };
        // An empty cabinet serial leaves the panel closed.
        lp.ShowByCabinetSN("", () => { }, null);
        Assert.False(lp.innerPanel.activeSelf);
        bool closed = false;
        // Two of the three records are in cabinet C1, so two rows are built; the close callback is
        // kept for HideMe.
        lp.ShowByCabinetSN("C1", () => closed = true, null);
        Assert.Equal(2, lp.list.menusContainer.transform.childCount);
        // Row 0 is clicked before DelLan. Once the delete is confirmed and a frame has run,
        // listLanData holds two records, and the list shows one row with the detail view hidden.
        EngineLoop.Pointer(lp.list.menusContainer.transform.GetChild(0).gameObject, "click");
        lp.DelLan();
        AlertPanel.Instance.DoOKConfirmAction();
        EngineLoop.Frame();
        Assert.Equal(2, vr.listLanData.Count);
        Assert.Single(lp.result);
        Assert.Equal(1, lp.list.menusContainer.transform.childCount);
        Assert.False(lp.links.gameObject.activeSelf);
        lp.HideMe();
        Assert.True(closed);
        Assert.False(lp.innerPanel.activeSelf);
    }
}
