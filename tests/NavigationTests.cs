/*
 * Covers navigation from the home map into an area scene, a building's rooms and a child room,
 * then back through the history and home. EnterArea saves a map with one mark and left-clicks it;
 * Building builds the area's map object with a two-room building; RoomList does both and returns
 * the start scene's room list. Position passes through static VRController fields and
 * NavHistoryHelper, which the assertions read after each step. The last tests check the VR launch,
 * the copy of map ids and the scene marker components.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Area, building and room navigation. Additive loads finish with an empty scene here,
// so each test builds the area's or room's objects as that scene would hold them.
public class NavigationTests
{
    static UIController UI { get { return UIController.Instance; } }
    /// <summary>
    /// Title reads the map title text and Debugged searches the debug panel text; several checks
    /// rely on these instead of the log.
    /// </summary>
    static string Title { get { return UI.transform.Find("MapTitle/Text").GetComponent<Text>().text; } }
    static bool Debugged(string line) { return UI.transform.Find("DebugPanel").GetComponent<DebugPanel>().txtDebug.text.Contains(line); }

    // logged in, one saved mark of "车站A" (level Station_A), entered by a left click
    static UIAreaElement EnterArea()
    {
        MapTests.Home();
        var mark = MapTests.DropMark(0);
        // The mark is dropped before saving, so no items are passed; the counter keeps names
        // unique so the name check accepts them.
        MapTests.SavedMap("导航图" + (++MapTests.saves));
        EngineLoop.Pointer(mark.gameObject, "click");
        // The short run lets the area load finish.
        EngineLoop.Run(0.1f);
        return mark;
    }

    // the area scene: Scene3DMap and a building with two rooms
    static UIBuildElement Building()
    {
        var map = Engine.New<Scene3DMap>("Station_A");
        // The map's collider is given a size; the framing test checks the camera leaves the origin
        // after the area loads.
        map.col = map.gameObject.AddComponent<BoxCollider>();
        map.col.size = new Vector3(40, 10, 40);
        var go = new GameObject("Build1");
        // The building stays inactive while its data and collider are set and Populate runs, then
        // activating it starts it with everything in place.
        go.SetActive(false);
        go.transform.SetParent(map.transform);
        go.AddComponent<BoxCollider>();
        var bd = go.AddComponent<UIBuildElement>();
        bd.sn = "bd1"; bd.title = "通信楼";
        bd.buildItems = new List<RoomItem>
        {
            new RoomItem { title = "机械室", sn = "r1", levelName = "Room_1", type = BuildItemType.CenterRoom },
            new RoomItem { title = "电源室", sn = "r2", levelName = "Room_2", type = BuildItemType.RoofTop }
        };
        // Populate fills the building's references before it is activated.
        EngineLoop.Populate(go);
        go.SetActive(true);
        return bd;
    }

    // inside the area with its building, and the room list the start scene's Toaster holds
    static (OptionMenuRoomLinks, UIBuildElement) RoomList()
    {
        // The area is entered first, so the building starts inside the area scene.
        EnterArea();
        var bd = Building();
        EngineLoop.Frame();
        return (Toaster.Instance.roomLinks, bd);
    }

    [Fact]
    public void ClickingAnAreaMarkOpensItsScene()
    {
        var mark = EnterArea();
        var vr = VRController.Instance;
        // Entering sets the level, the Scene3D mode, the area fields from the mark, and hides the
        // home panel.
        Assert.Equal("Station_A", VRController.CurrSceneLevelName);
        Assert.Equal(MapMode.Scene3D, vr.currMapMode);
        Assert.False(HomeMapViewer.Instance.innerPanel.activeSelf);
        Assert.Equal(mark.GetLabel(), Title);
        Assert.Equal(mark.GetSN(), VRController.AreaMapSN);
        Assert.Equal(mark.GetLabel(), VRController.AreaMapName);
        Assert.Equal("Station_A", VRController.AreaMapLevelName);
        Assert.False(vr.loading.gameObject.activeSelf);
    }

    [Fact]
    public void AnAreaNeedsASavedMapAndALevelName()
    {
        MapTests.Home();
        var mark = MapTests.DropMark(0);
        EngineLoop.Pointer(mark.gameObject, "click");
        // Clicking a mark of an unsaved map shows this warning instead of navigating; confirming
        // opens the name prompt.
        Assert.Equal("地图还没有保存，请先保存数据！", MapTests.Alert.txtConfirm.text);
        MapTests.Alert.DoOKConfirmAction();
        EngineLoop.Run(0.2f);
        Assert.Equal("取名", MapTests.Alert.txtTitle.text);
        MapTests.Name("先存图");
        Assert.True(Engine.RunUntil(() => !HomeMapViewer.MapDataChanged));
        // The blocked click added nothing to the history.
        Assert.Equal(0, NavHistoryHelper.HistoryCount);
        // An empty level name logs a message in the debug panel and keeps the home map open.
        mark.GetData().levelName = "";
        EngineLoop.Pointer(mark.gameObject, "click");
        Assert.True(Debugged("地图名不能为空"));
        Assert.Equal(0, NavHistoryHelper.HistoryCount);
        Assert.True(HomeMapViewer.Instance.innerPanel.activeSelf);
    }

    [Fact]
    public void TheAreaSceneFramesItselfAndTipsBuildingsWithDevices()
    {
        EnterArea();
        var vr = VRController.Instance;
        // A device with a cabinet in building bd1 of this area makes the building show its
        // has-device tip above topPos.
        var dev = new DevicesDataVo { areaMapSN = VRController.AreaMapSN, buildSN = "bd1" };
        dev.cabinets.Add(new AttachData());
        vr.listDevices_scenes.Add(dev);
        var bd = Building();
        // The run lets the area frame itself, so the camera moves off the origin.
        EngineLoop.Run(0.3f);
        Assert.Same(bd.transform.parent.GetComponent<Scene3DMap>(), DrawHelper.Instance.currSceneMap);
        Assert.NotNull(bd.topPos.transform.Find("bdHasDeviceTipPrefab(Clone)"));
        // The camera helper is expected to have moved away from the origin.
        Assert.NotEqual(Vector3.zero, vr.cameraHelper.transform.position);
    }

    [Fact]
    public void ClickingABuildingListsItsRoomsOrItsLinks()
    {
        var (list, bd) = RoomList();
        Assert.False(list.gameObject.activeSelf);
        EngineLoop.Pointer(bd.gameObject, "enter");
        Assert.Equal("通信楼", Toaster.Instance.tip.txt.text);
        // A left click hides the hover tip, lists the rooms in buildItems order and records the
        // building's SN and name.
        EngineLoop.Pointer(bd.gameObject, "click");
        Assert.True(list.gameObject.activeSelf);
        Assert.False(Toaster.Instance.tip.gameObject.activeSelf);
        Assert.Equal(new[] { "机械室", "电源室" }, list.GetComponentsInChildren<ItemRenderBase>().Select(i => i.title.text));
        Assert.Equal("bd1", VRController.BuildSN);
        Assert.Equal("通信楼", VRController.BuildName);
        // An external lan whose first end is in bd1 of this area gives the building a link.
        var lan = new LanData { c1Meta = new LanCornerMetaData { BuildSN = "bd1", AreaMapSN = VRController.AreaMapSN }, c2Meta = new LanCornerMetaData(), c1M_Meta = new LanMiddleCornerMetaData(), c2M_Meta = new LanMiddleCornerMetaData(), isExternalLan = true };
        VRController.Instance.listLanData.Add(lan);
        // A right click on a building with a link opens the links panel and selects that building.
        EngineLoop.Pointer(bd.gameObject, "click", -2);
        Assert.True(LinksPanel.Instance.innerPanel.activeSelf);
        Assert.Same(bd.gameObject, DrawHelper.Instance.CurrBuildComSelected);
    }

    [Fact]
    public void PickingARoomSavesAndOpensIt()
    {
        var (list, bd) = RoomList();
        EngineLoop.Pointer(bd.gameObject, "click");
        // Index 1 is "电源室", so its type RoofTop, level Room_2 and SN r2 become current.
        EngineLoop.Pointer(list.GetComponentsInChildren<ItemRenderBase>()[1].gameObject, "click");
        EngineLoop.Run(0.1f);
        var vr = VRController.Instance;
        Assert.False(list.gameObject.activeSelf);
        // The title ends with the building and room path.
        Assert.EndsWith("/通信楼/电源室", Title);
        Assert.Equal(BuildItemType.RoofTop, vr.CurrScene3DType);
        Assert.Equal("Room_2", VRController.CurrSceneLevelName);
        Assert.Equal("r2", VRController.RoomFirstSN);
        Assert.Equal("电源室", VRController.RoomFirstName);
        Assert.Equal(MapMode.Room, vr.currMapMode);
        Assert.True(Engine.Logged("信息保存成功！") || Engine.Logged("SendInfo"));
    }

    [Fact]
    public void ARoomObjectOpensItsChildRoomOnlyWithAnSN()
    {
        EnterArea();
        // r1 stands as the first-level room the door belongs to.
        VRController.RoomFirstSN = "r1";
        var door = Engine.New<UIRoomItem>("Door");
        door.currType = BuildItemType.CenterRoom;
        door.data = new RoomItem { title = "配线间", levelName = "Room_3", type = BuildItemType.CenterRoom, scene = MapScene.MainScene };
        EngineLoop.Frame();
        EngineLoop.Pointer(door.gameObject, "click");
        // A door without an SN only logs a message; the history keeps just the area entry.
        Assert.True(Engine.Logged("该房间没有SN,请初始化"));
        Assert.Equal(1, NavHistoryHelper.HistoryCount);
        // With an SN the door navigates, adding a second history entry.
        door.data.sn = "d1";
        EngineLoop.Pointer(door.gameObject, "click");
        Assert.Equal(2, NavHistoryHelper.HistoryCount);
        Assert.EndsWith("/配线间", Title);
        // The child room's SN is the MD5 of the parent SN followed by the door's SN, here "r1" +
        // "d1".
        Assert.Equal(CGTools.Str2Md5("r1d1"), VRController.RoomSecondSN);
        Assert.Equal("Room_3", VRController.RoomSecondLevelName);
        Assert.True(VRController.IsInRelativeChildRoom);
        // A right click on the door does not navigate.
        EngineLoop.Pointer(door.gameObject, "click", -2);
        Assert.Equal(2, NavHistoryHelper.HistoryCount);
    }

    [Fact]
    public void ARoomSceneSetsUpTheRoomAndCamera()
    {
        EnterArea();
        // With the child-room flag off, the room is a first-level room, so RoomFirstSN takes the
        // area's SN.
        VRController.IsInRelativeChildRoom = false;
        var vr = VRController.Instance;
        var person = new GameObject("personPositon");
        person.transform.position = new Vector3(3, 1.6f, -2);
        var room = new GameObject("Room_1");
        room.SetActive(false);
        var sr = room.AddComponent<SimpleRoom>();
        // Populate fills the room's points before leftPoint is moved and areaValid cleared.
        EngineLoop.Populate(room);
        sr.leftPoint.position = new Vector3(0, 0.5f, 0);
        // A null areaValid is reported in the debug panel.
        sr.areaValid = null;
        room.SetActive(true);
        EngineLoop.Run(0.3f);
        Assert.Same(sr, DrawHelper.Instance.CurrRoom);
        Assert.True(Debugged("areaValid 不能为空"));
        Assert.False(sr.leftPoint.gameObject.activeSelf);
        // The lan line top height follows leftPoint: its y of 0.5 gives 0.53 here, and leftPoint
        // itself is hidden.
        Assert.Equal(0.53f, DrawHelper.Instance.lanLineTopPointY, 3);
        Assert.Equal(MapMode.Room, vr.currMapMode);
        // RoomFirstSN is set to the area's SN.
        Assert.Equal(VRController.AreaMapSN, VRController.RoomFirstSN);
        // The first-person character is placed at the "personPositon" object.
        Assert.Equal(person.transform.position, vr.cameraHelper.GetComponent<CameraControll>().FPSCharactor.transform.position);
        Assert.False(VRController.IsLinkLimit);
    }

    [Fact]
    public void BackAndHomeWalkTheHistory()
    {
        var mark = EnterArea();
        var vr = VRController.Instance;
        // A title part is added before the room loads, so going back has to restore the area
        // title.
        UI.AddMapTitleSub("通信楼/机械室");
        vr.LoadLevelAddtive("Room_1");
        EngineLoop.Run(0.1f);
        Assert.Equal(MapMode.Room, vr.currMapMode);
        // ReturnBack steps one entry back: to the area level, title and Scene3D mode.
        vr.ReturnBack();
        EngineLoop.Run(0.1f);
        Assert.Equal(mark.GetLabel(), Title);
        Assert.Equal("Station_A", VRController.CurrSceneLevelName);
        Assert.Equal(MapMode.Scene3D, vr.currMapMode);
        // ReturnHome empties the history, returns to "Start" in Home mode, shows the home panel
        // and clears AreaMapSN.
        vr.ReturnHome();
        EngineLoop.Run(0.1f);
        Assert.Equal("", Title);
        Assert.Equal(0, NavHistoryHelper.HistoryCount);
        Assert.Equal("Start", VRController.CurrSceneLevelName);
        Assert.Equal(MapMode.Home, vr.currMapMode);
        Assert.True(HomeMapViewer.Instance.innerPanel.activeSelf);
        Assert.Equal("", VRController.AreaMapSN);
    }

    [Fact]
    public void GoingToVRWritesTheRoleOrSaysWhyNot()
    {
        var vr = Engine.StartScene();
        // AppCfg.db is read so it can be written back in the finally block when it existed.
        string cfg = Path.Combine(Engine.DataPath, "StreamingAssets", "AppCfg.db"), old = File.Exists(cfg) ? File.ReadAllText(cfg) : null;
        try
        {
            VRController.CurrSceneLevelName = "Start";
            // Without a configured VR path only a message is logged, but UserCfgVR.db is still
            // written with the current level name.
            vr.GotoVR();
            Assert.True(Engine.Logged("VR应用程序位置没有配置,找不到VR程序"));
            Assert.Contains("\"LevelName\":\"Start\"", File.ReadAllText(Path.Combine(Engine.DataPath, "StreamingAssets", "UserCfgVR.db")));
            // A config with a nonexistent executable path gives the other message after a restart
            // reads it.
            File.WriteAllText(cfg, "{\"Server\":\"http://127.0.0.1\",\"Port\":\"1\",\"VRExePath\":\"/nonexistent/vr.exe\",\"VRExeCfgPath\":\"/tmp/vr.cfg\",\"VRUserCfgPath\":\"/tmp/vru.cfg\"}");
            vr = Engine.StartScene();
            vr.GotoVR();
            Assert.True(Engine.Logged("VR应用程序位置处,找不到VR程序"));
        }
        finally { if (old != null) File.WriteAllText(cfg, old); }
    }

    [Fact]
    public void CopyIDsPutsMapSNAndLevelKeyOnTheClipboard()
    {
        var vr = Engine.StartScene();
        VRController.WorldMapSN = "wm1";
        vr.CopyIDs();
        // The clipboard holds the world map SN, "::" and the connection file key.
        Assert.Equal("wm1::" + vr.GetConnectionMd5_FileName(), GUIUtility.systemCopyBuffer);
        // Removing the five characters of "wm1::" leaves a 32-character key.
        Assert.Equal(32, GUIUtility.systemCopyBuffer.Length - 5);
    }

    [Fact]
    public void SceneMarkersSetTheSceneKind()
    {
        var vr = Engine.StartScene();
        // A MainScene marker replaces the scene kind with its own currMapScene on its first frame.
        vr.currMapScene = MapScene.outDoor;
        var main = Engine.New<MainScene>("Main");
        main.currMapScene = MapScene.BuildSceneRoom;
        EngineLoop.Frame();
        Assert.Equal(MapScene.BuildSceneRoom, vr.currMapScene);
        // A FallenStone marker sets the 3D type to IronTower.
        Engine.New<FallenStone>("Stones");
        EngineLoop.Frame();
        Assert.Equal(BuildItemType.IronTower, vr.CurrScene3DType);
        // A UIRoomItem sets the 3D type from its currType.
        Engine.New<UIRoomItem>("Door").currType = BuildItemType.CenterRoom;
        EngineLoop.Frame();
        Assert.Equal(BuildItemType.CenterRoom, vr.CurrScene3DType);
    }
}
