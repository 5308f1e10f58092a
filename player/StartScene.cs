/*
 * Builds the start scene from code. Each controller object is created at a slash path and switched
 * off, then given its components, references, prefabs and listeners, and finally all are switched
 * on together. Because every object stays inactive until the last loop, no Awake, OnEnable or
 * Start runs while fields are still being set, and EngineLoop.Populate sees each object before any
 * of them starts. Make returns an existing object at a path before it creates one, so later
 * lookups such as Make("Controllers/MenusConfig") reach what add built earlier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start scene "Start" (scenes are not written): one object per controller of the first scene,
// their serialized fields filled by the placeholder rule, the prefabs whose instances the code asks
// for project components set up here.
public static class StartScene
{
    public static void Build()
    {
        // Every object made by add, in creation order; the Populate loop and the activation loop
        // both walk this list.
        var objects = new List<GameObject>();
        // Deactivates the object before adding the types, so Unity holds back each new component's
        // Awake until the object is switched on.
        Func<string, Type[], GameObject> add = (path, types) =>
        {
            var go = Make(path);
            go.SetActive(false);
            foreach (var t in types) go.AddComponent(t);
            objects.Add(go);
            return go;
        };
        add("EventSystem", new[] { typeof(EventSystem) });
        var cam = add("Main Camera", new[] { typeof(Camera), typeof(CameraFollow) });
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 1f, -10f);
        var rig = add("CameraRig", new[] { typeof(CameraHelper), typeof(CameraControll) });
        var fps = add("CameraRig/FPSController", new[] { typeof(FirstPersonController), typeof(Camera) });
        rig.GetComponent<CameraControll>().FPSCharactor = fps;

        add("Controllers/UIRoot/MapTitle/Text", new[] { typeof(Text) });
        var pole = add("Controllers/UIRoot/panelProperty/poleProperty", new[] { typeof(PoleProperty) }).GetComponent<PoleProperty>(); // starts (and hides itself) before UIController.Start hides its panel
        var ui = add("Controllers/UIRoot", new[] { typeof(UIController), typeof(LanguageController), typeof(Toaster) });
        // Make returns the Text object built a few lines up rather than a new one, since that path
        // already exists.
        Set(ui.GetComponent<UIController>(), "mapTitle", Make("Controllers/UIRoot/MapTitle/Text").GetComponent<Text>());
        var property = add("Controllers/UIRoot/panelProperty", new[] { typeof(PropertyPanel) }).GetComponent<PropertyPanel>();
        property.poleProperty = pole;
        Set(ui.GetComponent<UIController>(), "panelProperty", property);
        var map = add("Controllers/UIRoot/PanelMap", new[] { typeof(HomeMapViewer), typeof(RectTransform) });
        var viewer = map.GetComponent<HomeMapViewer>();
        viewer.markPrefab = EngineLoop.Prefab("Mark", typeof(RectTransform), typeof(UIAreaElement));
        viewer.lan2DPrefab = EngineLoop.Prefab("Lan2D", typeof(RectTransform), typeof(Image), typeof(LanView2D));
        // Each panel gets an object named after its type, for example
        // Controllers/UIRoot/LinksPanel, which is the path Make looks up further down.
        foreach (var t in new[] { typeof(LinksPanel), typeof(AlertPanel), typeof(LanLinkPanel), typeof(DebugPanel), typeof(LanguagePoint) })
            add("Controllers/UIRoot/" + t.Name, new[] { t });

        var vr = add("Controllers/VRController", new[] { typeof(VRController) }).GetComponent<VRController>();
        vr.cameraHelper = rig.GetComponent<CameraHelper>();
        vr.curveRenderer = EngineLoop.Prefab("CurveRenderer", typeof(MyCurveRenderer)); // LanView finds its own curve (Awake), its plugs and the cable's ends are set at run time
        vr.curveRenderer.AddComponent<LanView>().data = new LanData();
        var curve = vr.curveRenderer.GetComponent<MyCurveRenderer>();
        curve.tranPow = curve.tranSou = curve.tranPower = curve.tranDevices = null;
        vr.lanMat = new List<Material>();
        for (int i = 0; i < 17; i++) vr.lanMat.Add(new Material { name = "lanMat" + i });
        vr.udpSend0 = add("Controllers/UdpSend0", new[] { typeof(UDPSend) }).GetComponent<UDPSend>();
        vr.udpSend1 = add("Controllers/UdpSend1", new[] { typeof(UDPSend) }).GetComponent<UDPSend>();
        vr.udpReceive = add("Controllers/UdpReceive", new[] { typeof(UDPReceive) }).GetComponent<UDPReceive>();
        // These are also named after their types, so Make("Controllers/MenusConfig") and
        // Make("Controllers/DrawHelper") below find these objects.
        foreach (var t in new[] { typeof(HttpHelper), typeof(MenusConfig), typeof(DrawHelper), typeof(Line), typeof(MySoundManager),
            typeof(PrefabHash), typeof(Accident), typeof(HighLightRenderer) })
            add("Controllers/" + t.Name, new[] { t });
        Set(vr, "menusConfig", Make("Controllers/MenusConfig").GetComponent<MenusConfig>());
        var roomLinks = add("Controllers/UIRoot/roomLinks", new[] { typeof(OptionMenuRoomLinks) }).GetComponent<OptionMenuRoomLinks>();
        ui.GetComponent<Toaster>().roomLinks = roomLinks;

        // Populate runs on every object while all are still inactive; the reads of sceneMenus,
        // list, panelDevices and the pole sliders below all come after it.
        foreach (var go in objects) EngineLoop.Populate(go);
        viewer.sceneMenus.menuItemPrefab = EngineLoop.Prefab("MenuItem", typeof(RectTransform), typeof(ItemRenderBase));
        roomLinks.list.menuItemPrefab = EngineLoop.Prefab("RoomItem", typeof(RectTransform), typeof(ItemRenderBase));
        roomLinks.list.OnItemClickedHandler.AddListener(roomLinks.OnItemClicked);
        var links = Make("Controllers/UIRoot/LinksPanel").GetComponent<LinksPanel>();
        links.list.menuItemPrefab = EngineLoop.Prefab("LanItem", typeof(RectTransform), typeof(SimpleLanItemRenderer));
        links.list.OnItemClickedHandler.AddListener(links.OnItemClicked);
        var callerItem = EngineLoop.Prefab("CallerItem", typeof(RectTransform), typeof(Text)); // a conference row: place and number
        // With worldPositionStays false, the Number child keeps its local position, rotation and
        // scale under CallerItem.
        EngineLoop.Prefab("Number", typeof(RectTransform), typeof(Text)).transform.SetParent(callerItem.transform, false);
        callerItem.AddComponent<CallerItem>();
        Make("Controllers/UIRoot/panelCallNumber").GetComponent<PanelCallNumber>().itemPrefab = callerItem;
        var devices = ui.GetComponent<UIController>().panelDevices; // the device library: its rows and the pager's Inspector-wired event
        devices.container.menuItemPrefab = EngineLoop.Prefab("DeviceItem", typeof(RectTransform), typeof(Combase));
        devices.pager.indexChangedEvent.AddListener(devices.OnPageIndexChange);
        pole.sliderYaw.maxValue = 360f; pole.sliderPitch.maxValue = 35f; pole.sliderPower.maxValue = 500f;
        pole.sliderYaw.onValueChanged.AddListener(pole.OnYawChange);
        pole.sliderPitch.onValueChanged.AddListener(pole.OnPitchChange);
        pole.sliderPower.onValueChanged.AddListener(pole.OnPowerChange);
        var dh = Make("Controllers/DrawHelper").GetComponent<DrawHelper>();
        foreach (var icons in new[] { "iconsCircle", "iconsSquare", "iconsPentagon" }) // one area icon per AreaIconColorType
            Set(dh, icons, new List<Sprite> { new Sprite { name = icons + "0" }, new Sprite { name = icons + "1" }, new Sprite { name = icons + "2" }, new Sprite { name = icons + "3" } });
        // Activation follows creation order; a child switched on while an ancestor is still off
        // only wakes when that ancestor is switched on later in this loop.
        foreach (var go in objects) go.SetActive(true);
        // Runs after the loop, so the room list starts hidden with its Awake and OnEnable already
        // run.
        roomLinks.gameObject.SetActive(false); // shown by Toaster.ShowRoomLinkList
    }

    /// <summary>
    /// Walks the path one name at a time. The first name is matched by name against
    /// EngineLoop.Roots(), and each later name against direct children through parent.Find; any
    /// missing level is created under the level above. Example: "Controllers/UIRoot/PanelMap" gives
    /// Controllers a plain Transform, UIRoot a RectTransform because of its name, and PanelMap a
    /// RectTransform because its parent has one.
    /// </summary>
    static GameObject Make(string path)
    {
        Transform parent = null;
        foreach (var part in path.Split('/'))
        {
            Transform t = parent == null ? null : parent.Find(part);
            if (parent == null)
                foreach (var root in EngineLoop.Roots()) if (root.name == part) t = root.transform;
            if (t == null)
            {
                t = new GameObject(part).transform;
                t.SetParent(parent, false);
                // AddComponent<RectTransform> replaces the object's Transform, so t is reassigned
                // to the new component before it becomes the next parent.
                if (parent is RectTransform || part == "UIRoot") t = t.gameObject.AddComponent<RectTransform>(); // UI under the canvas
            }
            parent = t;
        }
        return parent.gameObject;
    }

    /// <summary>
    /// Looks the field up on the runtime type, public or not. A name that is not found makes
    /// GetField return null and the SetValue call throw, and private fields declared only in a base
    /// class are not found this way.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }
}
