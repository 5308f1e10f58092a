/*
 * Draggable area marker on the 2D map that holds an AreaMarkData record and serves as an IVo for
 * lists and tips. A precise left click either asks the user to save pending map edits, or loads
 * the area's level additively and records it as the current area in VRController. A right click
 * opens the marker's controls for renaming or deleting. Dragging moves the marker and asks
 * ancestors to redraw links at each step; on release it marks the map as changed and saves after a
 * short delay. GetData copies the current local position into the record before returning it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAreaElement : PreciseClickMonoBehaviour, IVo, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Written into VRController.currMapScene on every click.
    /// </summary>
    public MapScene scene = MapScene.MainScene;
    /// <summary>
    /// Title from the last SetData call; ReTitle appends random numbers to it.
    /// </summary>
    private string baseTitle = string.Empty;

    [SerializeField] private AreaMarkData markData;

    public bool enableTip;

    public GameObject controls;

    /// <summary>
    /// Computed in DoDel and read later by the confirm callback.
    /// </summary>
    bool canDel = false;

    void Start()
    {
        // The controls menu starts hidden; a right click is what shows it.
        controls.SetActive(false);
    }

    public string GetSN()
    {
        return markData.sn;
    }

    public string GetLabel()
    {
        return markData.title;
    }

    public string GetThumb()
    {
        return markData.levelThumbPath;
    }

    public GameObject GetPrefab()
    {
        return null;
    }

    /// <summary>
    /// Saves the marks 0.1 seconds after being started rather than at once.
    /// </summary>
    IEnumerator LetDataToSave()
    {
        yield return new WaitForSeconds(0.1f);
        HomeMapViewer.Instance.SaveMarks();
    }
    protected override void OnPreciseClickHandler(PointerEventData eventData)
    {
        // The scene is set before the base handler and before the click branches, so a right click
        // also changes the current map scene.
        SingletonMonoBehaviour<VRController>.Instance.currMapScene = scene;

        base.OnPreciseClickHandler(eventData);

        // Right click hides any tooltip, shows this marker's controls and asks ancestors to
        // FocusIt; no level is loaded.
        if (eventData.IsMouseRightButton())
        {
            Toaster.TipOff();
            controls.SetActive(true);
            SendMessageUpwards("FocusIt", this, SendMessageOptions.DontRequireReceiver);
            return;
        }

        // With unsaved changes and no map name, confirming the prompt only saves; the level is not
        // loaded, and the user must click again.
        if (HomeMapViewer.MapDataChanged && !HomeMapViewer.Instance.HasMapName())//如果之前地图被修改了，但是没有保存
        {
            AlertPanel.Instance.Confirm("地图还没有保存，请先保存数据！", (value) =>
            {
                StartCoroutine(LetDataToSave());
            }, () => { });
        }
        else
        {
            // An empty levelName stops here with a log message, and nothing is loaded.
            if (string.IsNullOrEmpty(markData.levelName))
            {
                DebugPanel.LogInfo("地图名不能为空");
                return;
            }
            SingletonMonoBehaviour<VRController>.Instance.LoadLevelAddtive(markData.levelName);
            SingletonMonoBehaviour<UIController>.Instance.ShowPanelMap(false);
            SingletonMonoBehaviour<UIController>.Instance.AddMapTitleSub(GetLabel());
            //选中区域地图
            VRController.AreaMapSN = GetData().sn;
            VRController.AreaMapName = GetData().GetLabel();
            VRController.AreaMapLevelName = GetData().levelName;
        }
    }

    public Sprite GetThumbSprite()
    {
        return null;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // The tip shows only when the entered object itself carries UIAreaElement and tips are
        // enabled; otherwise any open tip is hidden.
        var c = eventData.pointerEnter.GetComponent<UIAreaElement>();
        if (c != null && enableTip)
        {
            Toaster.Tip(eventData, markData.title, GetThumb());
        }
        else
        {
            Toaster.TipOff();
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        Toaster.TipOff();

    }
    public void GenerateSN()
    {
        markData.sn = Guid.NewGuid().ToString();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The drag handlers set the position straight to the pointer's screen position, with no
        // grab offset, so the marker jumps under the cursor.
        transform.position = eventData.position;

    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
        // UpdateLanViews is sent at every drag step so connected lines follow the marker; a
        // missing receiver is ignored.
        SendMessageUpwards("UpdateLanViews", SendMessageOptions.DontRequireReceiver);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
        SendMessageUpwards("UpdateLanViews", SendMessageOptions.DontRequireReceiver);
        // Flags unsaved changes and schedules the delayed save after the drop.
        HomeMapViewer.MapDataChanged = true;
        StartCoroutine(LetDataToSave());
    }

    public void SetData(SubMenu data)
    {
        this.baseTitle = data.title;
        //这里需要重新赋值
        markData.title = data.title;
        markData.iconType = data.iconType;
        markData.levelThumbPath = data.levelThumbPath;
        markData.levelName = data.levelName;
        markData.iconColor = data.iconColor;
        markData.sn = data.sn;
        var icons = GetIcons();
        if (icons != null)
        {
            // The icon list is chosen by shape (iconType) and indexed by iconColor's integer
            // value, e.g. value 2 picks the third sprite; an unknown shape leaves the sprite as it
            // is.
            GetComponent<Image>().sprite = icons[(int)data.iconColor];
        }
    }

    /// <summary>
    /// 把名字加工，使其跟别的不一样，这里不去检查名字是否重复，在应用需要的时候去检查
    /// </summary>
    /// <param name="listMarks">List marks.</param>
    public void ReTitle(List<UIAreaElement> listMarks)
    {
        markData.title = GetNewTitle(listMarks);

    }
    private string GetNewTitle(List<UIAreaElement> listMarks)
    {
        // Appends a random number from 1 to 999 to baseTitle and tries again, recursively, while
        // any marker already has that title, e.g. "Area" may become "Area417".
        string newTitle = this.baseTitle + UnityEngine.Random.Range(1, 1000);
        var newMark = listMarks.Find((ele) =>
        {
            return ele.GetData().title == newTitle;
        });
        if (newMark != null)
        {
            return GetNewTitle(listMarks);
        }
        return newTitle;
    }

    public AreaMarkData GetData()
    {
        markData.pos = transform.localPosition;
        return markData;
    }

    private List<Sprite> GetIcons()
    {
        var drawer = SingletonMonoBehaviour<DrawHelper>.Instance;
        List<Sprite> icons = null;
        switch (markData.iconType)
        {
            case AreaIconType.Circle: icons = drawer.iconsCircle; break;
            case AreaIconType.Square: icons = drawer.iconsSquare; break;
            case AreaIconType.Pentagon: icons = drawer.iconsPentagon; break;
            default: break;
        }
        return icons;
    }
    public void SetColorIcon(AreaIconColorType colorType)
    {
        var icons = GetIcons();
        if (icons != null)
        {
            GetComponent<Image>().sprite = icons[(int)colorType];
        }
    }

    bool HasName(string theName)
    {
        // Compares against the GetData().title of every marker HomeMapViewer lists, this one
        // included.
        var mark = HomeMapViewer.Instance.listMarks.Find((ele) => { return ele.GetData().title == theName; });
        return mark != null;
    }
    public void DoChangeName()
    {
        SingletonMonoBehaviour<AlertPanel>.Instance.ChangeName("更改名字：",
               (value) =>
               {
                   // Unchanged or empty names are ignored. The controls close afterwards in every
                   // case except a taken name, which returns early and leaves them open.
                   if (markData.title != value && !string.IsNullOrEmpty(value))
                   {
                       AlertPanel.NameValid = !HasName(value);
                       if (!AlertPanel.NameValid)
                       {
                           Toaster.Toast("该名字已存在！");
                           return;
                       }
                       markData.title = value;
                       HomeMapViewer.MapDataChanged = true;
                       // The new name is copied to every link whose endpoint refers to this area's
                       // SN, on either side, and connections are flagged as changed.
                       SingletonMonoBehaviour<VRController>.Instance.listLanData.ForEach(lan =>
                       {
                           if (lan.c1Meta.AreaMapSN == markData.GetSN())
                           {
                               lan.c1Meta.AreaMapName = markData.title;
                               VRController.ConnectionsChanged = true;
                           }
                           if (lan.c2Meta.AreaMapSN == markData.GetSN())
                           {
                               lan.c2Meta.AreaMapName = markData.title;
                               VRController.ConnectionsChanged = true;
                           }
                       });
                   }

                   controls.SetActive(false);
               },
               () => { }, markData.title);
    }

    public void DoDel()
    {
        // A marker that still has a link cannot be deleted; the same confirm dialog then only
        // shows the reason and closes the controls.
        canDel = !SingletonMonoBehaviour<UIController>.Instance.IsMarkHasLan(this);
        string tip = canDel ? "确定删除？" : "该区域有连接存在，不能删除！请先删除连接。";
        SingletonMonoBehaviour<AlertPanel>.Instance.Confirm(tip, (value) =>
        {
            controls.SetActive(false);
            if (canDel)
            {
                HomeMapViewer.Instance.DelMark(this);
            }
        },
        () => { });
    }

    public void HideMenu()
    {
        controls.SetActive(false);
    }
}
