/*
 * Drives the home map editor end to end against the REST service: Home restarts the start scene,
 * loads the user's project and begins a fresh map. Helpers drop menu-bar items as marks, answer
 * the name prompt, save, and read the server's map list back. Tests cover adding marks, the save
 * and name checks, reload after login, backgrounds, dragging, new and delete, renaming and the
 * cable guard on marks, cable lines, tips, the order of the home menu upload requests, and two
 * click behaviours outside the editor. State passes through static singletons and flags such as
 * MapDataChanged and WorldMapSN, so each test starts a scene first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The home map editor, behind the licence check, loaded from the REST stand-in.
public class MapTests
{
    /// <summary>
    /// Both read the singleton on every access, so they follow whatever instance the latest scene
    /// start made.
    /// </summary>
    internal static HomeMapViewer Map { get { return HomeMapViewer.Instance; } }
    internal static AlertPanel Alert { get { return AlertPanel.Instance; } }

    // The start scene behind the check (the start scene gives the menu-bar item prefab and the area icons).
    internal static VRController Home()
    {
        Engine.Rest();
        var vr = Engine.StartScene();
        // These statics outlive a scene start; resetting them lets later waits on MapDataChanged
        // and checks on history counts start from a known state.
        HomeMapViewer.MapDataChanged = false;
        NavHistoryHelper.ClearHistory();
        // LoadLocalData is passed as the callback for after the project id arrives; the wait on
        // loadFinish fails with the joined log as its message.
        Map.GetCommonUserProjectId(vr.LoadLocalData);
        Assert.True(Engine.RunUntil(() => vr.loadFinish), string.Join(" / ", EngineLoop.Log));
        Map.NewMarks(); // earlier tests leave maps on the server: start a new one
        return vr;
    }

    internal static List<ItemRenderBase> MenuItems() { return Map.sceneMenus.menusContainer.GetComponentsInChildren<ItemRenderBase>().ToList(); }

    // a person drags a menu-bar item (index i) onto the map
    internal static UIAreaElement DropMark(int i = 0)
    {
        // The pointer enters the map first so the dragged item is dropped onto it; the new mark is
        // appended, so it is the last in listMarks.
        EngineLoop.Pointer(Map.gameObject, "enter");
        EngineLoop.Pointer(MenuItems()[i].gameObject, "drag");
        EngineLoop.Frame();
        return Map.listMarks.Last();
    }

    internal static void Name(string name)
    {
        // The same two steps answer both the new-map name prompt and the rename prompt.
        Alert.txtField.text = name;
        Alert.DoOKAction();
    }

    // a new named map with the given marks, saved to the server
    internal static int saves;

    /// <summary>
    /// Expects the name prompt after SaveMarks, so it is meant for an unnamed map; MapDataChanged
    /// returning to false marks the end of the server save.
    /// </summary>
    internal static void SavedMap(string name, params int[] items)
    {
        foreach (int i in items) DropMark(i);
        Map.SaveMarks();
        Name(name);
        Assert.True(Engine.RunUntil(() => !HomeMapViewer.MapDataChanged), string.Join(" / ", EngineLoop.Log));
    }

    static List<HRHomeMapData> ServerMaps()
    {
        // The request runs as a coroutine on the map; maps stays null until the callback, and
        // because the wait's result is not checked, a timeout returns null.
        List<HRHomeMapData> maps = null;
        var vr = VRController.Instance;
        Map.StartCoroutine(HttpHelper.Instance.GetHomeMapList(vr.currUser.UserId, Map.ProjectId, r => maps = r.Data));
        Engine.RunUntil(() => maps != null);
        return maps;
    }

    [Fact]
    public void DraggingAnAreaTypeFromTheMenuBarAddsAMark()
    {
        Home();
        // The menu bar lists the four area types from the start scene's config, in this order.
        Assert.Equal(new[] { "车站A", "车站B", "区间基站", "牵引变电所" }, MenuItems().Select(m => m.title.text));
        // A dropped mark's label is its type's title plus a suffix, so it differs from the plain
        // title and from the next drop of the same type.
        var mark = DropMark(2);
        Assert.StartsWith("区间基站", mark.GetLabel());
        Assert.NotEqual("区间基站", mark.GetLabel());
        // Each mark gets a 36-character SN, and a second drop of the same type gets a different
        // one.
        Assert.Equal(36, mark.GetSN().Length);
        Assert.Equal(AreaIconType.Square, mark.GetData().iconType);
        Assert.Equal("iconsSquare2", mark.GetComponent<Image>().sprite.name);
        Assert.True(HomeMapViewer.MapDataChanged);
        Assert.Single(Map.markParent.GetComponentsInChildren<UIAreaElement>());
        var again = DropMark(2);
        Assert.NotEqual(mark.GetSN(), again.GetSN());
        Assert.NotEqual(mark.GetLabel(), again.GetLabel());
    }

    [Fact]
    public void SavingANewMapAsksForANameOnceThenUpdatesTheSameServerMap()
    {
        var vr = Home();
        DropMark();
        Map.SaveMarks();
        // The first save of an unnamed map opens the prompt titled "取名" with a default name that
        // starts with "地图".
        Assert.Equal("取名", Alert.txtTitle.text);
        Assert.StartsWith("地图", Alert.txtField.text);
        Name("线路图");
        Assert.True(Engine.RunUntil(() => Engine.Logged("综合地图保存成功!")));
        Assert.False(Alert.innerPanel_ChangeName.activeSelf);
        // A successful first save sets WorldMapSN; the map count taken next is the baseline for
        // the update below.
        Assert.NotEqual("", VRController.WorldMapSN);
        // The second save goes through without a prompt and must update the same map, so the count
        // stays the same while its marks grow to two.
        int count = ServerMaps().Count;
        DropMark(1);
        Map.SaveMarks();
        Assert.False(Alert.innerPanel_ChangeName.activeSelf);
        Assert.True(Engine.RunUntil(() => !HomeMapViewer.MapDataChanged));
        var maps = ServerMaps();
        Assert.Equal(count, maps.Count);
        // The map with the highest MapId is taken as the one just saved; its MetaData holds the
        // WorldMapData as JSON.
        var saved = JsonUtility.FromJson<WorldMapData>(maps.OrderBy(m => m.MapId).Last().MetaData);
        Assert.Equal("线路图", saved.title);
        Assert.Equal(2, saved.marks.Count);
        Assert.Equal(VRController.WorldMapSN, saved.sn);
    }

    [Fact]
    public void SavingChecksChangesMarksAndTheName()
    {
        Home();
        // Without the change flag, SaveMarks does nothing, and the alert stays hidden.
        Map.SaveMarks();
        Assert.False(Alert.background.activeSelf);
        // With the flag set but no marks, it logs "没有地图内容" instead of opening the prompt.
        HomeMapViewer.MapDataChanged = true;
        Map.SaveMarks();
        Assert.True(Engine.Logged("没有地图内容"));
        Assert.False(Alert.background.activeSelf);
        // The dropdown is seeded with an existing name so the duplicate check has something to
        // match.
        Map.ddlMarksData.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("旧图") };
        DropMark();
        Map.SaveMarks();
        // A name of blanks counts as empty and is rejected.
        Name("  ");
        Assert.True(Engine.Logged("不能为空！"));
        // A duplicate keeps the prompt open and the change flag set, so nothing was saved.
        Name("旧图");
        Assert.True(Engine.Logged("该名字已存在！"));
        Assert.True(Alert.innerPanel_ChangeName.activeSelf);
        Assert.True(HomeMapViewer.MapDataChanged);
        // Cancelling closes the prompt and leaves the map without a name.
        Alert.DoCancelAction();
        Assert.False(Alert.innerPanel_ChangeName.activeSelf);
        Assert.False(Map.HasMapName());
    }

    [Fact]
    public void TheNewestSavedMapIsShownAfterLoginWithItsBackground()
    {
        Home();
        // Adding a second background makes index 1 valid for LoadHomeMapAt; the start scene alone
        // has only "map0.png".
        MenusConfigOf().homeMenusCfg.maps.Add("Maps/map0.png");
        var mark = DropMark(3);
        // The position is set before saving so the reload below can compare it with 120, -40.
        mark.transform.localPosition = new Vector3(120, -40, 0);
        Map.LoadHomeMapAt(1);
        SavedMap("变电图");
        string sn = VRController.WorldMapSN, title = mark.GetLabel();

        // A second scene start acts as a new login; the background is added again so the saved
        // mapIndex of 1 still points at an entry.
        Engine.StartScene();
        MenusConfigOf().homeMenusCfg.maps.Add("Maps/map0.png");
        var vr = VRController.Instance;
        Map.GetCommonUserProjectId(vr.LoadLocalData);
        Assert.True(Engine.RunUntil(() => vr.loadFinish), string.Join(" / ", EngineLoop.Log));
        // The short run gives the shown map's background image time to load.
        EngineLoop.Run(0.2f);
        var shown = Assert.Single(Map.listMarks);
        Assert.Equal(title, shown.GetLabel());
        Assert.Equal(new Vector3(120, -40, 0), shown.transform.localPosition);
        Assert.Equal("变电图", Map.ddlMarksData.options.Single().text);
        Assert.Equal(sn, VRController.WorldMapSN);
        Assert.Equal("变电图", VRController.WorldMapName);
        // The saved background index comes back with the map.
        Assert.Equal(1, Map.GetMarksData().mapIndex);
        Assert.NotNull(Map.imgMap.texture);
        // Picking the only dropdown entry reloads the same map and its single mark.
        Map.OnMarksSelected(0);
        Assert.Equal(title, Assert.Single(Map.listMarks).GetLabel());
        Map.LoadHomeMapAt(0); // the next logins have one background
        // The flag is forced so the save happens and stores background index 0.
        HomeMapViewer.MapDataChanged = true;
        Map.SaveMarks();
        Assert.True(Engine.RunUntil(() => !HomeMapViewer.MapDataChanged));
    }

    static MenusConfig MenusConfigOf() { return GameObject.Find("Controllers/MenusConfig").GetComponent<MenusConfig>(); }

    [Fact]
    public void PickingABackgroundLoadsThatImage()
    {
        Home();
        Assert.Equal("map0.png", Map.transform.Find("ddMapBackground").GetComponent<Dropdown>().options.Single().text);
        // The texture is cleared first, so a texture after the run proves LoadHomeMapAt loaded it.
        Map.imgMap.texture = null;
        Map.LoadHomeMapAt(0);
        EngineLoop.Run(0.2f);
        Assert.NotNull(Map.imgMap.texture);
        Assert.Equal(0, Map.GetMarksData().mapIndex);
    }

    [Fact]
    public void DraggingAMarkMovesItAndSavesTheMap()
    {
        Home();
        SavedMap("拖动图", 0);
        var mark = Map.listMarks[0];
        // The mouse position gives the drag a known target; the mark's new local position must
        // then reach the server.
        Input.mousePosition = new Vector3(300, 200, 0);
        EngineLoop.Pointer(Map.gameObject, "enter");
        // Dropping the moved mark sets the change flag, and a named map saves on its own without
        // opening the prompt.
        EngineLoop.Pointer(mark.gameObject, "drag");
        Assert.True(HomeMapViewer.MapDataChanged);
        Assert.True(Engine.RunUntil(() => !HomeMapViewer.MapDataChanged));
        Assert.False(Alert.background.activeSelf);
        // The first mark's stored pos on the newest server map equals its local position after the
        // drag.
        Assert.Equal(mark.transform.localPosition, JsonUtility.FromJson<WorldMapData>(ServerMaps().OrderBy(m => m.MapId).Last().MetaData).marks[0].pos);
    }

    [Fact]
    public void NewMapSavesTheOldOneThenStartsEmptyAndUnnamed()
    {
        Home();
        SavedMap("旧地图", 0);
        DropMark(1);
        // NewMarks saves the changed old map, then clears the marks and resets the data to mapId
        // -1.
        Map.NewMarks();
        Assert.Empty(Map.listMarks);
        // The new map either has no name or an empty title, so the next save must ask for one.
        Assert.False(Map.HasMapName() && Map.GetMarksData().title != "");
        Assert.Equal(-1, Map.GetMarksData().mapId);
        Assert.True(Engine.RunUntil(() => !HomeMapViewer.MapDataChanged));
        DropMark(2);
        Map.SaveMarks();
        Assert.True(Alert.innerPanel_ChangeName.activeSelf);
    }

    [Fact]
    public void DeletingTheShownMapDeletesOnlyItAndItsData()
    {
        var vr = Home();
        // An empty dropdown means there is nothing to delete, which only logs a message.
        Map.ddlMarksData.options = new List<Dropdown.OptionData>(); // as after a login with no saved map
        Map.DelMarks();
        Assert.True(Engine.Logged("没有地图数据可供删除！"));
        // Two maps are saved and the restart shows "删掉", so the delete below targets it.
        SavedMap("留下", 0);
        Map.NewMarks();
        SavedMap("删掉", 1);
        int before = ServerMaps().Count;
        Engine.StartScene();
        vr = VRController.Instance;
        Map.GetCommonUserProjectId(vr.LoadLocalData);
        Assert.True(Engine.RunUntil(() => vr.loadFinish));
        string sn = VRController.WorldMapSN;
        // One lan and one device belong to the shown map and one of each to "other"; only the
        // first pair may go.
        LanData keep = J.Lan("keep"), gone = J.Lan("gone");
        keep.c1Meta.WorldMapSN = "other"; gone.c1Meta.WorldMapSN = sn;
        vr.listLanData.AddRange(new[] { keep, gone });
        // Posts a scene device to the server and returns the id it assigns, so deletion can be
        // checked on the server list.
        System.Func<string, int> device = data => JsonUtility.FromJson<HttpResult>(J.Rest("SceneDevice/AddOrUpdateSceneDevices", vr.currUser.UserId, data)).Data;
        vr.listDevices_scenes = new List<DevicesDataVo> { new DevicesDataVo { worldMapSN = "other", devicesId = device("{\"levelName\":\"KEEP36\",\"worldMapSN\":\"other\"}") }, new DevicesDataVo { worldMapSN = sn, devicesId = device("{\"levelName\":\"GONE36\"}") } };
        Map.DelMarks();
        // The confirm text names the shown map.
        Assert.Equal("确定删除 删掉 的数据？！", Alert.txtConfirm.text);
        Alert.DoOKConfirmAction();
        Assert.True(Engine.RunUntil(() => Engine.Logged("删除成功")));
        Assert.Empty(Map.listMarks);
        Assert.Contains(keep, vr.listLanData);
        Assert.DoesNotContain(vr.listLanData, l => l.c1Meta.WorldMapSN == sn);
        Assert.Equal("other", Assert.Single(vr.listDevices_scenes).worldMapSN);
        // The device removal is checked by waiting until the server list no longer holds GONE36,
        // while KEEP36 stays.
        Assert.True(Engine.RunUntil(() => !J.Rest("SceneDevice/GetSceneDeviceList", vr.currUser.UserId).Contains("GONE36")));
        Assert.Contains("KEEP36", J.Rest("SceneDevice/GetSceneDeviceList", vr.currUser.UserId));
        var left = ServerMaps();
        // Exactly one map is gone from the server, and it is the one named "删掉".
        Assert.Equal(before - 1, left.Count);
        Assert.DoesNotContain(left, m => m.MetaData.Contains("删掉"));
    }

    // two saved marks joined by a lan (as the room editor leaves it), the home lines drawn
    internal static (UIAreaElement, UIAreaElement, LanData) LinkedMarks(VRController vr)
    {
        // The counter keeps each map's name unique, because a duplicate name would be rejected.
        SavedMap("连线图" + (++saves), 0, 1);
        var a = Map.listMarks[0]; var b = Map.listMarks[1];
        // All four corner metadata objects are created before drawing.
        var lan = new LanData { c1Meta = new LanCornerMetaData(), c2Meta = new LanCornerMetaData(), c1M_Meta = new LanMiddleCornerMetaData(), c2M_Meta = new LanMiddleCornerMetaData() };
        lan.c1Meta.WorldMapSN = lan.c2Meta.WorldMapSN = VRController.WorldMapSN;
        lan.c1Meta.AreaMapSN = a.GetSN(); lan.c2Meta.AreaMapSN = b.GetSN();
        lan.c1Meta.AreaMapName = a.GetLabel(); lan.c2Meta.AreaMapName = b.GetLabel();
        // The far end is marked external with its scene set to "other".
        lan.c2Meta.sceneId = "other"; lan.isExternalLan = true;
        vr.listLanData.Add(lan);
        // GenerateLansView draws the home cable lines from listLanData; the frame lets the views
        // appear.
        DrawHelper.Instance.GenerateLansView();
        EngineLoop.Frame();
        return (a, b, lan);
    }

    [Fact]
    public void RenamingAMarkRetitlesItAndItsCableEnds()
    {
        var vr = Home();
        var (a, b, lan) = LinkedMarks(vr);
        // Pointer id -2 is the right mouse button, which opens a mark's controls; opening b's
        // controls closes a's.
        EngineLoop.Pointer(a.gameObject, "click", -2);
        Assert.True(a.controls.activeSelf);
        EngineLoop.Pointer(b.gameObject, "click", -2);
        Assert.False(a.controls.activeSelf);
        // The rename prompt opens with b's current label.
        b.DoChangeName();
        Assert.Equal("更改名字：", Alert.txtTitle.text);
        Assert.Equal(b.GetLabel(), Alert.txtField.text);
        Name(a.GetLabel());
        Assert.True(Engine.Logged("该名字已存在！"));
        // The flag is cleared first, so the assertion below shows the rename set it.
        VRController.ConnectionsChanged = false;
        Name("枢纽站");
        Assert.Equal("枢纽站", b.GetLabel());
        Assert.Equal("枢纽站", lan.c2Meta.AreaMapName);
        Assert.True(VRController.ConnectionsChanged);
        Assert.False(b.controls.activeSelf);
    }

    [Fact]
    public void AMarkWithACableCannotBeDeletedOneWithoutIs()
    {
        var vr = Home();
        var (a, b, lan) = LinkedMarks(vr);
        var c = DropMark(2);
        // A mark that is an end of a lan cannot be deleted; confirming the message leaves it in
        // the list.
        a.DoDel();
        Assert.Equal("该区域有连接存在，不能删除！请先删除连接。", Alert.txtConfirm.text);
        Alert.DoOKConfirmAction();
        Assert.Contains(a, Map.listMarks);
        // A mark without a cable is deleted after confirmation, along with each scene device whose
        // areaMapSN is its SN; device 7 is logged as removed.
        vr.listDevices_scenes.Add(new DevicesDataVo { areaMapSN = c.GetSN(), devicesId = 7 });
        c.DoDel();
        Assert.Equal("确定删除？", Alert.txtConfirm.text);
        Alert.DoOKConfirmAction();
        EngineLoop.Frame();
        Assert.DoesNotContain(c, Map.listMarks);
        // The mark's object is destroyed after the frame, so it compares as false.
        Assert.False(c);
        Assert.Empty(vr.listDevices_scenes);
        Assert.True(Engine.Logged("删除设备：7 --False"));
    }

    [Fact]
    public void ClickingAHomeCableLineListsItsLinks()
    {
        var vr = Home();
        var (a, b, lan) = LinkedMarks(vr);
        // The drawn line joins a and b.
        var line = Assert.Single(Map.listLan2DViews);
        Assert.True(line.Contains(a, b));
        // Clicking the line outlines it and opens the links panel, which lists the lan.
        EngineLoop.Pointer(line.gameObject, "click");
        Assert.True(line.GetComponent<Outline>().enabled);
        Assert.True(LinksPanel.Instance.innerPanel.activeSelf);
        Assert.Contains(lan, LinksPanel.Instance.result);
    }

    [Fact]
    public void HoveringAMarkShowsItsTitleWhenTipsAreOn()
    {
        Home();
        var mark = DropMark();
        var tip = Toaster.Instance.tip;
        EngineLoop.Pointer(mark.gameObject, "enter");
        Assert.False(tip.gameObject.activeSelf);
        // The tip appears only once enableTip is on, shows the label, and hides again on exit.
        mark.enableTip = true;
        EngineLoop.Pointer(mark.gameObject, "enter");
        Assert.True(tip.gameObject.activeSelf);
        Assert.Equal(mark.GetLabel(), tip.txt.text);
        EngineLoop.Pointer(mark.gameObject, "exit");
        Assert.False(tip.gameObject.activeSelf);
    }

    [Fact]
    public void MenuListToggleAndClosingMarkMenus()
    {
        Home();
        var mark = DropMark();
        // Opening the menu list disables the title bar and closing it enables the bar again.
        Map.ToggleMenuList(true);
        Assert.True(Map.menuList.activeSelf);
        Assert.False(Map.titleBar.enabled);
        Map.ToggleMenuList(false);
        Assert.False(Map.menuList.activeSelf);
        Assert.True(Map.titleBar.enabled);
        // A right click opens the mark's controls, which ClearMarksOptionMenu closes.
        EngineLoop.Pointer(mark.gameObject, "click", -2);
        Map.ClearMarksOptionMenu();
        Assert.False(mark.controls.activeSelf);
    }

    [Fact]
    public void UploadingTheHomeMenuConfig()
    {
        Home();
        // Uploading the home menu config logs success.
        MenusConfigOf().SaveHomeMenu();
        Assert.True(Engine.RunUntil(() => Engine.Logged("HomeMenu 保存成功！")));
    }

    [Fact]
    public void TheHomeMenuIsAddedOnlyAfterTheServerHasClearedTheOldOne()
    {
        Engine.StartScene();
        // A local HttpListener on a free port receives the requests, and Init points HttpHelper at
        // it.
        int port = Engine.FreePort();
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        try
        {
            HttpHelper.Instance.Init(new AppCfg { Server = "http://127.0.0.1", Port = port.ToString() });
            MenusConfigOf().SaveHomeMenu();
            // The first request must be the clear request.
            var first = server.GetContextAsync();
            Assert.True(first.Wait(5000));
            var next = server.GetContextAsync();
            // The one-second wait is meant to run out: while the clear is unanswered, no add
            // request may arrive.
            Engine.RunUntil(() => next.IsCompleted, 1f);
            Assert.EndsWith("ClearHomeMenus.action", first.Result.Request.Url.AbsolutePath);
            Assert.False(next.IsCompleted);
            foreach (var c in new[] { first, next })
            {
                Assert.True(Engine.RunUntil(() => c.IsCompleted));
                // Each request gets a Code 100 reply; answering the clear lets the add request be
                // sent.
                c.Result.Response.Close(System.Text.Encoding.UTF8.GetBytes("{\"Code\":100}"), false);
            }
            // The second request is the add, and success is logged only after it is answered.
            Assert.EndsWith("AddOrUpdateHomeMenu.action", next.Result.Request.Url.AbsolutePath);
            Assert.True(Engine.RunUntil(() => Engine.Logged("HomeMenu 保存成功！")));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void MainMenuMapClickFiresOnlyWithoutPointerMove()
    {
        Engine.StartScene();
        var map = Engine.New<HomeMap>("HomeMap");
        int clicks = 0;
        map.mapClick.AddListener(() => clicks++);
        // A plain click fires mapClick once.
        EngineLoop.Pointer(map.gameObject, "click");
        Assert.Equal(1, clicks);
        // A press and release 20 pixels apart count as a drag, so the count stays at 1.
        map.OnPointerDown(new PointerEventData(EventSystem.current) { position = Vector2.zero });
        map.OnPointerUp(new PointerEventData(EventSystem.current) { position = new Vector2(20, 0) });
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void SceneItemClickPutsItsPrefabUnderTheMapHolder()
    {
        Engine.StartScene();
        var ui = UIController.Instance;
        var old = new GameObject("old");
        // A child already under mapHolder must be destroyed when a scene item is clicked.
        old.transform.SetParent(ui.mapHolder);
        var prefab = EngineLoop.Prefab("Scene", typeof(BoxCollider));
        // The prefab is copied under mapHolder at local position zero; NotSame shows a copy, not
        // the prefab itself.
        ui.OnSceneItemClick(new DeviceItemData { prefab = prefab });
        EngineLoop.Frame();
        Assert.False(old);
        var shown = Assert.Single(ui.mapHolder.GetComponentsInChildren<BoxCollider>());
        Assert.Equal(Vector3.zero, shown.transform.localPosition);
        Assert.NotSame(prefab, shown.gameObject);
    }
}
