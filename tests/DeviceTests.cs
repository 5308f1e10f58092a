/*
 * Tests the device library panel, the placing, selecting, deleting and dragging of cabinets,
 * instruments, gizmo arrows and cameras, and the restoring of saved room data, all in the
 * simulated scene. Every test starts the scene, either directly or through Instrument or Gizmo,
 * and the fixture helpers run after that because they read UIController.Instance,
 * DrawHelper.Instance and Camera.main. Library, Placed, LibraryItem, Room, Prefab, Saved and
 * Marker build the scene state. Hold followed by a pointer "up" drives a drag out of the library,
 * while Press and DragTo drive raw mouse input, each with a short run so the scene's per-frame
 * code sees every state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DeviceTests
{
    // The start scene's device library, two rows a page, and one config entry per item.
    static PanelDevices Library(params (string title, ComCategory cat, BuildItemType where)[] items)
    {
        // The devices list is replaced, not added to, so only the given items are counted; with no
        // arguments the list is left empty.
        var ui = UIController.Instance;
        var panel = ui.panelDevices;
        panel.numPerPage = 2;
        ui.devicesConfig.devices = new List<DeviceItemView_prefab>();
        foreach (var it in items)
        {
            var d = Engine.New<DeviceItemView_prefab>(it.title);
            // Each item gets exactly one build type, so filtering by CurrScene3DType either keeps
            // it or drops it whole.
            d.data.title = it.title; d.data.category = it.cat; d.data.buildTypes = new List<BuildItemType> { it.where };
            ui.devicesConfig.devices.Add(d);
        }
        return panel;
    }

    static T Placed<T>(string name, Transform parent = null) where T : AttachBase
    {
        // The object also gets a DeviceItemView_prefab whose data has an empty descrFile, plus a
        // HighlightableObject; its title is set to the GameObject name so assertions can match
        // either one.
        var ab = Engine.New<T>(name, parent);
        ab.gameObject.AddComponent<DeviceItemView_prefab>().data = new DeviceItemData { descrFile = "" };
        ab.gameObject.AddComponent<HighlightableObject>();
        ab.title = name;
        return ab;
    }

    [Fact]
    public void LibraryListsTheRoomsDevicesByCategoryTwentyPerPageAndHides()
    {
        var vr = Engine.StartScene();
        var lib = Library(("Switch A", ComCategory.Device, BuildItemType.CenterRoom), ("Switch B", ComCategory.Device, BuildItemType.CenterRoom),
            ("Router C", ComCategory.Device, BuildItemType.CenterRoom), ("摄像头 D", ComCategory.Device, BuildItemType.CenterRoom),
            ("Tray E", ComCategory.Tray, BuildItemType.CenterRoom), ("Roof F", ComCategory.Device, BuildItemType.RoofTop));
        vr.CurrScene3DType = BuildItemType.CenterRoom;
        DrawHelper.Instance.cameraPole = null;
        // Argument 1 opens the page whose title is checked next, 4 opens the instrument page, and
        // -1 hides the panel.
        UIController.Instance.ShowDevicesPanelWith(1);
        Assert.Equal("分类", lib.lblTitle.text);
        // Worked example: of six items only Switch A, Switch B and Router C count, and at two per
        // page that gives 1/2 pages with two rows on the first; the second page holds Router C
        // alone.
        Assert.Equal("1/2", lib.pager.txtPageNum.text);
        Assert.Equal("共3个", lib.pager.txtPageInfo.text);   // camera dropped without a pole, other room and category left out
        Assert.Equal(2, lib.container.menus.childCount);
        lib.pager.NextPage();
        // One frame runs after the page change before the first row is read.
        EngineLoop.Frame();
        Assert.Equal("2/2", lib.pager.txtPageNum.text);
        Assert.Equal("Router C", lib.container.menus.GetChild(0).GetComponent<ItemRenderBase>().title.text);
        UIController.Instance.ShowDevicesPanelWith(-1);
        Assert.False(lib.gameObject.activeSelf);
    }

    [Fact]
    public void ChangingTheCategoryStartsThePagerAtPageOne()
    {
        var vr = Engine.StartScene();
        var lib = Library(("A", ComCategory.Device, BuildItemType.CenterRoom), ("B", ComCategory.Device, BuildItemType.CenterRoom),
            ("C", ComCategory.Device, BuildItemType.CenterRoom), ("Tray", ComCategory.Tray, BuildItemType.CenterRoom));
        vr.CurrScene3DType = BuildItemType.CenterRoom;
        UIController.Instance.ShowDevicesPanelWith(1);
        lib.pager.NextPage();
        // Three Device items fill two pages and NextPage moves to page 2; switching to Tray leaves
        // one item, so the pager must return to 1/1 with both buttons disabled.
        lib.OnCategoryChanged((int)ComCategory.Tray);
        EngineLoop.Frame();
        Assert.Equal("1/1", lib.pager.txtPageNum.text);
        Assert.False(lib.pager.btnPrev.interactable);
        Assert.False(lib.pager.btnNext.interactable);
        Assert.Equal("Tray", lib.container.menus.GetChild(0).GetComponent<ItemRenderBase>().title.text);
    }

    [Fact]
    public void TheInstrumentPageListsEachInstrumentOnce()
    {
        var vr = Engine.StartScene();
        var lib = Library();
        var meter = Engine.New<DeviceItemView_prefab>("Meter");
        // The meter is in the ins list only, and the devices list is empty, so a count of one on
        // page 4 shows it is listed exactly once.
        meter.data = new DeviceItemData { title = "Meter", type = ComType.ins, category = ComCategory.ins, buildTypes = new List<BuildItemType> { BuildItemType.CenterRoom } };
        UIController.Instance.devicesConfig.ins = new List<DeviceItemView_prefab> { meter };
        vr.CurrScene3DType = BuildItemType.CenterRoom;
        UIController.Instance.ShowDevicesPanelWith(4);
        Assert.Equal("共1个", lib.pager.txtPageInfo.text);
    }

    [Fact]
    public void ClickOnTheCabinetDoorTurnsItOpenAndClosedOverSevenTenthsOfASecond()
    {
        Engine.StartScene();
        var cab = Placed<CabinetView>("Cabinet_001");
        var door = Engine.New<CabinetDoor>("Door", cab.transform);
        // A pointer "up" on the door starts a turn; the run stops partway through it.
        EngineLoop.Pointer(door.gameObject, "up");
        EngineLoop.Run(0.35f);
        float half = door.transform.localEulerAngles.y;
        // The range leaves out both 0/360 (closed) and 237 (open), so the door is caught mid-turn.
        Assert.InRange(half, 238f, 358f);
        EngineLoop.Run(0.4f);
        // After 0.75 seconds in total the turn has finished at 237.
        Assert.Equal(237f, door.transform.localEulerAngles.y, 1);
        EngineLoop.Pointer(door.gameObject, "up");
        EngineLoop.Run(0.8f);
        // Taking the angle modulo 360 lets a closed door read as either 0 or 360.
        Assert.Equal(0f, door.transform.localRotation.eulerAngles.y % 360f, 1);
        // Two back-to-back OpenDoor calls on a closed door still end open at 237, not back at
        // closed.
        door.OpenDoor();
        door.OpenDoor();
        EngineLoop.Run(0.8f);
        Assert.Equal(237f, door.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void DeleteKeyAsksAndRemovesTheCabinetWithItsDevices()
    {
        var vr = Engine.StartScene();
        var cab = Placed<CabinetView>("Cab1", new GameObject("Room").transform);
        var dev = Placed<DeviceView>("Dev1", cab.transform);
        // The list holds both the cabinet and its device, so the check that it ends empty covers
        // both entries.
        vr.listCabinet = new List<AttachBase> { cab, dev };
        EngineLoop.Pointer(cab.gameObject, "click");
        Assert.Equal(cab.gameObject, DrawHelper.Instance.CurrBuildComSelected);
        // Delete only asks for confirmation; nothing is removed until DoOKConfirmAction runs.
        Input.PressKey(KeyCode.Delete);
        EngineLoop.Run(0.05f);
        Assert.Equal("确定删除?", AlertPanel.Instance.txtConfirm.text);
        AlertPanel.Instance.DoOKConfirmAction();
        EngineLoop.Run(0.2f);
        Assert.Empty(vr.listCabinet);
        // Unity's overloaded == treats destroyed objects as null, so this checks both GameObjects
        // were destroyed; the full log is the failure message.
        Assert.True(cab == null && dev == null, string.Join(" / ", EngineLoop.Log));
        Assert.Null(DrawHelper.Instance.CurrBuildComSelected);
        Assert.True(VRController.DevicesChanged);
    }

    [Fact]
    public void DeleteKeyWhileTypingInAFieldDeletesNothing()
    {
        var vr = Engine.StartScene();
        var cab = Placed<CabinetView>("Cab1");
        vr.listCabinet = new List<AttachBase> { cab };
        DrawHelper.Instance.CurrBuildComSelected = cab.gameObject;
        // With an InputField as the EventSystem's selection, the Delete key must not raise the
        // prompt, so the confirm text stays empty.
        EventSystem.current.SetSelectedGameObject(Engine.New<InputField>("Field").gameObject);
        Input.PressKey(KeyCode.Delete);
        EngineLoop.Run(0.05f);
        Assert.Equal("", AlertPanel.Instance.txtConfirm.text);
    }

    [Fact]
    public void RotateButtonTurnsTheFocusedCabinetByQuarterTurns()
    {
        Engine.StartScene();
        var cab = Placed<CabinetView>("Cab1");
        EngineLoop.Run(0.05f);
        DrawHelper.Instance.devicesParent = cab.transform;
        // Worked example: +1 gives 90; then two steps of -1 give 90 - 180 = -90, reported as 270.
        UIController.Instance.RoateSlotParent(1);
        Assert.Equal(90f, cab.transform.eulerAngles.y, 1);
        UIController.Instance.RoateSlotParent(-1);
        UIController.Instance.RoateSlotParent(-1);
        Assert.Equal(270f, cab.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void LockMoveKeepsADraggedCabinetInPlace()
    {
        var vr = Engine.StartScene();
        var cab = Placed<CabinetView>("Cab1");
        cab.transform.position = new Vector3(1f, 0f, 2f);
        // LockMove is static, so it is switched back off at the end to leave later tests
        // unaffected.
        vr.ToggleLockMove(true);
        Assert.True(VRController.LockMove);
        EngineLoop.Pointer(cab.gameObject, "drag");
        Assert.Equal(new Vector3(1f, 0f, 2f), cab.transform.position);
        // The drag must neither move the cabinet nor mark a drag as running.
        Assert.False(DrawHelper.Instance.IsAttachBaseDraging);
        vr.ToggleLockMove(false);
        Assert.False(VRController.LockMove);
    }

    // A library list of Combase items (as the list makes them) for one prefab with a collider and a highlight, in a room with a floor.
    static GameObject LibraryItem(VRController vr, ComType type, string title = "机柜")
    {
        var lib = Library((title, ComCategory.Device, BuildItemType.CenterRoom));
        var prefab = EngineLoop.Prefab(title, typeof(DeviceItemView_prefab), typeof(BoxCollider), typeof(HighlightableObject));
        // The prefab's data is the config entry's data object, and the next line sets its prefab,
        // type and cabinetNeedSnap.
        var data = prefab.GetComponent<DeviceItemView_prefab>().data = UIController.Instance.devicesConfig.devices[0].data;
        data.prefab = prefab; data.type = type; data.cabinetNeedSnap = true;
        vr.CurrScene3DType = BuildItemType.CenterRoom;
        Engine.New<SimpleRoom>("Room");
        DrawHelper.Instance.layerAreaValid = 1;
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        // The 40 by 40 floor centred at the origin covers x and z from -20 to 20, with its top at
        // y -0.45; points at (30,30) in the tests fall off it.
        floor.size = new Vector3(40f, 0.1f, 40f); floor.transform.position = Vector3.down * 0.5f;
        UIController.Instance.ShowDevicesPanelWith(1);
        // Returns the list row built for the single library item, which the drag helpers press on.
        return lib.container.menus.GetChild(0).gameObject;
    }

    /// <summary>
    /// Takes world x and z on the y = 0 plane and returns the screen point Camera.main sees there.
    /// </summary>
    static Vector3 Screen(float x, float z) { return Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z)); }

    static void Hold(GameObject item, float x, float z, bool leaveUi = true)
    {
        EngineLoop.Pointer(item, "down");
        // Without the "exit" the pointer stays over the UI, so a later "up" counts as a drop back
        // onto the library.
        if (leaveUi) EngineLoop.Pointer(UIController.Instance.gameObject, "exit");
        Input.mousePosition = Screen(x, z);
        // The mouse is moved and one frame is run so that cursor3D follows before the caller
        // asserts or releases.
        EngineLoop.Frame();
    }

    /// <summary>
    /// Tolerance is 1 cm; the failure message gives the actual position.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 0.01f, "at " + got); }

    [Fact]
    public void DraggingACabinetFromTheLibraryOntoTheFloorPlacesItOnTheGridSelected()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.Cabinet);
        VRController.DevicesChanged = false;
        Hold(item, 1.23f, 2.5f);
        Assert.True(CameraFollow.Instance.isDrag);
        // The pointer aims at (1.23, 2.5), yet the cursor sits at the asserted grid position
        // (1.25, 0, 1.8).
        Near(new Vector3(1.25f, 0f, 1.8f), DrawHelper.Instance.cursor3D.transform.position);
        EngineLoop.Pointer(item, "up");
        var cab = Assert.Single(vr.listCabinet);
        // The placed title is the item title, an underscore and a number.
        Assert.Matches("^机柜_[0-9]+$", cab.title);
        Near(new Vector3(1.25f, 0f, 1.8f), cab.transform.position);
        Assert.Equal(cab.gameObject, DrawHelper.Instance.CurrBuildComSelected);
        Assert.Equal(Color.green, cab.GetComponent<HighlightableObject>().constantColor);
        Assert.True(VRController.DevicesChanged && !CameraFollow.Instance.isDrag);
    }

    /// <summary>
    /// Fails if any log line contains "Exception", showing the whole log.
    /// </summary>
    static void NoException() { Assert.True(!EngineLoop.Log.Exists(l => l.Contains("Exception")), string.Join("\n", EngineLoop.Log)); }

    [Fact]
    public void APowerBoardDroppedBackOnTheLibraryAddsNoRectifier()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.PWR, "device_periphery_Power_board");
        var power = Engine.New<RectifierModule>("Power");
        power.gameObject.AddComponent<CabinetView>();
        // The same transform serves as both powerCabinet and powerParent, and it carries both
        // RectifierModule and CabinetView.
        DrawHelper.Instance.powerCabinet = DrawHelper.Instance.powerParent = power.transform;
        // leaveUi is false, so the release lands back on the library; the rectifier count must
        // stay zero and the list empty.
        Hold(item, 1f, 2f, false);
        EngineLoop.Pointer(item, "up");
        Assert.Equal(0, power.rectifierAmount);
        Assert.Empty(power.rectifierModule);
    }

    [Fact]
    public void ATrayFromTheLibraryFollowsTheGridWhenNoSetupPlaneIsActive()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.Device, "tray");
        var tray = new GameObject("tray");
        tray.AddComponent<BoxCollider>();
        new GameObject("0036_Tray").transform.SetParent(tray.transform);
        // The row's prefab is swapped for a bare object with a collider and one named child, and
        // its category is set to Tray.
        item.GetComponent<Combase>().prefab = tray;
        item.GetComponent<Combase>().category = ComCategory.Tray;
        DrawHelper.Instance.devicesParent = Engine.New<CabinetView>("Rack").transform;   // a parent with no setup plane
        DrawHelper.Instance.ResetWorkPlaneToGround();
        Hold(item, 1f, 2f);
        // The cursor sits exactly under the pointer at (1, 0, 2), and no exception is logged.
        Near(new Vector3(1f, 0f, 2f), DrawHelper.Instance.cursor3D.transform.position);
        NoException();
    }

    [Fact]
    public void ADropOverTheLibraryOnAnotherCabinetOrOffTheFloorPlacesNothing()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.Cabinet);
        // A drop back onto the library places nothing.
        Hold(item, 1f, 2f, false);
        EngineLoop.Pointer(item, "up");
        Assert.Empty(vr.listCabinet);
        // This drop at (1, 2) is the one that places the single cabinet.
        Hold(item, 1f, 2f);
        EngineLoop.Pointer(item, "up");
        Hold(item, 1f, 2f);
        // Holding over the occupied spot tints the cursor's first child red, and the release
        // places nothing more.
        Assert.Equal(Color.red, DrawHelper.Instance.cursor3D.transform.GetChild(0).GetComponent<HighlightableObject>().constantColor);
        EngineLoop.Pointer(item, "up");
        Assert.Single(vr.listCabinet);
        // (30, 30) lies off the floor, so still only one cabinet exists.
        Hold(item, 30f, 30f);
        EngineLoop.Pointer(item, "up");
        Assert.Single(vr.listCabinet);
    }

    [Fact]
    public void DraggingAPlacedCabinetMovesItOnTheGridAndOffTheFloorItGoesBack()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.Cabinet);
        Hold(item, 1f, 2f);
        EngineLoop.Pointer(item, "up");
        var cab = vr.listCabinet[0].gameObject;
        // Waits 0.6 seconds after placing before the cabinet is dragged.
        EngineLoop.Run(0.6f);
        VRController.DevicesChanged = false;
        EngineLoop.Pointer(cab, "drag", -1, Screen(-3f, 5f));
        EngineLoop.Run(0.1f);
        // Dragging to (-3, 5) lands at (-3, 0, 5.4) and flags DevicesChanged.
        Near(new Vector3(-3f, 0f, 5.4f), cab.transform.position);
        Assert.True(VRController.DevicesChanged);
        EngineLoop.Pointer(cab, "drag", -1, Screen(30f, 30f));
        EngineLoop.Run(0.1f);
        // A drag off the floor leaves the cabinet at its last valid spot.
        Near(new Vector3(-3f, 0f, 5.4f), cab.transform.position);
    }

    [Fact]
    public void FKeyOrADoubleClickFocusesTheCameraAndOpensTheLibraryOfWhatIsFocused()
    {
        var vr = Engine.StartScene();
        var lib = Library();
        var cab = Placed<CabinetView>("Cabinet_001", new GameObject("Room").transform);
        var dev = Placed<DeviceView>("Dev1", cab.transform);
        EngineLoop.Pointer(cab.gameObject, "click");
        Vector3 rig = vr.cameraHelper.transform.position;
        Input.PressKey(KeyCode.F);
        EngineLoop.Run(0.05f);
        Assert.Equal("分类", lib.lblTitle.text);
        Assert.Equal(cab.transform, DrawHelper.Instance.devicesParent);
        // The camera rig has to move away from where it stood before the F key.
        Assert.NotEqual(rig, vr.cameraHelper.transform.position);
        EngineLoop.Pointer(dev.gameObject, "click");
        // Two clicks in a row on the device count as a double click: the page title changes and
        // boardsParent becomes the device.
        EngineLoop.Pointer(dev.gameObject, "click");
        Assert.Equal("单片", lib.lblTitle.text);
        Assert.Equal(dev.transform, DrawHelper.Instance.boardsParent);
    }

    [Fact]
    public void ClickOnAnInstallMountSelectsItAndADoubleClickOpensTheLibrary()
    {
        Engine.StartScene();
        var lib = Library();
        lib.gameObject.SetActive(false);
        var mount = Engine.New<InstallFocus>("Mount");
        EngineLoop.Pointer(mount.gameObject, "down");
        // CameraFollow's private mEnable field is read by reflection; a pointer "down" on the
        // mount must turn it off.
        Assert.False((bool)typeof(CameraFollow).GetField("mEnable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CameraFollow.Instance));
        EngineLoop.Pointer(mount.gameObject, "up");
        Assert.Equal(mount.gameObject, DrawHelper.Instance.CurrBuildComSelected);
        // The "up" selects the mount but leaves the library closed; only the "click" that follows
        // opens it.
        Assert.False(lib.gameObject.activeSelf);
        EngineLoop.Pointer(mount.gameObject, "click");
        Assert.True(lib.gameObject.activeSelf);
        Assert.Equal("设备", lib.lblTitle.text);
    }

    [Fact]
    public void ClickOnEmptyGroundDeselectsAndOpensTheLibraryUnlessTheRoomForbidsDevices()
    {
        Engine.StartScene();
        var lib = Library();
        var cab = Placed<CabinetView>("Cab1");
        var ground = Engine.New<GroundPlane>("Ground");
        DrawHelper.CanDevicesPutInCurrRoom = true;
        DrawHelper.Instance.CurrBuildComSelected = cab.gameObject;
        // With devices allowed in the room, a click on the ground clears the selection and opens
        // the library on the device page.
        EngineLoop.Pointer(ground.gameObject, "click");
        Assert.Null(DrawHelper.Instance.CurrBuildComSelected);
        Assert.Equal("设备", lib.lblTitle.text);
        DrawHelper.CanDevicesPutInCurrRoom = false;
        // With devices forbidden, the same click leaves the library hidden.
        EngineLoop.Pointer(ground.gameObject, "click");
        Assert.False(lib.gameObject.activeSelf);
        DrawHelper.CanDevicesPutInCurrRoom = true;
        DrawHelper.Instance.CurrBuildComSelected = cab.gameObject;
        // A raw left press and release at screen point (5,5), one frame each, must also clear the
        // selection.
        Input.mousePosition = new Vector3(5f, 5f, 0f);
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
        Assert.Null(DrawHelper.Instance.CurrBuildComSelected);
    }

    // A room level as it loads: SimpleRoom with the person's start point; prefabs the device list names.
    internal static SimpleRoom Room(LanViewAlignType align, string sn = "R1")
    {
        new GameObject("personPositon");
        var go = new GameObject("Room");
        // The room object stays inactive while it is set up, so Unity runs the SimpleRoom's Awake
        // and OnEnable only at SetActive(true), after alignType and the static SNs are in place.
        go.SetActive(false);
        var sr = go.AddComponent<SimpleRoom>();
        EngineLoop.Populate(go);
        sr.alignType = align;
        // These SN values match the keys that Saved writes into DevicesDataVo, so a room built
        // with the same sn finds that data.
        VRController.WorldMapSN = "W"; VRController.AreaMapSN = sn; VRController.BuildSN = ""; VRController.RoomSecondSN = "";
        VRController.Instance.currMapMode = MapMode.Scene3D;
        go.SetActive(true);
        return sr;
    }

    internal static GameObject Prefab(string name, ComType type, params string[] ports)
    {
        var p = EngineLoop.Prefab(name, typeof(DeviceItemView_prefab), typeof(BoxCollider));
        var d = p.GetComponent<DeviceItemView_prefab>();
        d.data = new DeviceItemData { title = name, type = type, descrFile = "" };
        d.pvs = new List<PlugView>();
        // Each named port becomes a child PlugView on the FE lan type and is recorded in the
        // prefab's pvs list.
        foreach (var n in ports)
        {
            var pv = EngineLoop.Prefab(n, typeof(PlugView)).GetComponent<PlugView>();
            pv.transform.SetParent(p.transform, false);
            pv.data.title = n; pv.data.lanType = LanType.FE;
            d.pvs.Add(pv);
        }
        // The objects list is created on first use and then reused, so every call adds its prefab
        // to the same list.
        var objs = UIController.Instance.devicesConfig.objects ?? (UIController.Instance.devicesConfig.objects = new List<GameObject>());
        objs.Add(p);
        return p;
    }

    // Saved room data: a cabinet with two switches, their PORT0s linked by one FE cable.
    internal static DevicesDataVo Saved(VRController vr, string room = "R1")
    {
        // Worked example: cabinet C at (1,0,2) turned 90°, with switches A and B inside it at
        // heights 1 and 1.5, slot 3 and call numbers 60A and 60B.
        Prefab("cab", ComType.Cabinet); Prefab("sw", ComType.Device, "PORT0", "PORT1");
        var vo = new DevicesDataVo { worldMapSN = "W", areaMapSN = room, buildSN = "", roomFirstSN = room, roomSecondSN = "", devicesId = 7 };
        vo.cabinets.Add(new AttachData { title = "机柜A", prefabName = "cab", sNumber = "C", parentSN = "", type = ComType.Cabinet, position = new Vector3(1, 0, 2), euler = new Vector3(0, 90, 0) });
        foreach (var n in new[] { "A", "B" })
        {
            vo.devices.Add(new AttachData { title = "交换机" + n, prefabName = "sw", sNumber = n, parentSN = "C", type = ComType.Device, layoutNumber = 3, callNumber = "60" + n, position = new Vector3(1, n == "A" ? 1 : 1.5f, 2) });
            // Only PORT0 gets saved plug data, as PA or PB, so each PORT1 stays unplugged.
            vo.plugs.Add(new PlugData { sNumber = "P" + n, title = "PORT0", parentSN = n, lanType = LanType.FE });
        }
        vr.listDevices_scenes.Add(vo);
        var meta = new LanCornerMetaData { RoomFirstSN = room };
        // Cable L1 joins PA and PB, and both of its ends carry the same room's metadata.
        vr.listLanData.Add(new LanData { sNumber = "L1", lanType = LanType.FE, c1Number = "PA", c2Number = "PB", c1Meta = meta, c2Meta = meta });
        return vo;
    }

    [Fact]
    public void ARoomLevelRestoresItsSavedDevicesPortsAndCables()
    {
        var vr = Engine.StartScene();
        var vo = Saved(vr);
        // X and Y name a prefab that was never registered; the title list and the log check below
        // show they are skipped without an exception.
        vo.devices.Add(new AttachData { title = "X", prefabName = "gone", sNumber = "X", parentSN = "C", type = ComType.Device });   // a prefab no longer there
        vo.boards.Add(new AttachData { title = "Y", prefabName = "gone", sNumber = "Y", parentSN = "A", type = ComType.Board });
        var sr = Room(LanViewAlignType.Normal);
        // The level is given 1.3 seconds to load, after which the map mode must be Room.
        EngineLoop.Run(1.3f);
        Assert.Equal(MapMode.Room, vr.currMapMode);
        Assert.Equal(new[] { "机柜A", "交换机A", "交换机B" }, vr.listCabinet.ConvertAll(a => a.title));
        var cab = vr.listCabinet[0]; var a = vr.listCabinet[1];
        Assert.Equal(cab.transform, a.transform.parent);
        Assert.Equal(new Vector3(1, 0, 2), cab.transform.position);
        Assert.Equal(90f, cab.transform.eulerAngles.y, 1);
        // The saved layoutNumber 3 comes back as slotNumber.
        Assert.Equal(3, a.slotNumber);
        Assert.Equal("60A", a.callNumber);
        var ports = a.GetComponentsInChildren<PlugView>();
        Assert.True(ports[0].isPlugin && ports[0].data.sNumber == "PA");
        Assert.False(ports[1].isPlugin);
        var lan = Assert.Single(vr.listLanView);
        Assert.Equal(ports[0], lan.c1);
        var route = lan.curveRender.line0.vertices;   // up from each port to the cable top over the cabinets, down to the other
        Assert.Equal(ports[0].transform.position, route[0]);
        Assert.Equal(lan.c2.transform.position, route[route.Count - 1]);
        // One vertex of the route lies 0.03 above the room's leftPoint.
        Assert.Contains(route, v => v.y == sr.leftPoint.position.y + 0.03f);
        Assert.True(!EngineLoop.Log.Exists(l => l.Contains("Exception")), string.Join("\n", EngineLoop.Log));
    }

    internal static InstallPoint Marker(GameObject prefab)
    {
        var ip = Engine.New<InstallPoint>("IP");
        ip.gameObject.AddComponent<BoxCollider>(); ip.gameObject.AddComponent<MeshRenderer>(); ip.gameObject.AddComponent<UITipHost>();
        // The link object is cleared, and one frame runs so the point has had its first update
        // before being returned.
        ip.prefab = prefab; ip.externLinkObject = null;
        EngineLoop.Frame();
        return ip;
    }

    [Fact]
    public void ARoomWithoutSavedDataSaysSoAndLoadRoomDataRedrawsIt()
    {
        var vr = Engine.StartScene();
        Room(LanViewAlignType.Normal, "R2");
        EngineLoop.Run(1.3f);
        // Room R2 has no saved data, so the debug panel shows the no-data message.
        Assert.Contains("此场景没有设备数据", Object.FindObjectOfType<DebugPanel>().txtDebug.text);
        Saved(vr, "R2");
        // Once R2's data has been added, LoadRoomData redraws the room: three objects and one
        // cable.
        UIController.Instance.LoadRoomData();
        EngineLoop.Run(1f);
        Assert.Equal(3, vr.listCabinet.Count);
        Assert.Single(vr.listLanView);
    }

    [Fact]
    public void ALeftClickOnAnInstallPointInstallsItsDeviceThereOnce()
    {
        var vr = Engine.StartScene();
        DrawHelper.Instance.CurrRoom = Engine.New<SimpleRoom>("Room");
        var ip = Marker(Prefab("cab", ComType.Cabinet, "PORT0"));
        ip.transform.position = new Vector3(2, 0, 3);
        // Both lan markers start hidden.
        Assert.False(ip.lan1.activeSelf || ip.lan2.activeSelf);
        VRController.DevicesChanged = false;
        // A click with -2 in place of the default -1 installs nothing.
        EngineLoop.Pointer(ip.gameObject, "click", -2);
        Assert.Empty(vr.listCabinet);
        EngineLoop.Pointer(ip.gameObject, "click");
        var cab = Assert.Single(vr.listCabinet);
        Assert.Equal(ip.transform, cab.transform.parent);
        Assert.Equal(ip.transform.position, cab.transform.position);
        Assert.Matches("^cab_[0-9]+$", cab.title);
        Assert.Equal("cab", cab.prefabName);
        Assert.True(VRController.DevicesChanged && !string.IsNullOrEmpty(cab.sNumber));
        // After installing, the point's collider, renderer and tip are all switched off, and its
        // plugs come from the prefab's single PORT0.
        Assert.False(ip.boxCol.enabled || ip.meshRd.enabled || ip.GetComponent<UITipHost>().tipEnable);
        Assert.Equal("PORT0", Assert.Single(ip.plugs).data.title);
        // A second click on the same point adds nothing.
        EngineLoop.Pointer(ip.gameObject, "click");
        Assert.Single(vr.listCabinet);
    }

    [Fact]
    public void AnInstallPointsLinkObjectGoesToItsOwnDeviceOnlyAndNeedsNoRoom()
    {
        Engine.StartScene();
        DrawHelper.Instance.CurrRoom = null;
        var prefab = Prefab("gps", ComType.Cabinet);
        var d = prefab.GetComponent<DeviceItemView_prefab>();
        // The link must stay off the shared prefab: only ip1's installed copy gets it as
        // localExternalLinkTarget, and ip2's gets none, with no room set.
        d.isGPS = true; d.externLinkTarget = null;
        var link = new GameObject("Link");
        var ip1 = Marker(prefab);
        ip1.externLinkObject = link.transform;
        var ip2 = Marker(prefab);
        EngineLoop.Pointer(ip1.gameObject, "click");
        EngineLoop.Pointer(ip2.gameObject, "click");
        Assert.Null(d.externLinkTarget);
        Assert.Equal(link, ip1.GetComponentInChildren<CabinetView>().localExternalLinkTarget);
        Assert.Null(ip2.GetComponentInChildren<CabinetView>().localExternalLinkTarget);
        NoException();
    }

    static void Press(int button, GameObject at, bool down)
    {
        // Given an object, the mouse moves onto its screen point; given null, the mouse stays put.
        if (at) Input.mousePosition = Camera.main.WorldToScreenPoint(at.transform.position);
        Input.SetMouseButton(button, down);
        // Runs 0.04 seconds so the per-frame input code sees the button state.
        EngineLoop.Run(0.04f);
    }

    // An instrument as its prefab holds it (collider, rigidbody, child 1 its popup) left of the origin, and a snap point near it.
    static (RotateAndDragGameobject, GameObject, BoxCollider) Instrument()
    {
        Engine.StartScene();
        var m = Engine.New<RotateAndDragGameobject>("Meter");
        m.gameObject.AddComponent<BoxCollider>(); m.gameObject.AddComponent<Rigidbody>();
        var popup = new GameObject("Popup");
        popup.transform.SetParent(m.transform, false);
        m.transform.position = new Vector3(-3f, 0f, 5f);
        var snap = new GameObject("Snap").AddComponent<BoxCollider>();
        // The meter stands at (-3,0,5) and the snap collider at (-1,0.3,5), just beyond where the
        // drags stop.
        snap.transform.position = new Vector3(-1f, 0.3f, 5f);
        return (m, popup, snap);
    }

    static void DragTo(Vector3 to)
    {
        // The mouse moves to the point's screen position with the button left as it is.
        Input.mousePosition = Camera.main.WorldToScreenPoint(to);
        EngineLoop.Run(0.04f);
    }

    [Fact]
    public void AClickedInstrumentShowsItsPopupFollowsTheDragAndSnapsToAnUntaggedPointOnRelease()
    {
        var (m, popup, snap) = Instrument();
        Press(0, m.gameObject, true);
        // Pressing the meter opens the Accident panel and shows the popup, with model set to the
        // meter's own transform.
        Assert.True(Accident.Instance.isOpen && popup.activeSelf);
        Assert.Equal(m.transform, m.model);
        Assert.Equal(m.gameObject, DrawHelper.Instance.CurrBuildComSelected);
        DragTo(new Vector3(-1.2f, 0.2f, 5f));
        Near(new Vector3(-1.2f, 0.2f, 5f), m.transform.position);
        Press(0, null, false);
        // On release over an untagged collider the meter jumps to the snap point's position.
        Near(snap.transform.position, m.transform.position);
        // A right press on the meter hides the popup.
        Press(1, m.gameObject, true);
        Assert.False(popup.activeSelf);
    }

    [Fact]
    public void AnInstrumentDroppedOnATaggedObjectStaysAndACabinetInstrumentGoesBack()
    {
        var (m, _, snap) = Instrument();
        snap.tag = "ins";
        Press(0, m.gameObject, true);
        DragTo(new Vector3(-1.2f, 0.2f, 5f));
        Press(0, null, false);
        // A drop on an object tagged "ins" leaves the meter where the drag ended.
        Near(new Vector3(-1.2f, 0.2f, 5f), m.transform.position);
        snap.tag = "Untagged";
        m.isCab = true;
        Press(0, m.gameObject, true);
        DragTo(new Vector3(-1.1f, 0.2f, 5f));
        Press(0, null, false);
        // With isCab set, the drag to x -1.1 is undone and the meter goes back to -1.2.
        Near(new Vector3(-1.2f, 0.2f, 5f), m.transform.position);
        var other = new GameObject("Other").AddComponent<BoxCollider>();   // a click elsewhere while it still touches the snap point
        other.transform.position = new Vector3(3f, 0f, 5f);
        Press(0, other.gameObject, true);
        Press(0, null, false);
        Near(new Vector3(-1.2f, 0.2f, 5f), m.transform.position);
        NoException();
    }

    // The move gizmo as its prefab holds it on a device: arrows Y, X, Z (children 0, 1, 2), each a small collider.
    static Transform Gizmo()
    {
        Engine.StartScene();
        var dev = new GameObject("Dev").transform;
        // The device stands at (3,0,5); the arrows sit 0.6 away from it along up, right and back,
        // each with a 0.2 collider.
        dev.position = new Vector3(3f, 0f, 5f);
        var g = new GameObject("Gizmo").transform;
        g.SetParent(dev, false);
        foreach (var (n, at) in new[] { ("Y", Vector3.up), ("X", Vector3.right), ("Z", Vector3.back) })
        {
            var a = Engine.New<TranslateGameobject>(n, g);
            a.transform.localPosition = at * 0.6f;
            a.gameObject.AddComponent<MeshRenderer>();
            a.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        }
        return g;
    }

    /// <summary>
    /// Reads the colour of the first material on arrow i.
    /// </summary>
    static Color Tint(Transform gizmo, int i) { return gizmo.GetChild(i).GetComponent<MeshRenderer>().materials[0].color; }

    [Fact]
    public void PressingAGizmoArrowTurnsItYellowAndDraggingMovesTheDeviceAlongThatAxisOnly()
    {
        var g = Gizmo();
        var y = g.Find("Y").gameObject;
        EngineLoop.Pointer(y, "enter");
        Press(0, y, true);
        // Pointer "enter" and then a press turn the Y arrow yellow and switch camera dragging on.
        Assert.Equal(Color.yellow, Tint(g, 0));
        Assert.True(CameraFollow.Instance.isDrag);
        Input.SetAxis("Mouse Y", 2f); Input.SetAxis("Mouse X", 2f);
        EngineLoop.Frame();
        // Worked example: Mouse Y 2 lifts the device 0.06, while the Mouse X of 2 in the same
        // frame moves nothing along the Y arrow.
        Near(new Vector3(3f, 0.06f, 5f), g.parent.position);
        Press(0, null, false);
        // Releasing turns the arrow green and switches camera dragging off.
        Assert.Equal(Color.green, Tint(g, 0));
        Assert.False(CameraFollow.Instance.isDrag);
        var x = g.Find("X").gameObject;
        EngineLoop.Pointer(x, "enter");
        Press(0, x, true);
        Assert.Equal(Color.yellow, Tint(g, 1));
        Input.SetAxis("Mouse X", -2f);
        EngineLoop.Frame();
        // Mouse X -2 on the X arrow moves the device from 3 to 2.94 and keeps y at 0.06.
        Near(new Vector3(2.94f, 0.06f, 5f), g.parent.position);
    }

    [Fact]
    public void AGizmoPressNotOverTheArrowMovesNothing()
    {
        var g = Gizmo();
        var z = g.Find("Z").gameObject;
        // No "enter" comes before this press, so the arrow stays white and the device does not
        // move.
        Press(0, z, true);
        Input.SetAxis("Mouse X", 2f);
        EngineLoop.Frame();
        Assert.Equal(new Vector3(3f, 0f, 5f), g.parent.position);
        Assert.Equal(Color.white, Tint(g, 2));
    }

    [Fact]
    public void ACameraOnAWallFacingEitherWayIsDraggedAlongTheWallAndOnASideWallAlongIt()
    {
        Engine.StartScene();
        DrawHelper.Instance.cameraPole = null;
        var cam = Placed<CabinetView>("Cam1");
        cam.attachType = ComType.Cam;
        foreach (float yaw in new[] { 0f, 180f, 90f })
        {
            cam.transform.position = new Vector3(3f, 1f, 5f);
            cam.transform.eulerAngles = new Vector3(0f, yaw, 0f);
            EngineLoop.Pointer(cam.gameObject, "drag", -1, Camera.main.WorldToScreenPoint(new Vector3(4f, 1.5f, 5f)));
            // At yaw 0 and 180 the camera goes to the target (4, 1.5, 5); at 90 only its height
            // changes and x stays at 3.
            Near(yaw == 90f ? new Vector3(3f, 1.5f, 5f) : new Vector3(4f, 1.5f, 5f), cam.transform.position);
        }
        var pole = new GameObject("Pole").transform;   // hung on a pole away from the origin
        pole.position = new Vector3(0f, 0f, 5f);
        cam.transform.SetParent(pole, false);
        // Local (3,1,0) under the pole at (0,0,5) puts the camera at world (3,1,5), the same start
        // as before.
        cam.transform.localPosition = new Vector3(3f, 1f, 0f);
        cam.transform.eulerAngles = Vector3.zero;
        EngineLoop.Pointer(cam.gameObject, "drag", -1, Camera.main.WorldToScreenPoint(new Vector3(4f, 1.5f, 5f)));
        // The drag still lands at world (4, 1.5, 5), so the pole's offset is allowed for.
        Near(new Vector3(4f, 1.5f, 5f), cam.transform.position);
    }

    [Fact]
    public void ACameraFromTheLibraryGoesOnAMachineRoomWallFacingBackwardsAtTheWall()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.Cam, "cam");
        var wall = new GameObject("machineRoom_wall").transform;
        wall.eulerAngles = new Vector3(0f, 180f, 0f);
        var face = new GameObject("face").transform;
        face.SetParent(wall, false);
        new GameObject("point").transform.SetParent(face, false);
        wall.position = new Vector3(9f, 0f, 6f);
        DrawHelper.Instance.cameraPole = null;   // no pole chosen yet: nothing is placed
        Hold(item, 1f, 2f);
        EngineLoop.Pointer(item, "up");
        // With no pole chosen, nothing is placed and no exception is logged.
        Assert.Empty(vr.listCabinet);
        NoException();
        DrawHelper.Instance.cameraPole = wall;
        Hold(item, 1f, 2f);
        EngineLoop.Pointer(item, "up");
        var cam = Assert.Single(vr.listCabinet).transform;
        // With the wall as cameraPole, the camera takes the wall's z of 6 and its rotation, but
        // not its x of 9.
        Assert.Equal(6f, cam.position.z, 3);
        Assert.NotEqual(9f, cam.position.x, 3);
        Assert.Equal(wall.rotation, cam.rotation);
    }
}
