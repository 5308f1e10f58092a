/*
 * Drives scene scripts through simulated frames, elapsed time and pointer events, and checks their
 * visible effects. These cover text readouts, a looping car and a shuttling train, player-only
 * doors and click-toggled train doors, timed rail, rock and flame effects, the H-key interface
 * toggle, movie and flip-book playback, hover-driven menus and icons, button descriptions with a
 * lock toggle, and toasts with a mouse-following tip. Each test starts with Engine.StartScene, and
 * many timings are checked by running to just before and just after the expected moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scenery, animation and small UI helpers as the scenes hold them.
public class SceneryTests
{
    /// <summary>
    /// Clock text is expected as unpadded hour:minute:second (for example 9:5:7), temperature as an
    /// integer from 20 to 34 with a ℃ suffix, and a slider at 0.5 as "0.5".
    /// </summary>
    [Fact]
    public void ClockTemperatureAndSliderTextShowTheirValues()
    {
        Engine.StartScene();
        var clock = Engine.New<Text>("Clock");
        clock.gameObject.AddComponent<TimeCal>();
        var temp = Engine.New<Text>("Temp");
        temp.gameObject.AddComponent<Tempature>();
        var bind = Engine.New<TextBindToSlider>("SliderText");
        bind.slider.value = 0.5f;
        EngineLoop.Frame();
        DateTime now = DateTime.Now;
        Assert.Equal(now.Hour + ":" + now.Minute + ":" + now.Second, clock.text);
        int t = int.Parse(temp.text.TrimEnd('℃'));
        Assert.InRange(t, 20, 34);
        Assert.Equal("0.5", bind.text.text);
    }

    [Fact]
    public void CarLoopsItsPathAndTrainShuttlesBetweenItsPoints()
    {
        Engine.StartScene();
        var car = Engine.New<CarMove>("Car");
        // Starting from waypoint 0, the car should be below y -330 and more than 10 units from
        // that waypoint at 40 s, then back within 5 units at 80.1 s, which is one loop of its
        // path.
        car.target.position = car.waypoints[0];
        EngineLoop.Run(40f);
        Vector3 mid = car.target.position;
        Assert.True(mid.y < -330f && Vector3.Distance(mid, car.waypoints[0]) > 10f);
        EngineLoop.Run(40.1f);
        Assert.True(Vector3.Distance(car.target.position, car.waypoints[0]) < 5f);
        // The train runs between a start at the origin and an end at x 10: it should be mid-range
        // at 5 s, near the start at 10.1 s, and mid-range again at 20.1 s.
        var train = Engine.New<TrainDoMoveState>("Train");
        train.startPoint = new GameObject("Start").transform;
        train.endPoint = new GameObject("End").transform;
        train.endPoint.position = new Vector3(10, 0, 0);
        EngineLoop.Run(5f);
        Assert.InRange(train.transform.position.x, 1f, 9.8f);
        EngineLoop.Run(5.1f);
        Assert.True(train.transform.position.x < 2f);
        EngineLoop.Run(10f);
        Assert.InRange(train.transform.position.x, 1f, 9.8f);
    }

    [Fact]
    public void DoorsOpenForThePlayerAndTrainDoorTogglesOnClick()
    {
        Engine.StartScene();
        var door = Engine.New<Door>("Door");
        var stranger = new GameObject("Box").AddComponent<BoxCollider>();
        var player = new GameObject("Me").AddComponent<BoxCollider>();
        player.tag = "Player";
        // Only a collider tagged Player opens the door; it must set IsOpen on both animators, and
        // the player's exit closes them again.
        door.OnTriggerEnter(stranger);
        Assert.False(door.obj.GetComponent<Animator>().GetBool("IsOpen"));
        door.OnTriggerEnter(player);
        Assert.True(door.obj.GetComponent<Animator>().GetBool("IsOpen") && door.obj1.GetComponent<Animator>().GetBool("IsOpen"));
        door.OnTriggerExit(player);
        Assert.False(door.obj.GetComponent<Animator>().GetBool("IsOpen"));
        // The TrainDoor handle sits three levels below the carriage Animator, and the assertions
        // read that animator's Open and Close bools.
        var car = new GameObject("Carriage").AddComponent<Animator>();
        var handle = new GameObject("Handle");
        handle.transform.SetParent(new GameObject("b").transform);
        handle.transform.parent.SetParent(new GameObject("a").transform);
        handle.transform.parent.parent.SetParent(car.transform);
        var td = handle.AddComponent<TrainDoor>();
        EngineLoop.Frame();
        // A press and release are simulated. OnMouseOver in the frame of the release does not open
        // the door yet; only after one more frame does it set Open and clear Close.
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        td.OnMouseOver();
        Assert.False(car.GetBool("Open"));
        EngineLoop.Frame();
        td.OnMouseOver();
        Assert.True(car.GetBool("Open") && !car.GetBool("Close"));
        // OpenOrCloseDoor then flips the state to Close with Open cleared.
        td.OpenOrCloseDoor();
        Assert.True(car.GetBool("Close") && !car.GetBool("Open"));
    }

    [Fact]
    public void RailKinksRocksFallAndFlamesGrowOnTheirTimers()
    {
        Engine.StartScene();
        var rail = Engine.New<RailThrone>("Rail");
        var stone = Engine.New<FallenStone>("Stones");
        stone.origionPos = new Vector3(1, 2, 3);
        var fire = new GameObject("Fire");
        fire.AddComponent<EllipsoidParticleEmitter>().maxSize = 1f;
        fire.AddComponent<FireOn>();
        // Timeline: at 10.2 s the rail is kinked to about 19° yaw. At 12.2 s the rocks have fallen
        // and the small stone sits at origionPos + (-5,0,5) = (-4,2,8) in an IronTower scene. At
        // 15.4 s the rail is back at 0°. At 19.4 s the rocks are reset and hidden, and the flame's
        // maxSize has grown from 1 to about 3.5.
        EngineLoop.Run(10.2f);
        Assert.Equal(19f, rail.rail.eulerAngles.y, 1);
        Assert.False(rail.isnormal);
        EngineLoop.Run(2f);
        Assert.True(stone.isFallen && stone.stoneParent.gameObject.activeSelf);
        Assert.Equal(new Vector3(-4, 2, 8), stone.smallStone.position);
        Assert.Equal(BuildItemType.IronTower, SingletonMonoBehaviour<VRController>.Instance.CurrScene3DType);
        EngineLoop.Run(3.2f);
        Assert.True(rail.isnormal);
        Assert.Equal(0f, rail.rail.eulerAngles.y, 1);
        EngineLoop.Run(4f);
        Assert.False(stone.isFallen || stone.stoneParent.gameObject.activeSelf);
        Assert.Equal(3.5f, fire.GetComponent<EllipsoidParticleEmitter>().maxSize, 1);
    }

    [Fact]
    public void HKeyHidesTheEditorChromeOnlyWhileOffTheCanvas()
    {
        Engine.StartScene();
        var ui = Engine.New<OpenOrCloseUI>("Hud");
        // The first child of appear starts hidden so the H toggle can be seen to show it.
        ui.appear.GetChild(0).gameObject.SetActive(false);
        var canvas = Engine.New<IsOnUI>("Canvas");
        // While the pointer is over the canvas, H is ignored and the header stays visible.
        EngineLoop.Pointer(canvas.gameObject, "enter");
        Input.PressKey(KeyCode.H);
        EngineLoop.Frame();
        Assert.True(ui.header.gameObject.activeSelf);
        EngineLoop.Pointer(canvas.gameObject, "exit");
        // After the pointer leaves, isOnUI is expected to be true. H then hides the header,
        // footer, map title and return page, shows appear's first child and logs a message.
        Assert.True(SingletonMonoBehaviour<DrawHelper>.Instance.isOnUI);
        Input.PressKey(KeyCode.H);
        EngineLoop.Frame();
        Assert.False(ui.header.gameObject.activeSelf || ui.footer.gameObject.activeSelf || ui.mapTitle.gameObject.activeSelf || ui.returnPage.gameObject.activeSelf);
        Assert.True(ui.appear.GetChild(0).gameObject.activeSelf);
        Assert.True(Engine.Logged("H键显示界面"));
        // OpenOrCloseHeader reverses this: the header comes back and appear's child is hidden
        // again.
        ui.OpenOrCloseHeader();
        Assert.True(ui.header.gameObject.activeSelf && !ui.appear.GetChild(0).gameObject.activeSelf);
    }

    /// <summary>
    /// Builds a GameObject with the given components through PowerTests.Obj, passing null as its
    /// second argument.
    /// </summary>
    static GameObject Obj(string name, params Type[] comps) { return PowerTests.Obj(name, null, comps); }

    [Fact]
    public void VideoScreenLoopsItsMovieAndFlipBooksStepBackOrForwardThroughTheirFrames()
    {
        Engine.StartScene();
        var screen = Engine.New<ScreenNew>("Screen");
        var raw = screen.mv.gameObject.AddComponent<RawImage>();
        screen.movie = new MovieTexture();
        var flip = Obj("Flip", typeof(Image), typeof(SpriteChange)).GetComponent<SpriteChange>();
        var frames = new List<Sprite> { new Sprite(), new Sprite(), new Sprite() };
        flip.m_clips = frames;
        // flip loops and autoplays without forward set, so it steps backward through three frames:
        // frames[2] at 0.55 s, then frames[1] at 1.1 s.
        flip.loop = flip.autoPlay = true;
        // once plays forward without looping; by 2.2 s it has stopped with mCurrFrame at 3, one
        // past the last index, while still showing frames[2].
        var once = Obj("Once", typeof(Image), typeof(SpriteChange)).GetComponent<SpriteChange>();
        once.m_clips = new List<Sprite>(frames);
        once.forward = true;
        // none has no Image and no clips, yet it is expected to report playing at frame 0.
        var none = Obj("None", typeof(SpriteChange)).GetComponent<SpriteChange>();
        none.autoPlay = true;
        EngineLoop.Run(0.55f);
        Assert.True(raw.texture == screen.movie && screen.movie.isPlaying && screen.movie.loop);
        Assert.Same(frames[2], flip.GetComponent<Image>().sprite);
        EngineLoop.Run(0.55f);
        Assert.Same(frames[1], flip.GetComponent<Image>().sprite);
        // Pause must hold mCurrFrame at 1 through another 1.1 s.
        flip.Pause();
        EngineLoop.Run(1.1f);
        Assert.Equal(1, flip.mCurrFrame);
        Assert.True(!once.isPlaying && once.mCurrFrame == 3);
        Assert.Same(frames[2], once.GetComponent<Image>().sprite);
        Assert.True(none.isPlaying && none.mCurrFrame == 0);
    }

    [Fact]
    public void HoverOpensMenusSwapsIconsAndShowsTheSceneNameSpinAndNavPlaneHide()
    {
        Engine.StartScene();
        var fan = Engine.New<AutoYaw>("Fan");
        // Two frames are expected to give 4° of yaw, which is 2° a frame at speed 2.
        fan.speed = 2;
        // navMesh_plane is expected to disable its renderer and move the plane to y -0.15.
        var nav = Obj("Nav", typeof(MeshRenderer), typeof(navMesh_plane));
        var menus = Engine.New<Animator>("Menus");
        // Item sits under the Menus Animator: entering sets open and clears close, and leaving
        // does the reverse.
        var item = Engine.New<MenusEnter>("Item", menus.transform);
        // PointerExit swaps the Image sprite to IconOn on enter and to IconOff on exit.
        var icon = Obj("Icon", typeof(Image), typeof(PointerExit)).GetComponent<PointerExit>();
        icon.IconOn = new Sprite();
        icon.IconOff = new Sprite();
        var bar = Engine.New<SceneNamePointer>("Bar");
        var title = bar.sceneTitle.gameObject.AddComponent<Text>();
        var bg = new GameObject("Bg").transform;
        bg.SetParent(bar.allSceneName);
        var label = Engine.New<Text>("Label", bg);
        // The name list opens only when the title has text. An enter with an empty title leaves it
        // hidden; once the title is set, enter shows it and copies the title into the label under
        // Bg, and exit hides it.
        bar.allSceneName.gameObject.SetActive(false);
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Equal(4f, fan.transform.eulerAngles.y, 1);
        Assert.False(nav.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(new Vector3(0, -0.15f, 0), nav.transform.position);
        EngineLoop.Pointer(item.gameObject, "enter");
        Assert.True(menus.GetBool("open") && !menus.GetBool("close"));
        EngineLoop.Pointer(item.gameObject, "exit");
        Assert.True(!menus.GetBool("open") && menus.GetBool("close"));
        EngineLoop.Pointer(icon.gameObject, "enter");
        Assert.Same(icon.IconOn, icon.GetComponent<Image>().sprite);
        EngineLoop.Pointer(icon.gameObject, "exit");
        Assert.Same(icon.IconOff, icon.GetComponent<Image>().sprite);
        EngineLoop.Pointer(bar.gameObject, "enter");
        Assert.False(bar.allSceneName.gameObject.activeSelf);
        title.text = "Station-1/Room-2";
        EngineLoop.Pointer(bar.gameObject, "enter");
        Assert.True(bar.allSceneName.gameObject.activeSelf);
        Assert.Equal("Station-1/Room-2", label.text);
        EngineLoop.Pointer(bar.gameObject, "exit");
        Assert.False(bar.allSceneName.gameObject.activeSelf);
    }

    [Fact]
    public void ButtonHoverShowsItsDescriptionAndLockToggleSwapsImagesAndText()
    {
        Engine.StartScene();
        var go = Obj("Lock", typeof(ShowBtnDecs), typeof(ButtonDecs), typeof(TgViewHelper));
        var show = go.GetComponent<ShowBtnDecs>();
        var decs = go.GetComponent<ButtonDecs>();
        var tg = go.GetComponent<TgViewHelper>();
        var text = Engine.New<Text>("Text", show.btnDecs);
        decs.buttonDecs = "非锁定";
        decs.pos.position = new Vector3(50, 60, 0);
        var plain = Engine.New<ShowBtnDecs>("Plain");
        plain.btnDecs = show.btnDecs;
        EngineLoop.Frame();
        // ShowBtnDecs hides the description panel on its first frame.
        Assert.False(show.btnDecs.gameObject.activeSelf);
        // Entering moves the panel to ButtonDecs.pos and puts buttonDecs into the child Text.
        EngineLoop.Pointer(go, "enter");
        Assert.True(show.btnDecs.gameObject.activeSelf);
        Assert.Equal(new Vector3(50, 60, 0), show.btnDecs.position);
        Assert.Equal("非锁定", text.text);
        // Toggling on enables check, disables background and changes the text; toggling off
        // restores the images, buttonDecs and the text.
        tg.OnValueChanged(true);
        Assert.True(tg.check.enabled && !tg.background.enabled);
        Assert.Equal("锁定", text.text);
        EngineLoop.Pointer(go, "exit");
        Assert.False(show.btnDecs.gameObject.activeSelf);
        tg.OnValueChanged(false);
        Assert.True(!tg.check.enabled && tg.background.enabled && decs.buttonDecs == "非锁定" && text.text == "非锁定");
        EngineLoop.Pointer(go, "enter");
        // Entering plain, which shares the panel but has no ButtonDecs, hides the panel that the
        // lock button had shown.
        EngineLoop.Pointer(plain.gameObject, "enter");
        Assert.False(show.btnDecs.gameObject.activeSelf);
    }

    [Fact]
    public void ToastEndsAfterItsTimeAndTipFollowsTheMouseSizedToItsLabel()
    {
        Engine.StartScene();
        var toaster = SingletonMonoBehaviour<Toaster>.Instance;
        Engine.New<Text>("Text", toaster.toastPrefab.transform);
        // A toast must still exist at 1.9 s and be gone by 2.1 s.
        Toaster.Toast("保存成功");
        Assert.Equal("保存成功", toaster.toastParent.GetChild(0).GetComponentInChildren<Text>().text);
        EngineLoop.Run(1.9f);
        Assert.Equal(1, toaster.toastParent.childCount);
        EngineLoop.Run(0.2f);
        Assert.Equal(0, toaster.toastParent.childCount);
        var tip = toaster.tip;
        var host = Engine.New<UITipHost>("Host");
        host.label = "Cabinet A-12 power feed";
        var cursor = UIController.Instance.uiFollower;
        EngineLoop.Frame();
        // The follower stays parked at VecFarwary until canFollower is set.
        Assert.Equal(UISimpleFollower.VecFarwary, cursor.transform.position);
        EngineLoop.Pointer(host.gameObject, "enter");
        Assert.True(tip.gameObject.activeSelf && tip.txt.text == host.label);
        // The tip width is the label's preferred width plus 12.
        Assert.Equal(tip.txt.preferredWidth + 12, ((RectTransform)tip.transform).sizeDelta.x);
        Input.mousePosition = new Vector3(400, 300, 0);
        cursor.canFollower = true;
        EngineLoop.Frame();
        // With the mouse at (400,300), the tip sits on the mouse and the follower is offset by
        // (+15,-15) to (415,285).
        Assert.Equal(new Vector3(400, 300, 0), tip.transform.position);
        Assert.Equal(new Vector3(415, 285, 0), cursor.transform.position);
        EngineLoop.Pointer(host.gameObject, "exit");
        Assert.False(tip.gameObject.activeSelf);
        host.label = "Fan";
        EngineLoop.Pointer(host.gameObject, "enter");
        // The short label "Fan" is expected to give a width of 130.
        Assert.Equal(130f, ((RectTransform)tip.transform).sizeDelta.x);
        EngineLoop.Pointer(host.gameObject, "exit");
        // Neither an empty label nor tipEnable set to false lets the tip show.
        host.label = "";
        EngineLoop.Pointer(host.gameObject, "enter");
        host.tipEnable = false;
        host.label = "Fan";
        EngineLoop.Pointer(host.gameObject, "enter");
        Assert.False(tip.gameObject.activeSelf);
    }
}
