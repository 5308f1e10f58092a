/*
 * Reusable list widget that rebuilds its items from a prefab for several kinds of data: IVo items,
 * submenus flattened from a HomeMenusCfg, device entries, and LanData links. Each rebuild first
 * destroys the existing children, then creates one prefab per entry and hands it its data through
 * ItemRenderBase or SimpleLanItemRenderer, and finally refreshes the EasyLayout. Item clicks reach
 * the list through OnItemClicked or OnLanItemClicked, which relay them to the OnItemClickedHandler
 * event. For links, the chosen LanData is kept in currLanSelected and the event carries null.
 */
using MyLayout;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Serializable so the IVo click event can be wired up in the Inspector.
/// </summary>
[System.Serializable]
public class OnClicked : UnityEvent<IVo> { }

public class SimpleList : MonoBehaviour, IMyList
{

    public GameObject menuItemPrefab;

    public EasyLayout menusContainer;

    public Transform menus;

    [Space(12)] public bool isGrid = false;
    public Vector2 cellSize;

    [Space(12)]
    public OnClicked OnItemClickedHandler;

    /// <summary>
    /// OnLanItemClicked sets this before the click event fires, so handlers read the chosen link
    /// here.
    /// </summary>
    [HideInInspector] public LanData currLanSelected;

    private bool isShow = true;

    void Start()
    {

    }

    /// <summary>
    /// Device entries go under menus rather than menusContainer, and each gets a ShowLanguagePoint
    /// bound to the item's label and title transform.
    /// </summary>
    void AddDevice(IVo ele)
    {
        var itemObj = Instantiate(menuItemPrefab);
        itemObj.transform.SetParent(menus);

        var itemRenderBase = itemObj.GetComponent<ItemRenderBase>();
        itemRenderBase.SetData(ele);
        // Cells are made square, 95% of this list's width per side, e.g. a list 200 wide gives 190
        // by 190 cells; this needs a GridLayoutGroup on the same object.
        transform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(transform.GetComponent<RectTransform>().rect.width * .95f, transform.GetComponent<RectTransform>().rect.width * .95f);
        itemObj.transform.localScale = new Vector3(1, 1, 1);
        itemObj.AddComponent<ShowLanguagePoint>();
        itemObj.GetComponent<ShowLanguagePoint>().SetData(ele.GetLabel(), itemRenderBase.title.transform);
    }
    void AddChild(IVo ele)
    {
        GameObject itemObj = Instantiate(menuItemPrefab);
        itemObj.transform.SetParent(menusContainer.transform);

        // Grid mode gives every item the fixed cellSize; otherwise only the item's width is set,
        // to the container's flexible width.
        if (isGrid)
        {
            UIHelper.SetUISize(itemObj.transform as RectTransform, cellSize);
        }
        else
        {
            UIHelper.SetUIWidth(itemObj.transform as RectTransform, menusContainer.flexibleWidth);
        }
        var itemRenderBase = itemObj.GetComponent<ItemRenderBase>();
        itemRenderBase.SetData(ele);
    }


    public void SetDatas(HomeMenusCfg config)
    {
        List<IVo> vos = new List<IVo>();
        // Flattens every menu's submenus into one list, stamping each submenu with its parent
        // menu's icon type before adding it.
        config.menus.ForEach((menu) => menu.subMenus.ForEach((sub) => { sub.iconType = menu.subMenuIconType; vos.Add(sub); }));
        SetDatas(vos);
    }

    public void SetDatas(List<IVo> vos)
    {
        CGTools.DestroyAllChildren(menusContainer.transform);
        vos.ForEach((IVo ele) => { AddChild(ele); });
        // The layout is refreshed once, after all items are added.
        menusContainer.UpdateLayout();
    }
    public void SetDevice(List<IVo> vos)
    {
        CGTools.DestroyAllChildren(menus.transform);
        vos.ForEach((IVo ele) => { AddDevice(ele); });
    }

    public void OnItemClicked(IVo vo)
    {
        if (OnItemClickedHandler != null)
            OnItemClickedHandler.Invoke(vo);
    }
    public void SetDatas(List<LanData> lans)
    {
        CGTools.DestroyAllChildren(menusContainer.transform);
        lans.ForEach(lan =>
        {
            // Links with an empty sNumber are always listed. A link with a non-empty sNumber is
            // listed only while HomeMapViewer's isShow flag is set, and listing it clears the
            // flag, so at most one such link appears each time the flag is raised.
            if (lan.c1M_Meta.sNumber == string.Empty)
            {
                GameObject itemObj = Instantiate(menuItemPrefab);
                itemObj.transform.SetParent(menusContainer.transform);
                itemObj.GetComponent<SimpleLanItemRenderer>().SetData(lan);
            }
            else if (lan.c1M_Meta.sNumber != string.Empty && HomeMapViewer.Instance.isShow == true)
            {
                GameObject itemObj = Instantiate(menuItemPrefab);
                itemObj.transform.SetParent(menusContainer.transform);
                itemObj.GetComponent<SimpleLanItemRenderer>().SetData(lan);    
                HomeMapViewer.Instance.isShow = false;
            }
        });
        var easyLayout = menusContainer.GetComponent<EasyLayout>();
        easyLayout.UpdateLayout();
        // The container height is taken from the layout's preferred height after the update, so it
        // wraps all the rows.
        UIHelper.SetUIHeight(menusContainer, easyLayout.preferredHeight);
    }
/// 這個是點擊關閉配置菜單時用，防止玩家點擊內網信息面板，一大片內網鏈路被顯示在了背景，預製體上，把預製題刪了
    private void ChargeRay(GameObject item)
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit info;
        if (Physics.Raycast(ray, out info, 200f))
        {
            if (info.transform.name.Contains("NoAttach") && item.transform.GetChild(1).GetComponent<Text>().text.Contains("机柜"))
                Destroy(item);
        }
    }


    /// <summary>
    /// The link is stored first and the handler is then invoked with null, because LanData does not
    /// travel through the IVo event.
    /// </summary>
    public void OnLanItemClicked(LanData lan)
    {
        currLanSelected = lan;
        if (OnItemClickedHandler != null)
            OnItemClickedHandler.Invoke(null);
    }
}
