using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DeviceTests
{
    // The device library as the scene holds it: a panel with its list item prefab, and one config entry per item.
    static PanelDevices Library(params (string title, ComCategory cat, BuildItemType where)[] items)
    {
        var ui = UIController.Instance;
        var panel = Engine.New<PanelDevices>("Lib");
        panel.numPerPage = 2;
        panel.pager.indexChangedEvent.AddListener(panel.OnPageIndexChange);
        panel.container.menuItemPrefab = Engine.New<ItemRenderBase>("Item").gameObject;
        Engine.New<LanguagePoint>("LanguagePoint");
        ui.panelDevices = panel;
        ui.devicesConfig.devices = new List<DeviceItemView_prefab>();
        foreach (var it in items)
        {
            var d = Engine.New<DeviceItemView_prefab>(it.title);
            d.data.title = it.title; d.data.category = it.cat; d.data.buildTypes = new List<BuildItemType> { it.where };
            ui.devicesConfig.devices.Add(d);
        }
        return panel;
    }

    static T Placed<T>(string name, Transform parent = null) where T : AttachBase
    {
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
        UIController.Instance.ShowDevicesPanelWith(1);
        Assert.Equal("分类", lib.lblTitle.text);
        Assert.Equal("1/2", lib.pager.txtPageNum.text);
        Assert.Equal("共3个", lib.pager.txtPageInfo.text);   // camera dropped without a pole, other room and category left out
        Assert.Equal(2, lib.container.menus.childCount);
        lib.pager.NextPage();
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
        lib.OnCategoryChanged((int)ComCategory.Tray);
        EngineLoop.Frame();
        Assert.Equal("1/1", lib.pager.txtPageNum.text);
        Assert.False(lib.pager.btnPrev.interactable);
        Assert.False(lib.pager.btnNext.interactable);
        Assert.Equal("Tray", lib.container.menus.GetChild(0).GetComponent<ItemRenderBase>().title.text);
    }

    [Fact]
    public void ClickOnTheCabinetDoorTurnsItOpenAndClosedOverSevenTenthsOfASecond()
    {
        Engine.StartScene();
        var cab = Placed<CabinetView>("Cabinet_001");
        var door = Engine.New<CabinetDoor>("Door", cab.transform);
        EngineLoop.Pointer(door.gameObject, "up");
        EngineLoop.Run(0.35f);
        float half = door.transform.localEulerAngles.y;
        Assert.InRange(half, 238f, 358f);
        EngineLoop.Run(0.4f);
        Assert.Equal(237f, door.transform.localEulerAngles.y, 1);
        EngineLoop.Pointer(door.gameObject, "up");
        EngineLoop.Run(0.8f);
        Assert.Equal(0f, door.transform.localRotation.eulerAngles.y % 360f, 1);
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
        vr.listCabinet = new List<AttachBase> { cab, dev };
        EngineLoop.Pointer(cab.gameObject, "click");
        Assert.Equal(cab.gameObject, DrawHelper.Instance.CurrBuildComSelected);
        Input.PressKey(KeyCode.Delete);
        EngineLoop.Run(0.05f);
        Assert.Equal("确定删除?", AlertPanel.Instance.txtConfirm.text);
        AlertPanel.Instance.DoOKConfirmAction();
        EngineLoop.Run(0.2f);
        Assert.Empty(vr.listCabinet);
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
        vr.ToggleLockMove(true);
        Assert.True(VRController.LockMove);
        EngineLoop.Pointer(cab.gameObject, "drag");
        Assert.Equal(new Vector3(1f, 0f, 2f), cab.transform.position);
        Assert.False(DrawHelper.Instance.IsAttachBaseDraging);
        vr.ToggleLockMove(false);
        Assert.False(VRController.LockMove);
    }

    // A library list of Combase items (as the list makes them) for one prefab with a collider and a highlight, in a room with a floor.
    static GameObject LibraryItem(VRController vr, ComType type, string title = "机柜")
    {
        var lib = Library((title, ComCategory.Device, BuildItemType.CenterRoom));
        var prefab = EngineLoop.Prefab(title, typeof(DeviceItemView_prefab), typeof(BoxCollider), typeof(HighlightableObject));
        var data = prefab.GetComponent<DeviceItemView_prefab>().data = UIController.Instance.devicesConfig.devices[0].data;
        data.prefab = prefab; data.type = type; data.cabinetNeedSnap = true;
        lib.container.menuItemPrefab = Engine.New<Combase>("CItem").gameObject;
        vr.CurrScene3DType = BuildItemType.CenterRoom;
        Engine.New<SimpleRoom>("Room");
        DrawHelper.Instance.layerAreaValid = 1;
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.size = new Vector3(40f, 0.1f, 40f); floor.transform.position = Vector3.down * 0.5f;
        UIController.Instance.ShowDevicesPanelWith(1);
        return lib.container.menus.GetChild(0).gameObject;
    }

    static Vector3 Screen(float x, float z) { return Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z)); }

    static void Hold(GameObject item, float x, float z, bool leaveUi = true)
    {
        EngineLoop.Pointer(item, "down");
        if (leaveUi) EngineLoop.Pointer(UIController.Instance.gameObject, "exit");
        Input.mousePosition = Screen(x, z);
        EngineLoop.Frame();
    }

    static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 0.01f, "at " + got); }

    [Fact]
    public void DraggingACabinetFromTheLibraryOntoTheFloorPlacesItOnTheGridSelected()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.Cabinet);
        VRController.DevicesChanged = false;
        Hold(item, 1.23f, 2.5f);
        Assert.True(CameraFollow.Instance.isDrag);
        Near(new Vector3(1.25f, 0f, 1.8f), DrawHelper.Instance.cursor3D.transform.position);
        EngineLoop.Pointer(item, "up");
        var cab = Assert.Single(vr.listCabinet);
        Assert.Matches("^机柜_[0-9]+$", cab.title);
        Near(new Vector3(1.25f, 0f, 1.8f), cab.transform.position);
        Assert.Equal(cab.gameObject, DrawHelper.Instance.CurrBuildComSelected);
        Assert.Equal(Color.green, cab.GetComponent<HighlightableObject>().constantColor);
        Assert.True(VRController.DevicesChanged && !CameraFollow.Instance.isDrag);
    }

    [Fact]
    public void ADropOverTheLibraryOnAnotherCabinetOrOffTheFloorPlacesNothing()
    {
        var vr = Engine.StartScene();
        var item = LibraryItem(vr, ComType.Cabinet);
        Hold(item, 1f, 2f, false);
        EngineLoop.Pointer(item, "up");
        Assert.Empty(vr.listCabinet);
        Hold(item, 1f, 2f);
        EngineLoop.Pointer(item, "up");
        Hold(item, 1f, 2f);
        Assert.Equal(Color.red, DrawHelper.Instance.cursor3D.transform.GetChild(0).GetComponent<HighlightableObject>().constantColor);
        EngineLoop.Pointer(item, "up");
        Assert.Single(vr.listCabinet);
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
        EngineLoop.Run(0.6f);
        VRController.DevicesChanged = false;
        EngineLoop.Pointer(cab, "drag", -1, Screen(-3f, 5f));
        EngineLoop.Run(0.1f);
        Near(new Vector3(-3f, 0f, 5.4f), cab.transform.position);
        Assert.True(VRController.DevicesChanged);
        EngineLoop.Pointer(cab, "drag", -1, Screen(30f, 30f));
        EngineLoop.Run(0.1f);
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
        Assert.NotEqual(rig, vr.cameraHelper.transform.position);
        EngineLoop.Pointer(dev.gameObject, "click");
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
        Assert.False((bool)typeof(CameraFollow).GetField("mEnable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CameraFollow.Instance));
        EngineLoop.Pointer(mount.gameObject, "up");
        Assert.Equal(mount.gameObject, DrawHelper.Instance.CurrBuildComSelected);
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
        EngineLoop.Pointer(ground.gameObject, "click");
        Assert.Null(DrawHelper.Instance.CurrBuildComSelected);
        Assert.Equal("设备", lib.lblTitle.text);
        DrawHelper.CanDevicesPutInCurrRoom = false;
        EngineLoop.Pointer(ground.gameObject, "click");
        Assert.False(lib.gameObject.activeSelf);
        DrawHelper.CanDevicesPutInCurrRoom = true;
        DrawHelper.Instance.CurrBuildComSelected = cab.gameObject;
        Input.mousePosition = new Vector3(5f, 5f, 0f);
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
        Assert.Null(DrawHelper.Instance.CurrBuildComSelected);
    }
}
