/*
 * Drives the main UI: shows and hides the map, login, device, property and tool panels and keeps a
 * stack of map titles for the breadcrumb. UpdateStatus lays out the panels for VRController's
 * current map mode and clears the static selection fields that mode no longer uses. The login
 * methods share the unlogin flag to pick between the login prompt and the enter button. On quit,
 * CheckSaveData compares scene, connection and mark data with what was last saved, starts uploads
 * for changes, and asks before exiting with unsaved data; closeConfirm keeps OnApplicationQuit
 * from running that check again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine.EventSystems;

public class UIController : SingletonMonoBehaviour<UIController>, IPointerEnterHandler, IPointerExitHandler
{


    public PanelDevices panelDevices;
    [SerializeField]
    private RectTransform panelLans;
    [SerializeField]
    private HomeMapViewer panelMap;
    [SerializeField]
    private GameObject panelLogin;
    [SerializeField]
    private PropertyPanel panelProperty;
    [SerializeField]
    private GameObject navButtons;
    [SerializeField]
    private GameObject toolControls;
    [SerializeField]
    private Text mapTitle;
    private GameObject mapTitleParent;
    [SerializeField]
    private Button btnEnter;
    [SerializeField]
    private Text txtLoginWarning;

    [SerializeField]
    private PanelCallNumber panelCallNumber;

    [SerializeField]
    private Transform changeWarning;


    public Transform cam;
    public Transform panelDevCount;

    [Space(12f)]
    public UISimpleFollower uiFollower;

    public Transform mapHolder;
    [Space(12f)]
    public DevicesConfig devicesConfig;

    public bool lineLinkTime = true;//线段长度计数标志
    /// <summary>
    /// 地图历史记录
    /// </summary>
    private Stack<string> mapTitles;

    /// <summary>
    /// Set by UnLogin and cleared by Logined; DataLoaded reads it to choose between the enter
    /// button and the login prompt.
    /// </summary>
    private bool unlogin;//是否需要登陆状态
    /// <summary>
    /// True once an exit is under way or the unsaved-data dialog is open; OnApplicationQuit skips
    /// the save check while it is set, and cancelling the dialog resets it.
    /// </summary>
    public bool closeConfirm;

    private void Awake()
    {
        txtLoginWarning.gameObject.SetActive(false);
        panelMap.gameObject.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        panelLogin.SetActive(true);
        panelMap.Show();
        panelDevices.HideMe();
        ShowToolsControls(false);
        panelProperty.HideMe();
        ShowPanelLans(false);


        // ShowMapTitle does nothing while mapTitleParent is null, and mapTitles is created only
        // here, so title push/pop calls made before Start would throw.
        mapTitleParent = mapTitle.transform.parent.gameObject;
        ShowMapTitle(false);
        mapTitles = new Stack<string>();


        LoadLoginMap();
    }

    /// <summary>
    /// UI 遮挡判断
    /// </summary>
    /// <returns></returns>
    public static bool isCurrentOnUI()
    {
        // Needs an EventSystem in the scene; EventSystem.current is used without a null check.
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// 初始化首页菜单配置
    /// </summary>
    /// <param name="cfg"></param>
    public void InitHomeMenu(HomeMenusCfg cfg)
    {
    	// 初始化地图配置文件
    	panelMap.InitView(cfg);
    }

    /// <summary>
    /// toast 提示
    /// </summary>
    /// <param name="info"></param>
    public void ToastInfo(string info)
    {
        Toaster.Toast(info);
    }

    #region 机房
    /// <summary>
    /// 打开设置列表
    /// </summary>
    /// <param name="index"></param>
    public void ShowDevicesPanelWith(int index)
    {
        // -1 is the hide value; any other index is passed to the devices panel together with the
        // shared devicesConfig.
        if (index == -1)
            panelDevices.HideMe();
        else
            panelDevices.ShowDevicesPanelWith(index, devicesConfig);
    }

    public void ShowDevicesPanelWith(int index, bool isShow)
    {
        // Same -1 hide rule; isShow is forwarded to the panel as given.
        if (index == -1)
            panelDevices.HideMe();
        else
            panelDevices.ShowDevicesPanelWith(index, devicesConfig, isShow);
    }

    /// <summary>
    /// 地图显示/隐藏
    /// </summary>
    /// <param name="visible"></param>
    public void ShowPanelMap(bool visible)
    {
        if (visible)
            panelMap.Show();
        else
            panelMap.HideMe();
    }

    /// <summary>
    /// 属性面板
    /// </summary>
    /// <param name="target"></param>
    public void ShowPanelProper(GameObject target)
    {
        SingletonMonoBehaviour<LinksPanel>.Instance.HideMe();
        // Child index 2 of the property panel is switched on before each show, so this depends on
        // the panel's child order in the hierarchy.
        panelProperty.transform.GetChild(2).gameObject.SetActive(true);
        panelProperty.ShowMe(target);
    }



    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering this UI sets DrawHelper's IsOnCanvas and isOnUI to false and leaving sets both
        // true; the Unity null check skips this when no DrawHelper instance exists.
        if (SingletonMonoBehaviour<DrawHelper>.Instance)
        {
            SingletonMonoBehaviour<DrawHelper>.Instance.IsOnCanvas = false;
            SingletonMonoBehaviour<DrawHelper>.Instance.isOnUI = false;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (SingletonMonoBehaviour<DrawHelper>.Instance)
        {
            SingletonMonoBehaviour<DrawHelper>.Instance.IsOnCanvas = true;
            SingletonMonoBehaviour<DrawHelper>.Instance.isOnUI = true;
        }
    }


    public void RoateSlotParent(int dir)
    {
        SingletonMonoBehaviour<DrawHelper>.Instance.RotatePropByClockwise(dir);
    }

    public void SaveRoomData()
    {
        // Devices are marked as changed before VRController saves the devices and then the
        // connections.
        VRController.DevicesChanged = true;
        SingletonMonoBehaviour<VRController>.Instance.SaveDevices();
        SingletonMonoBehaviour<VRController>.Instance.SaveConnectionsData();
    }

    public void LoadRoomData()
    {
        // Clearing first leaves only the reloaded devices for GenerateLansView to draw from.
        SingletonMonoBehaviour<DrawHelper>.Instance.Clear();
        SingletonMonoBehaviour<VRController>.Instance.LoadDevices();
        SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView();
    }
    #endregion

    #region 地图选择相关
    /// <summary>
    /// 场景图选择
    /// </summary>
    /// <param name="vo"></param>
    public void OnSceneItemClick(IVo vo)
    {
        // Any existing scene under mapHolder is destroyed first; when vo has no prefab the holder
        // is left empty.
        CGTools.DestroyAllChildren(mapHolder);
        GameObject prefab = vo.GetPrefab();
        if (prefab)
        {
            GameObject scene = GameObject.Instantiate(prefab);
            scene.transform.SetParent(mapHolder);
            scene.transform.localPosition = Vector3.zero;
        }

    }
    #endregion

    #region 导航按钮
    /// <summary>
    /// 导航按钮（vr/返回）显示隐藏
    /// </summary>
    /// <param name="visible"></param>
    public void ShowNavButton(bool visible)
    {
        navButtons.SetActive(visible);
    }

    /// <summary>
    /// 工具面板， 开启连线/关闭连线
    /// </summary>
    /// <param name="visible"></param>
    public void ShowToolsControls(bool visible)
    {
        toolControls.SetActive(visible);
    }

    /// <summary>
    /// 连线面板显示隐藏
    /// </summary>
    /// <param name="visible"></param>
    public void ShowPanelLans(bool visible)
    {
    }
    #endregion

    #region 登陆按钮

    /// <summary>
    /// Write-only static shortcut to the singleton's login warning text; it does not change whether
    /// the text is visible.
    /// </summary>
    public static string LoadInfo
    {
        set
        {
            SingletonMonoBehaviour<UIController>.Instance.txtLoginWarning.text = value;
        }
    }

    /// <summary>
    /// 无登陆状态
    /// </summary>
    public void UnLogin()
    {
        unlogin = true;
        btnEnter.gameObject.SetActive(false);
        txtLoginWarning.text = "请登录！";
        txtLoginWarning.gameObject.SetActive(true);
    }
    /// <summary>
    /// 登陆成功状态
    /// </summary>
    public void Logined()
    {
        unlogin = false;
        txtLoginWarning.text = string.Empty;
        txtLoginWarning.gameObject.SetActive(false);
        panelLogin.SetActive(false);
        SingletonMonoBehaviour<VRController>.Instance.SendInfo();
    }
    /// <summary>
    /// 数据加载中
    /// </summary>
    public void DataLoading()
    {
        btnEnter.gameObject.SetActive(false);
        txtLoginWarning.text = "数据加载中！";
        txtLoginWarning.gameObject.SetActive(true);
    }

    /// <summary>
    /// 已加载数据
    /// </summary>
    public void DataLoaded()
    {
        // While not logged in, finished loading only resets the prompt and the enter button stays
        // hidden; otherwise the warning hides and the enter button appears.
        if (!unlogin)
        {
            txtLoginWarning.gameObject.SetActive(false);
            btnEnter.gameObject.SetActive(true);
        }
        else
        {
            txtLoginWarning.text = "请登录！";
        }
    }

    #endregion

    #region 地图名字
    /// <summary>
    /// 是否显示地图标题
    /// </summary>
    /// <param name="value"></param>
    public void ShowMapTitle(bool value)
    {
        if (mapTitleParent != null)
        {
            mapTitleParent.SetActive(value);
        }
    }

    /// <summary>
    /// 进入楼层
    /// </summary>
    /// <param name="title"></param>
    public void AddMapTitleSub(string title)
    {
        // Each push or pop rebuilds the whole title text from the stack.
        mapTitles.Push(title);
        UpdateMapTitle();
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void PopMapTitle()
    {
        // Stack.Pop throws InvalidOperationException on an empty stack, so each call needs an
        // earlier matching AddMapTitleSub.
        mapTitles.Pop();
        UpdateMapTitle();
    }
    /// <summary>
    /// 清空地图标题
    /// </summary>
    public void ClearMapTitle()
    {
        mapTitles.Clear();
        UpdateMapTitle();
    }

    /// <summary>
    /// 更新地图导航
    /// </summary>
    void UpdateMapTitle()
    {

        mapTitle.text = GetMapTitle("/");
       
    }
    #endregion

    #region 地图标记处理

    /// <summary>
    /// 是否已存前
    /// </summary>
    /// <param name="mark"></param>
    /// <returns></returns>
    public bool IsMarkHasLan(UIAreaElement mark)
    {
        return panelMap.IsMarkHasLan(mark);
    }

    /// <summary>
    /// Stack.ToArray yields the newest entry first, so the list is reversed to read from the
    /// outermost level inward. Example: pushing A then B gives [B, A], reversed to [A, B], joined
    /// as "A/B"; pattern " &gt; " then gives "A &gt; B", and any slash inside a title is replaced
    /// too. An empty stack returns an empty string.
    /// </summary>
    public string GetMapTitle(string pattern = "/")
    {
        int index = 0;
        string title = string.Empty;
        List<string> titles = new List<string>(mapTitles.ToArray());
        titles.Reverse();
        titles.ForEach(part =>
        {
            if (index == 0)
            {
                title = part;
            }
            else
            {
                title = title + "/" + part;
            }
            index++;
        });
        if (pattern != "/")
            title = title.Replace("/", pattern);

        return title;
    }

    public void TestMarkStart(PointerEventData eventData, IVo data)
    {
        panelMap.TestMarkStart(eventData, data);
    }
    public void TestMarkDragging(PointerEventData eventData)
    {
        panelMap.TestMarkDrag(eventData);
    }
    public void ClearTempMark()
    {
        panelMap.ClearTempMark();
    }

    #endregion

    /// <summary>
    /// 清理
    /// </summary>
    public void Clear()
    {

    }

    /// <summary>
    /// 更新状态
    /// </summary>
	public void UpdateStatus()
    {
        // The links and property panels are hidden and DrawHelper's current room is cleared for
        // every mode before the per-mode layout below.
        SingletonMonoBehaviour<LinksPanel>.Instance.HideMe();
        panelProperty.HideMe();
        SingletonMonoBehaviour<DrawHelper>.Instance.CurrRoom = null;
        switch (SingletonMonoBehaviour<VRController>.Instance.currMapMode)
        {
            // Home resets the breadcrumb and every static area, building and room selection field,
            // then regenerates the line view and clears the link-limit and child-room flags.
            case MapMode.Home:
                ShowNavButton(false);
                ShowToolsControls(false);
                ShowPanelLans(false);
                ShowDevicesPanelWith(-1);
                ClearMapTitle();
                ShowMapTitle(false);
                VRController.AreaMapSN = string.Empty;
                VRController.AreaMapName = string.Empty;
                VRController.AreaMapLevelName = string.Empty;
                VRController.BuildSN = string.Empty;
                VRController.BuildName = string.Empty;

                VRController.RoomFirstSN = string.Empty;
                VRController.RoomFirstName = string.Empty;
                VRController.RoomFirstLevelName = string.Empty;

                VRController.RoomSecondSN = string.Empty;
                VRController.RoomSecondName = string.Empty;
                VRController.RoomSecondLevelName = string.Empty;

                SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView();
                VRController.IsLinkLimit = false;
                VRController.IsInRelativeChildRoom = false;
                break;
            // Scene3D keeps the area and building fields but clears both room levels.
            case MapMode.Scene3D:
                ShowNavButton(true);
                ShowToolsControls(false);
                ShowDevicesPanelWith(-1);
                ShowPanelLans(false);
                ShowMapTitle(true);

                VRController.RoomFirstSN = string.Empty;
                VRController.RoomFirstName = string.Empty;
                VRController.RoomFirstLevelName = string.Empty;

                VRController.RoomSecondSN = string.Empty;
                VRController.RoomSecondName = string.Empty;
                VRController.RoomSecondLevelName = string.Empty;

                VRController.IsLinkLimit = false;
                VRController.IsInRelativeChildRoom = false;
                break;
            // Room clears only the second room level and leaves the devices panel as it was.
            case MapMode.Room:
                VRController.RoomSecondSN = string.Empty;
                VRController.RoomSecondName = string.Empty;
                VRController.RoomSecondLevelName = string.Empty;

                ShowNavButton(true);
                ShowToolsControls(true);
                ShowPanelLans(true);
                ShowMapTitle(true);
                break;
            // Room2 keeps all selection fields and hides the devices panel; any other mode only
            // gets the two hides above.
            case MapMode.Room2:
                ShowNavButton(true);
                ShowToolsControls(true);
                ShowPanelLans(true);
                ShowMapTitle(true);
                ShowDevicesPanelWith(-1);
                break;
        }
    }

    /// <summary>
    /// 退出进入SteamVR判断
    /// </summary>
    public void HideUIForSteamVR()
    {
        // Hides the title, navigation, tools, login, map and devices panels for the VR view.
        ShowMapTitle(false);
        ShowNavButton(false);
        ShowToolsControls(false);
        ShowPanelLans(false);

        panelLogin.SetActive(false);
        panelMap.HideMe();
        panelDevices.HideMe();
    }

    /// <summary>
    /// 生成首页连线
    /// </summary>
    /// <param name="listLans"></param>
    public void GenerateHomeMapLans(List<LanData> listLans)
    {
        panelMap.GenerateMapLans(listLans);
    }

    #region 加载登陆图
    /// <summary>
    /// Passed to DataHelper.LoadLocalTexture; the loaded texture goes to the RawImage on
    /// panelLogin, which must have that component.
    /// </summary>
    public static string loginPath = "Base/LoginMap/Login.png";
    /// <summary>
    /// 加载登陆图
    /// </summary>
    public void LoadLoginMap()
    {
        StartCoroutine(DataHelper.LoadLocalTexture(loginPath, (tex) =>
        {
            panelLogin.GetComponent<RawImage>().texture = tex;
        }));
    }
    #endregion

    public void CreateCallNumberList(string type,string pointName,string number)
    {
        panelCallNumber.CreateItem (type, pointName, number);
    }

    /// <summary>
    /// 加载呼叫号码面板
    /// </summary>
    public void OpenPanelCallNumber()
    {
        panelCallNumber.OpenPanel ();
    }
    /// <summary>
    /// 关闭加载号码面板
    /// </summary>
    public void ClosePanelCallNumber()
    {
        // Items are cleared before closing so the next open starts from an empty list.
        panelCallNumber.ClearItem ();
        panelCallNumber.ClosePanel ();
    }

    /// <summary>
    /// 保存所有数据
    /// </summary>
    public void CheckSaveData(bool isDirectExit)
    {
        // Turns false when any category below still has data to save, and that decides whether to
        // ask before exiting.
        bool allSaved = true;
        // If VRController has not finished loading, nothing is compared or uploaded and the exit
        // goes ahead at once.
        if (!SingletonMonoBehaviour<VRController>.Instance.loadFinish)
        {
            closeConfirm = true;
            SingletonMonoBehaviour<VRController>.Instance.DoExit();
            return;
        }

        //****************************场景图***********************************
        DevicesDataVo sceneVo = SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.Find(ele =>
        SingletonMonoBehaviour<VRController>.Instance.SceneSN(ele) ==
        SingletonMonoBehaviour<VRController>.Instance.SceneSN(null));//是否存在当前场景图    
        // When cabinets exist, a fresh record is built from them and the level name; with no
        // matching record it is appended as is, otherwise the stored one is replaced only if their
        // JSON differs.
        if (SingletonMonoBehaviour<VRController>.Instance.listCabinet.Count > 0)//判断有没有场景图被改
        {
            DevicesDataVo devData = new DevicesDataVo();
            devData.InitData(SingletonMonoBehaviour<VRController>.Instance.listCabinet, SingletonMonoBehaviour<VRController>.Instance.levelName);
            if (sceneVo == null)
            {
                SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.Add(devData);
            }
            else {
                for (int i = 0; i < SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.Count; i++)
                {
                    if (SingletonMonoBehaviour<VRController>.Instance.SceneSN(SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[i]) ==
                        SingletonMonoBehaviour<VRController>.Instance.SceneSN(null))
                    {
                        // Id and flag are copied from the stored record before serialising, so the
                        // JSON comparison reports only differences in the other fields; on a
                        // difference the record is replaced and marked unsaved with flag false.
                        devData.devicesId = sceneVo.devicesId;
                        devData.flag = sceneVo.flag;
                        string devData_json = JsonUtility.ToJson(devData);
                        string sceneVo_json = JsonUtility.ToJson(sceneVo);
                        if (devData_json != sceneVo_json)
                        {
                            SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[i] = devData;
                            SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[i].flag = false;
                            break;
                        }
                    }
                }
            }
        }
        // Every record with flag false is uploaded. The flag is set true only while serialising,
        // so the sent JSON carries true while the stored record stays false until the server
        // answers OK.
        for (int i = 0; i < SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.Count; i++)
        {
            if (!SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[i].flag)
            {
                allSaved = false;
                SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[i].flag = true;
                string data = JsonUtility.ToJson(SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[i]);
                SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[i].flag = false;
                // The for variable i is shared across iterations, so the callback captures this
                // copy; on OK it stores the returned id and marks the record saved.
                int index = i;
                StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateSceneDevices(SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[index].devicesId, VRController.UserID,
                    SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, data, (HttpResult result) =>
                    {
                        if (result != null && result.IsOK())
                        {
                            SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[index].devicesId = result.Data;
                            SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes[index].flag = true;
                        }
                    }));
            }
        }


        //****************************site***********************************
        VRController.ConnectionsChanged = true;
        // Connections are serialised and compared with landataStr, the last JSON stored after a
        // successful upload; an upload starts only on a difference, and landataStr changes only
        // after an OK result.
        LansDataVo lansData = new LansDataVo();
        lansData.InitData(SingletonMonoBehaviour<VRController>.Instance.listLanData);
        string lansJson = JsonUtility.ToJson(lansData);
        if (lansJson != SingletonMonoBehaviour<VRController>.Instance.landataStr)
        {
            allSaved = false;
            StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateConnection(SingletonMonoBehaviour<VRController>.Instance.connectionId, VRController.UserID,
                SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, lansJson, (HttpResult result) =>
                {
                    if (result != null && result.IsOK())
                    {
                        SingletonMonoBehaviour<VRController>.Instance.connectionId = result.Data;
                        SingletonMonoBehaviour<VRController>.Instance.landataStr = lansJson;
                    }
                }));
        }

        //****************************point***********************************
        if (!SingletonMonoBehaviour<HomeMapViewer>.Instance.isScussces)
        {
            allSaved = false;
            HomeMapViewer.MapDataChanged = true;
            SingletonMonoBehaviour<HomeMapViewer>.Instance.SaveMarks();//点位数据保存
        }
        else {
            SingletonMonoBehaviour<VRController>.Instance.SaveLocalData();
        }
        // Uploads run as coroutines, so allSaved false means a save was started or is still
        // pending. Unless isDirectExit, quitting is cancelled and a dialog offers to exit now or
        // cancel; cancel clears closeConfirm so a later quit checks again.
        if (!allSaved && !isDirectExit)
        {
            Application.CancelQuit();

            closeConfirm = true;
            SingletonMonoBehaviour<AlertPanel>.Instance.Confirm("<color=#ff0000>数据还未全部保存,确定要现在退出吗?</color>",(value)=>{
                SingletonMonoBehaviour<VRController>.Instance.DoExit();
            },() =>
            {
                closeConfirm = false;
            });

        }
        else
        {
            // With nothing pending, or on a direct exit, the exit proceeds; udpSend1 is closed
            // whenever udpSend0 is non-null.
            closeConfirm = true;
            SingletonMonoBehaviour<VRController>.Instance.DoExit();

            //关闭UDP接收链接
            if (SingletonMonoBehaviour<VRController>.Instance.udpSend0 != null)
            {
                SingletonMonoBehaviour<VRController>.Instance.udpSend0.Close();
                SingletonMonoBehaviour<VRController>.Instance.udpSend1.Close();
            }
        }
    }

    public void OnApplicationQuit()
    {
        // Runs the save check only while closeConfirm is false; once it is set the quit goes ahead
        // without the check.
        if (!closeConfirm)
        {
            CheckSaveData(false);
        }
    }



    public void OpenLink(){
        // Finds the checkmark by a fixed hierarchy path under this object; if any part is renamed,
        // Find returns null.
        Transform image = transform.Find ("ToolControls/LinkLock/Background/Checkmark");
        image.gameObject.SetActive (true);
        SingletonMonoBehaviour<VRController>.Instance.learningPower = true;
    }

    public void CloseLink(){
        Transform image = transform.Find ("ToolControls/LinkLock/Background/Checkmark");
        image.gameObject.SetActive (false);
        SingletonMonoBehaviour<VRController>.Instance.learningPower = false;
    }

    public void ToggleLink(){
        // Flips learningPower and its checkmark together, then hides the change warning.
        if (SingletonMonoBehaviour<VRController>.Instance.learningPower) {
            CloseLink ();
        } else {
            OpenLink ();
        }
        CloseChangeWarning ();
    }

    public void OpenChangeWarning(){
        changeWarning.gameObject.SetActive (true);
    }

    public void CloseChangeWarning(){
        changeWarning.gameObject.SetActive (false);
    }
}
