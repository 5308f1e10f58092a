/*
 * Lets the user drag menu items onto a scrollable background map as marks, draws cable views
 * between marked pairs, and saves the marks as a named map to the server and to the VR
 * controller's local data. Marks are children of markParent listed in listMarks, and cable views
 * are children of lanParent listed in listLan2DViews. currMapTitle, currMapFileName (saved as sn),
 * currMapId and currMapIndex describe the current map, and VisualMarks fills them from loaded
 * data. The static MapDataChanged flag is raised by adding or removing a mark and cleared when a
 * save request returns, and SaveMarks does nothing while it is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// As a drop handler, it turns a dropped list item that carries SubMenu data into a new mark.
/// </summary>
public class HomeMapViewer : SingletonMonoBehaviour<HomeMapViewer>, IDropHandler
{
    public GameObject innerPanel, markPrefab;
    public Transform markParent;
    public GameObject lan2DPrefab;
    public Transform lanParent;
    public RawImage imgMap;
    public RectTransform container;

    [Space(12)]
    public GameObject menuList;
    public Image titleBar;
    [Space(12)]
    public ScrollRect scroller;
    public Dropdown ddlMarksData;
    public SimpleList sceneMenus;
    [SerializeField]
    private Dropdown ddMapBackground;

    /// <summary>
    /// Preview mark that follows the pointer while an item is dragged. It is made by TestMarkStart,
    /// moved by TestMarkDrag and destroyed by ClearTempMark. It is never added to listMarks, so it
    /// is never saved.
    /// </summary>
    private Transform markTemp;
    /// <summary>
    /// Index of the background image in the menus config, saved as mapIndex.
    /// </summary>
    private int currMapIndex;
    private string currMapTitle = string.Empty;
    [SerializeField]
    private string currMapFileName = string.Empty;
    [SerializeField]
    private int currMapId = -1;
    /// <summary>
    /// The sn that DelMarks passes to the VR controller to remove that map's data.
    /// </summary>
    private string currMapSN = string.Empty;
    public string ProjectId;
    /// <summary>
    /// Static, so every instance shares one pending-changes flag.
    /// </summary>
    private static bool _mapDataChanged = false;
    public static bool MapDataChanged { get => _mapDataChanged; set => _mapDataChanged = value; }
    public List<UIAreaElement> listMarks = new List<UIAreaElement>();
    public List<LanView2D> listLan2DViews = new List<LanView2D>();
    /// <summary>
    /// Cable view currently highlighted by a click.
    /// </summary>
    private LanView2D _lvd;
    /// <summary>
    /// Only GetPath uses this prefix. For example, a file name "abc" gives "homeMapData/abc.map".
    /// </summary>
    public string folder = "homeMapData";
    [SerializeField]
    public List<WorldMapData> listWorldMaps = new List<WorldMapData>();

    //判断该数据是否有效
    public bool isScussces = true;
    //判断界面是否显示
    public bool isShow=true;
    //控制菜单显示隐藏
    private bool menuIsHide;
    /// <summary>
    /// Mark whose controls panel FocusIt hides when another mark takes focus.
    /// </summary>
    private UIAreaElement lastMarkFocus;
    /// <summary>
    /// Callback stored by GetCommonUserProjectId and run by GetUserProjectId after a successful
    /// retry.
    /// </summary>
    private UnityAction userAction;


    public void Show()
    {
        innerPanel.SetActive(true);
    }
    public void HideMe()
    {
        innerPanel.SetActive(false);
    }

    private void FillMapImage(Texture2D tex)
    {
        imgMap.texture = tex;
        imgMap.SetNativeSize();
        //这里自动获取地图width屏幕尺寸的倍数
        UIHelper.SetUISize(container, new Vector2(tex.width / 2, tex.height / 2));
        UIHelper.SetUISize(imgMap.transform, new Vector2(tex.width / 2, tex.height / 2));
        float imgScale = 1;
        // The scale comes from the full texture height and only ever enlarges. A 720-pixel-high
        // texture on a 1080-pixel screen gives a scale of 1.5, so a 2000x720 texture shows at
        // 1500x540.
        if (tex.height < Screen.height)
        {
            imgScale = Screen.height * 1.0f / tex.height;
        }
        container.localScale = new Vector3(imgScale, imgScale, 1);
        // ScrollRect measures from the left and bottom, so the view opens 10% in from the
        // bottom-left corner.
        scroller.horizontalNormalizedPosition = 0.1f;
        scroller.verticalNormalizedPosition = 0.1f;
    }

    //右边按钮控制菜单显示隐藏
    public void ToggleMenuList(bool visible)
    {
        // The field named menuIsHide holds the visible argument. True shows menuList and hides the
        // title bar image.
        menuIsHide = visible;
        titleBar.enabled = !menuIsHide;
        menuList.gameObject.SetActive(menuIsHide);
    }

    /// <summary>
    /// 创建场景节点-最底部的
    /// </summary>
    /// <param name="data"></param>
    /// <param name="pos"></param>
    /// <param name="isLocalPos"></param>
    private UIAreaElement CreateMark(IVo data, Vector3 pos, bool isLocalPos = false)
    {
        // The world position is set before parenting, so a pointer position lands where the
        // pointer is. Saved marks pass isLocalPos, and their stored local position then replaces
        // it after parenting.
        GameObject mark = Instantiate(markPrefab);
        mark.transform.position = pos;
        // The drag preview in TestMarkStart uses the same 1 x 1.4 scale, so the dropped mark
        // matches it.
        mark.transform.localScale = new Vector3(1, 1.4f, 1);
        mark.transform.SetParent(markParent);
        UIAreaElement markController = mark.GetComponent<UIAreaElement>();
        markController.enableTip = false;
        markController.SetData(data as SubMenu);
        // Every mark made here is listed, so GetMarksData and SaveMarksData serialize it and
        // ClearMarks forgets it.
        listMarks.Add(markController);
        if (isLocalPos)
        {
            mark.transform.localPosition = pos;
        }
        return markController;
    }

    public void InitView(HomeMenusCfg cfg)
    {
        // The dropdown gets one option per configured background, with each text taken from the
        // path by GetStringSplitAt(path, "/", 1).
        sceneMenus.SetDatas(cfg);
        List<Dropdown.OptionData> datas = new List<Dropdown.OptionData>();
        cfg.maps.ForEach((ele) => { datas.Add(new Dropdown.OptionData(StringUtil.GetStringSplitAt(ele, "/", 1))); });
        ddMapBackground.options = datas;
        // With no configured backgrounds, no background is loaded.
        if(datas.Count> 0)
        {
            LoadHomeMapAt(0);
        }
    }

    //横栏拖入到工作区
    public void OnDrop(PointerEventData eventData)
    {
        // Items without an IItemRenderer, or whose data is not SubMenu, add no mark. The preview
        // is still cleared.
        IItemRenderer item = eventData.pointerDrag.GetComponent<IItemRenderer>();
        IVo data = null;
        if (item != null)
        {
            data = item.GetData();
        }
        if (data != null && data is SubMenu)
        {
            UIAreaElement markController = CreateMark(data, eventData.position);//worldPos, isLocalPos=false
            // ReTitle receives listMarks after the new mark has been added to it.
            markController.GenerateSN();
            markController.ReTitle(this.listMarks);
            MapDataChanged = true;
        }
        ClearTempMark();
    }
    /// <summary>
    /// 根据options索引加载底图
    /// </summary>
    /// <param name="index"></param>
    public void LoadHomeMapAt(int index)
    {
        // The index is stored before the texture arrives, so a save made during loading already
        // records the new background.
        currMapIndex = index;
        MenusConfig cfg = SingletonMonoBehaviour<VRController>.Instance.GetMenusConfig();
        // The texture loads in a coroutine, and FillMapImage runs only when it is ready.
        StartCoroutine(DataHelper.LoadLocalTexture(cfg.GetMapBackgroundAt(index),
                (tex) =>
                {
                    this.FillMapImage(tex);
                }));
    }

    public void TestMarkStart(PointerEventData eventData, IVo data)
    {
        if (data is SubMenu)
        {
            markTemp = Instantiate(markPrefab).transform;
            markTemp.localScale = new Vector3(1, 1.4f, 1);
            markTemp.position = eventData.position;
            // The preview is parented under markParent, so ClearMarks also removes it.
            markTemp.SetParent(markParent);
            UIAreaElement markController = markTemp.GetComponent<UIAreaElement>();
            markController.SetData(data as SubMenu);
        }
    }

    public void ClearTempMark()
    {
        CGTools.Destroy(markTemp);
    }

    public void ClearMarks()
    {
        // This destroys every child of markParent, not only the listed marks.
        CGTools.DestroyAllChildren(markParent);
        listMarks.Clear();
    }


    public void DelMarks()
    {
        // There is nothing to delete until LoadMarksData has filled the dropdown.
        if (ddlMarksData.options == null || ddlMarksData.options.Count == 0)
        {
            Toaster.Toast("没有地图数据可供删除！");
            return;
        }
        SingletonMonoBehaviour<AlertPanel>.Instance.Confirm("确定删除 " + currMapTitle + " 的数据？！",
            (re) =>
            {
                // On confirm, local data is removed and saved at once. The server delete follows,
                // and the title, file name and id are cleared only when the server reports
                // success. The cancel callback does nothing.
                VRController.DevicesChanged = true;
                SingletonMonoBehaviour<VRController>.Instance.RemoveDatasByMapSN(currMapSN);
                this.ClearLan2DViews();
                this.ClearMarks();
                SingletonMonoBehaviour<VRController>.Instance.SaveLocalData();
                StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.DeleteHomeMap(currMapId, SingletonMonoBehaviour<VRController>.Instance.currUser.UserId, ProjectId, (HttpResult result) =>
                {
                    SingletonMonoBehaviour<VRController>.Instance.isLoad = false;
                    if (result != null && result.IsOK())
                    {
                        ClearFileInfos();
                        Toaster.Toast("删除成功");
                    }
                }));
            },
            () =>
            {
            });
    }
    public void NewMarks()
    {
        // SaveMarks runs first. When the map already has a title and file name, SaveMarksData
        // gathers the marks before ClearMarks destroys them.
        SaveMarks();
        ClearMarks();
        ClearLan2DViews();
        ClearFileInfos();
    }

    private void ClearFileInfos()
    {
        // currMapSN and currMapIndex are kept.
        currMapTitle = string.Empty;
        currMapFileName = string.Empty;
        currMapId = -1;
    }

    public void SaveMarks()
    {
        if (!MapDataChanged)
        {
            return;
        }
        // A map without a title or file name has never been named, so the naming dialog opens.
        // Otherwise the data is saved under the existing name.
        if (string.IsNullOrEmpty(currMapTitle) || string.IsNullOrEmpty(currMapFileName))
        {
            this.SaveMarksTo();
        }
        else
        {
            SaveMarksData();//记录数据
        }
    }

    /// <summary>
    /// 判断是否已存在名称
    /// </summary>
    /// <returns></returns>
    public bool HasMapName()
    {
        // True when either the file name or the title is set. The private overload below checks
        // dropdown texts instead.
        return !string.IsNullOrEmpty(currMapFileName)|| !string.IsNullOrEmpty(currMapTitle);
    }
    //判断地图存储字段名字是否存在
    private bool HasMapName(string value)
    {
        Dropdown.OptionData data = ddlMarksData.options.Find((op) => { return op.text == value; });
        return data != null;
    }
    //第一次保存数据时候弹出取名界面而已
    public void SaveMarksTo()
    {
        // An empty map shows a toast and is not saved.
        if (listMarks.Count == 0)
        {
            Toaster.Toast("没有地图内容");
            return;
        }
        // The save goes out with -1 instead of the previous map's id.
        this.currMapId = -1;
        string mapName = GetNewMapName();
        SingletonMonoBehaviour<AlertPanel>.Instance.ChangeName("取名",
            (value) =>
            {
                // A name equal to an existing dropdown option sets AlertPanel.NameValid to false
                // and stops here.
                AlertPanel.NameValid = !HasMapName(value);
                if (!AlertPanel.NameValid)
                {
                    Toaster.Toast("该名字已存在！");
                    return;
                }
                currMapTitle = value;
                // A new GUID becomes the file name and the map's sn.
                currMapFileName = System.Guid.NewGuid().ToString();
                SaveMarksData();
            },
            () =>
            {
              //nothing happends
            },
            mapName);
    }

    /// <summary>
    /// 随机生成一个名字
    /// </summary>
    /// <returns></returns>
    string GetNewMapName()
    {
        // Random.Range with int arguments excludes the upper bound, so names run from 地图1 to
        // 地图999.
        string mapName = "地图" + Random.Range(1, 1000);
        Dropdown.OptionData data = ddlMarksData.options.Find((ele) => { return ele.text == mapName; });
        if (data != null)
        {
            // A name already in the dropdown triggers another random try.
            return GetNewMapName();
        }
        return mapName;
    }
    /// <summary>
    /// 加载本地存储的标记
    /// </summary>
    public void LoadLocalMarks(WorldMapData tempMap)
    {
        // The map is added to listWorldMaps and shown before the server list arrives.
        this.listWorldMaps.Add(tempMap);
        VisualMarks(tempMap);
        RoleUser rolerUser = SingletonMonoBehaviour<VRController>.Instance.currUser;
        // When the list request succeeds, only server maps with the same sn are touched: currMapId
        // takes their MapId, and the local JSON is uploaded when its text differs. When the
        // request fails, the local JSON is uploaded with the current currMapId. Both uploads set
        // isScussces from the reply and clear MapDataChanged.
        StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetHomeMapList(rolerUser.UserId, ProjectId, (HttpResult_HomeMap result) =>
        {
            // The JSON is serialized once and compared with each server MetaData as plain text.
            var tempdata = JsonUtility.ToJson(tempMap);
            if (result != null && result.IsOK())
            {
                result.Data.ForEach((ele) => {
                    //只同步与本地地图同一标识编号的服务器地图
                    if (JsonUtility.FromJson<WorldMapData>(ele.MetaData).sn != tempMap.sn)
                    {
                        return;
                    }
                    currMapId = ele.MapId;
                    if (tempdata != ele.MetaData)
                    {
                        print("刷新了地图");
                        //保存到数据库
                        StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateHomeMapData(currMapId, rolerUser.UserId, ProjectId, tempdata
                            , (HttpResult result1) =>
                            {
                                if (result1 != null && result1.IsOK())
                                {
                                    this.isScussces = true;
                                    Debug.Log("地图保存成功了");
                                }
                                else
                                {
                                    this.isScussces = false;
                                    Debug.Log("地图保存失败了");
                                }
                                MapDataChanged = false;
                            }));
                    }
                });
            }
            else
            {
               
                //保存到数据库
                StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateHomeMapData(currMapId, rolerUser.UserId, ProjectId, tempdata
                    , (HttpResult result1) =>
                    {
                        if (result1 != null && result1.IsOK())
                        {
                            this.isScussces = true;
                            Debug.Log("地图保存成功了");
                        }
                        else
                        {
                            this.isScussces = false;
                            Debug.Log("地图保存失败了");
                        }
                        MapDataChanged = false;
                    }));
            }
        }));
        

    }

    /// <summary>
    /// 存储标记
    /// </summary>
    public WorldMapData GetMarksData()
    {
        // This builds the same snapshot as SaveMarksData, but it also copies currMapId into mapId
        // and sends nothing.
        List<AreaMarkData> listData = new List<AreaMarkData>();
        listMarks.ForEach((ele) => listData.Add(ele.GetData()));
        WorldMapData data = new WorldMapData();
        data.isSuccess = true;
        data.title = this.currMapTitle;
        data.marks = listData;
        data.mapIndex = this.currMapIndex;
        data.sn = this.currMapFileName;
        data.mapId = this.currMapId;
        this.currMapSN = data.sn;
        data.user = SingletonMonoBehaviour<VRController>.Instance.currUser;
        return data;
    }

    //保存数据地图数据
    private void SaveMarksData()
    {
        // mapId is not copied into the data, so the JSON keeps its default of -1. The id travels
        // as a separate request argument.
        List<AreaMarkData> listData = new List<AreaMarkData>();
        listMarks.ForEach((ele) => listData.Add(ele.GetData()));
        WorldMapData data = new WorldMapData();
        data.isSuccess = true;
        data.title = this.currMapTitle;
        data.marks = listData;
        data.mapIndex = this.currMapIndex;
        data.sn = this.currMapFileName;
        this.currMapSN = data.sn;
        VRController.WorldMapSN = data.sn;
        data.user = SingletonMonoBehaviour<VRController>.Instance.currUser;
        RoleUser currUser = SingletonMonoBehaviour<VRController>.Instance.currUser;
        // Stays false until a successful reply sets it true.
        isScussces = false;
        // Only a valid user reaches the server. The local save below runs in every case, without
        // waiting for the reply.
        if (currUser.IsValid())
        {
            StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateHomeMapData(currMapId, currUser.UserId, ProjectId, JsonUtility.ToJson(data)
                , (HttpResult result) =>
                {
                    if (result != null && result.IsOK())
                    {
                        Toaster.Toast("综合地图保存成功!");
                        SingletonMonoBehaviour<VRController>.Instance.isLoad = false;
                        // The id returned by the server is kept, so later saves address the same
                        // record.
                        currMapId = result.Data;
                        isScussces = true;
                    }
                    else
                    {
                        Toaster.Toast("综合地图保存失败");
                    }
                    // Cleared on failure as well as on success.
                    MapDataChanged = false;
                }));
        }
        SingletonMonoBehaviour<VRController>.Instance.SaveLocalData();

    }

    public bool IsMarkHasLan(UIAreaElement mark)
    {
        // True when any cable view contains the mark.
        LanView2D lan = listLan2DViews.Find((lan1) => { return lan1.Contains(mark); });
        return (lan != null);
    }

    /// <summary>
    /// 存取地方所在路径
    /// </summary>
    /// <returns></returns>
    private string GetPath()
    {
        return folder + "/" + currMapFileName + ".map";
    }

    /// <summary>
    /// 删除标记
    /// </summary>
    /// <param name="mark"></param>
    public void DelMark(UIAreaElement mark)
    {
        if (listMarks.Contains(mark))
        {
            VRController vr = SingletonMonoBehaviour<VRController>.Instance;
            // The VR controller drops its cable data for the mark's SN before the mark is
            // destroyed.
            vr.RemovelanDatabyAreaMapSN(mark.GetSN());
            listMarks.Remove(mark);
            MapDataChanged = true;
            CGTools.Destroy(mark.gameObject);
        }
        // Focus is cleared even when the mark was not in the list.
        lastMarkFocus = null;
    }


    private void FocusIt(UIAreaElement mark)
    {
        // Focusing the same mark twice changes nothing. Only the previous mark's controls are
        // hidden here; the new mark's are not shown.
        if (lastMarkFocus == mark) return;
        if (lastMarkFocus != null)
        {
            lastMarkFocus.controls.SetActive(false);
        }
        lastMarkFocus = mark;
    }

    public void GetUserProjectId()
    {
        RoleUser rolerUser = SingletonMonoBehaviour<VRController>.Instance.currUser;
        StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetCommonUser(rolerUser.UserId, (HttpResult_CommonUser result) =>
        {
            if (result != null && result.IsOK())
            {
                result.Data.ForEach((ele) =>
                {
                    // Each returned entry overwrites ProjectId, so the last entry wins. An empty
                    // project id falls back to a fixed default.
                    if (ele.user_projectid != null && ele.user_projectid.Length != 0)
                    {
                        ProjectId = ele.user_projectid;
                    }
                    else
                    {
                        ProjectId = "default_projecId_0001";
                        Debug.Log(ProjectId);
                    }
                });
                userAction();
            }
            else
            {
                // On failure, the default id is set and a retry runs after 5 seconds. CancelInvoke
                // first stops retries from piling up.
                CancelInvoke("GetUserProjectId");
                Invoke("GetUserProjectId", 5);
                ProjectId = "default_projecId_0001";

            }
        }));
    }
    public void GetCommonUserProjectId(UnityAction action)
    {
        // The action is stored so that a retry through GetUserProjectId can run it later.
        userAction = action;
        RoleUser rolerUser = SingletonMonoBehaviour<VRController>.Instance.currUser;
        StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetCommonUser(rolerUser.UserId, (HttpResult_CommonUser result) =>
        {
            if (result != null && result.IsOK())
            {
                result.Data.ForEach((ele) =>
                {
                    if (ele.user_projectid != null && ele.user_projectid.Length != 0)
                    {
                        ProjectId = ele.user_projectid;
                    }
                    else
                    {
                        ProjectId = "default_projecId_0001";
                    }
                    // The user name is copied from each entry, so the last entry wins.
                    SingletonMonoBehaviour<VRController>.Instance.currUser.UserName = ele.user_name;
                });
                action();
            }
            else
            {
                // The retry calls GetUserProjectId, not this method.
                CancelInvoke("GetUserProjectId");
                Invoke("GetUserProjectId", 5);
                ProjectId = "default_projecId_0001";

            }
        }));
    }



    /// <summary>
    /// 加载地图数据
    /// </summary>
    /// <param name="needVisual">是否需要显示</param>
    /// <param name="loadedFn">加载完回调</param>
    public void LoadMarksData(bool needVisual, UnityAction loadedFn)
    {
        // The list is cleared before the request. If the request fails, it stays empty and the
        // dropdown keeps its old options.
        listWorldMaps.Clear();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        RoleUser rolerUser = SingletonMonoBehaviour<VRController>.Instance.currUser;
        //获取地图
        StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetHomeMapList(rolerUser.UserId, ProjectId, (HttpResult_HomeMap result) =>
        {
            if (result != null && result.IsOK() && result.Data.Count > 0)
            {
                HRHomeMapData mapdata = new HRHomeMapData();
                result.Data.ForEach((ele) => {
                    // Keeps the entry with the highest MapId. For ids 3, 7 and 5 it keeps 7, and
                    // that map becomes the dropdown's only option.
                    mapdata = ele.MapId > mapdata.MapId ? ele : mapdata;
                });
                WorldMapData map = JsonUtility.FromJson<WorldMapData>(mapdata.MetaData);
                listWorldMaps.Add(map);
                // The server's MapId replaces the stored value, because saved JSON can hold -1.
                map.mapId = mapdata.MapId;
                this.currMapId = mapdata.MapId;
                // isScussces follows the isSuccess field stored in the map's JSON.
                this.isScussces = map.isSuccess;
                Dropdown.OptionData data = new Dropdown.OptionData();
                data.text = map.title;
                options.Add(data);
                ddlMarksData.options = options;
                if (needVisual && options.Count > 0)
                {
                    VisualMarks(listWorldMaps[0]);
                }
            }
            // The background reloads and loadedFn runs whether or not the list request succeeded.
            LoadHomeMapAt(currMapIndex);
            if (loadedFn != null)
            {
                loadedFn();
            }
        }));
        
    }

    //选中的地图
    public void OnMarksSelected(int index)
    {
        // Pending changes to the current map are saved before it is replaced.
        if (MapDataChanged)
        {
            SaveMarks();
        }
        // The dropdown index is used directly as an index into listWorldMaps.
        var data = listWorldMaps[index];
        VisualMarks(data);
    }


    //可视化地图名字、编号、显示， 并更新vr.worldNavigation？WorldMapSN
    void VisualMarks(WorldMapData data)
    {
        // With null data, only the marks are cleared and the cable views regenerated.
        ClearMarks();
        if (data != null)
        {
            this.currMapId = data.mapId;
            this.currMapFileName = data.sn;
            this.currMapTitle = data.title;
            this.currMapIndex = data.mapIndex;
            // Saved positions are local to markParent, so isLocalPos is set.
            data.marks.ForEach((ele) => CreateMark(ele, ele.pos, isLocalPos: true));

            LoadHomeMapAt(currMapIndex);

            // The VR controller's SN state is cleared, and its static map sn and name now point to
            // this map.
            SingletonMonoBehaviour<VRController>.Instance.ClearSNs();
            VRController.WorldMapSN = data.sn;
            this.currMapSN = data.sn;
            VRController.WorldMapName = data.title;
        }
        // Runs for null data too.
        SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView();
    }

    public void ClearMarksOptionMenu()
    {
        listMarks.ForEach((ele) => ele.HideMenu());
    }

    //拖动时候移动临时标记
    public void TestMarkDrag(PointerEventData eventData)
    {
        if (markTemp != null)
        {
            markTemp.transform.position = eventData.position;
        }
    }
    /// <summary>
    /// 清除左上角的线缆
    /// </summary>
    public void ClearLan2DViews()
    {
        // The list is emptied and the children destroyed.
        listLan2DViews.Clear();
        CGTools.DestroyAllChildren(lanParent);
    }
    public void GenerateMapLans(List<LanData> listLans)
    {
        // Every call rebuilds all cable views from scratch.
        ClearLan2DViews();
        List<LanData> notFindLans = new List<LanData>();
        listLans.ForEach((ld) =>
        {
            // The ends are matched by comparing each mark's SN with each end's AreaMapSN. A cable
            // whose end has no mark goes to notFindLans.
            UIAreaElement c1 = listMarks.Find((mark) => { return mark.GetData().GetSN().Equals(ld.c1Meta.AreaMapSN); });
            UIAreaElement c2 = listMarks.Find((mark) => { return mark.GetData().GetSN().Equals(ld.c2Meta.AreaMapSN); });
            if (c1 != null && c2 != null)
            {
                // 添加左上角的偶对线缆
                LanView2D lan = listLan2DViews.Find((lv) => lv.Contains(c1, c2));
                // Contains checks the pair of marks, so several cables between the same two marks
                // produce one view.
                if (lan == null)
                {
                    GameObject lanGo = Instantiate(lan2DPrefab);
                    lanGo.transform.SetParent(lanParent);
                    LanView2D comLan = lanGo.GetComponent<LanView2D>();
                    comLan.SetTargets(c1.transform, c2.transform, ld);
                    listLan2DViews.Add(comLan);
                }
            }
            else
            {
                notFindLans.Add(ld);
            }
        });
        // One warning covers every unmatched cable.
        if (notFindLans.Count > 0)
        {
            Debug.LogWarning("已经找不到标记，有删除过请检查,并listLanData");
            DebugPanel.LogInfo("已经找不到标记，有删除过请检查,并listLanData");
        }
    }

    private void UpdateLanViews()
    {
        listLan2DViews.ForEach((lan) =>
        {
            // A destroyed view compares equal to null in Unity and is logged rather than updated.
            if (lan != null)
            {
                lan.UpdateLanView();
            }
            else
            {
                Debug.LogWarning("综合地图里，二维线缆没有删除");
            }
        });
    }
    private void OnLanView2DClick(LanView2D lvd)
    {
        // Only one cable view stays highlighted at a time.
        if (_lvd != null)
            _lvd.LightOff();    //取消上次点击状态
        _lvd = lvd;
        _lvd.LighterOn();
        isShow = true;
        LinksPanel linksPanel = SingletonMonoBehaviour<LinksPanel>.Instance;
        // The links panel shows the cable's data, and closing it turns the highlight off.
        linksPanel.Show(_lvd.LD, () =>
        {
            _lvd.LightOff();
        });
    }
}
/// <summary>
/// Serialized with JsonUtility. This JSON is what the server stores as MetaData and what
/// LoadMarksData reads back.
/// </summary>
[System.Serializable]
public class WorldMapData
{
    public bool isSuccess;
    public string title;
    public RoleUser user;
    public int mapIndex;//该地图的index
    public List<AreaMarkData> marks;

    /// <summary>
    /// Stays -1 in JSON written by SaveMarksData, and LoadMarksData replaces it from the server
    /// record.
    /// </summary>
    public int mapId = -1; //该地图的编号，如1，2，3，4，
    public string sn = string.Empty;  //该地图文件的标识编号
}
