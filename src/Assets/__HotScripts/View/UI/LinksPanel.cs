/*
 * Lists the links related to a link, a building, a cabinet, a device or a board by filtering
 * VRController's listLanData with a separate rule for each entry point. Each Show variant saves
 * its arguments and an ECheckLanFrom value, opens innerPanel, passes the matches to SimpleList and
 * keeps them in result. Clicking an item fills the LinkLinks detail view and passes the link to
 * the caller. Deleting removes the link data, redraws the lines and calls UpdateStatus, which
 * reruns the same Show variant from the saved arguments. HideMe clears that saved state and
 * invokes the close callback.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LinksPanel : SingletonMonoBehaviour<LinksPanel> {
    /// <summary>
    /// Static, so other code can read it without the instance; only the link-based Show sets it
    /// true, and every other Show sets it false.
    /// </summary>
    public static bool IsHomeView = true;

    public Text title;
    public GameObject innerPanel;
    public SimpleList list;
    [Space(12)]
    public LinkLinks links;

    private UnityAction _closeFn;
    private UnityAction<LanData> _itemClick;

    private string _buildSN;
    /// <summary>
    /// This one key serves the cabinet, device and board views alike; lanFrom decides which of them
    /// UpdateStatus replays with it.
    /// </summary>
    private string _deviceSN;
    private LanData _lan;


    /// <summary>
    /// the links result..
    /// </summary>
    public List<LanData> result = new List<LanData>();

    private bool isShow = true;


    // Use this for initialization
    void Start() {
        // Starts with the panel closed and no saved query.
        HideMe();
    }

    /// <summary>
    /// 显示homeview下与此连接相关的所有连接
    /// </summary>
    public void Show(LanData lan, UnityAction closeFn) {
        // A null link leaves the panel and all saved state untouched.
        if(lan == null) {
            return;
        }

        autoSaveWhenDelete = true;
        IsHomeView = true;
        this.lanFrom = ECheckLanFrom.HomeView;
        this._lan = lan;
        this._closeFn = closeFn;
        innerPanel.SetActive(true);

        var linkList = SingletonMonoBehaviour<VRController>.Instance.listLanData.FindAll(ln => {
            // Same-scene links match side by side, ln.c1 against lan.c1 and ln.c2 against lan.c2,
            // on area map or cabinet, or match if external. For example, if lan.c1Meta.CabinetSN
            // is "A", a same-scene ln whose c1Meta.CabinetSN is "A" is kept, but one with "A" only
            // on c2Meta is kept only if another term matches.
            if(ln.c1Meta.sceneId == ln.c2Meta.sceneId) {
                return ln.c1Meta.AreaMapSN == lan.c1Meta.AreaMapSN || ln.c2Meta.AreaMapSN == lan.c2Meta.AreaMapSN
                                    || ln.isExternalLan
                                    || ln.c1Meta.CabinetSN == lan.c1Meta.CabinetSN || ln.c2Meta.CabinetSN == lan.c2Meta.CabinetSN;
            } else {
                // A cross-scene link is kept only if it is external and both of its ends lie in
                // the same area maps as lan's matching ends.
                return ln.isExternalLan && ln.c1Meta.AreaMapSN == lan.c1Meta.AreaMapSN && ln.c2Meta.AreaMapSN == lan.c2Meta.AreaMapSN;//同一个区域下的两个场景之间的连接符合
            }
        });
        SingletonMonoBehaviour<HomeMapViewer>.Instance.isShow = true;
        list.SetDatas(linkList);
        // result references the filtered list that was passed to SimpleList.
        result = linkList;
    }

    /// <summary>
    /// 显示buildviewd下与此连接相关的所有连接
    /// </summary>
    public void Show(string buildSN, UnityAction closeFn, UnityAction<LanData> itemClick) {
        if(string.IsNullOrEmpty(buildSN)) {
            return;
        }
        autoSaveWhenDelete = false;
        IsHomeView = false;
        this.lanFrom = ECheckLanFrom.BuildView;
        this._buildSN = buildSN;
        this._closeFn = closeFn;
        this._itemClick = itemClick;
        innerPanel.SetActive(true);

        // Only external links qualify, and at least one end must lie in both the current
        // VRController.AreaMapSN and the given building.
        var links = SingletonMonoBehaviour<VRController>.Instance.listLanData.FindAll(ln => {
            return ln.isExternalLan && (
                    (ln.c1Meta.AreaMapSN == VRController.AreaMapSN && ln.c1Meta.BuildSN == buildSN) ||
                    (ln.c2Meta.AreaMapSN == VRController.AreaMapSN && ln.c2Meta.BuildSN == buildSN)
                  );
        });
        SingletonMonoBehaviour<HomeMapViewer>.Instance.isShow = true;
        list.SetDatas(links);
        result = links;
    }


    /// <summary>
    /// 某项被单击的时候
    /// </summary>
    public void OnItemClicked(IVo vo) {
        // The selected link comes from list.currLanSelected rather than from vo, so nothing
        // happens when no row is selected.
        var lan = list.currLanSelected;
        if(lan == null) return;
        links.SetLan(lan);
        // _itemClick is assigned by the building, board, device and cabinet views and cleared by
        // HideMe.
        if(this._itemClick != null) _itemClick(lan);
    }

    public void DelLan() {
        if(list.currLanSelected == null) return;

        // The removal, the line redraw and the list refresh all run inside the confirm callback;
        // cancelling does nothing.
        SingletonMonoBehaviour<AlertPanel>.Instance.Confirm("确定删除连接？", value => {
            // list.currLanSelected is read when the user confirms, not when DelLan was called.
            SingletonMonoBehaviour<VRController>.Instance.RemoveLanData(list.currLanSelected);
            SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView();
            // Replaying the current query drops the removed link from the list; the detail view is
            // hidden because its link is gone.
            UpdateStatus();
            links.HideMe();
        }, () => { });
    }

    public void DelLan(List<LanData> lans) {
        SingletonMonoBehaviour<AlertPanel>.Instance.Confirm("确定删除连接？", value => {
            // Every step runs once per link, so with three links GenerateLansView and UpdateStatus
            // each run three times; an empty list still shows the prompt but changes nothing.
            lans.ForEach(lan => {
                SingletonMonoBehaviour<VRController>.Instance.RemoveLanData(lan);
                SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView();
                UpdateStatus();
                links.HideMe();
            });
        }, () => { });
    }

    private ECheckLanFrom lanFrom;
    private bool autoSaveWhenDelete;

    /// <summary>
    /// 删除连接之后刷新
    /// </summary>
    private void UpdateStatus() {

        // Reruns the last opened Show variant with its saved arguments; after HideMe those are
        // null, so the chosen Show returns early.
        switch(lanFrom) {
            case ECheckLanFrom.HomeView:
                Show(_lan, _closeFn);
                break;
            case ECheckLanFrom.BuildView:
                Show(_buildSN, _closeFn, _itemClick);
                break;
            case ECheckLanFrom.CabinetItem:
                // The cabinet, device and board cases all pass _deviceSN, and lanFrom tells them
                // apart.
                this.ShowByCabinetSN(_deviceSN, _closeFn, _itemClick);
                break;
            case ECheckLanFrom.DeviceItem:
                this.ShowByDeviceSN(_deviceSN, _closeFn, _itemClick);
                break;
            case ECheckLanFrom.BoardItem:
                this.ShowByBoardSN(_deviceSN, _closeFn, _itemClick);
                break;
        }
    }


    public void ShowByBoardSN(string sNumber, UnityAction closeFn, UnityAction<LanData> itemClick) {
        if(string.IsNullOrEmpty(sNumber)) {
            return;
        }

        IsHomeView = false;
        this.lanFrom = ECheckLanFrom.BoardItem;
        autoSaveWhenDelete = false;
        this._deviceSN = sNumber;
        this._closeFn = closeFn;
        this._itemClick = itemClick;
        innerPanel.SetActive(true);

        // Board matches check only the two ends, not the middle corners.
        var links = SingletonMonoBehaviour<VRController>.Instance.listLanData.FindAll(ln => {
            return ln.c1Meta.BoardSN == sNumber || ln.c2Meta.BoardSN == sNumber;
        });
        SingletonMonoBehaviour<HomeMapViewer>.Instance.isShow = true;
        list.SetDatas(links);
        result = links;
    }


    public void ShowByDeviceSN(string sNumber, UnityAction closeFn, UnityAction<LanData> itemClick) {
        if(string.IsNullOrEmpty(sNumber)) {
            return;
        }

        IsHomeView = false;
        this.lanFrom = ECheckLanFrom.DeviceItem;
        autoSaveWhenDelete = false;
        this._deviceSN = sNumber;
        this._closeFn = closeFn;
        this._itemClick = itemClick;
        innerPanel.SetActive(true);

        var links = SingletonMonoBehaviour<VRController>.Instance.listLanData.FindAll(ln => {
            bool isLinked = ln.c1Meta.DeviceSN == sNumber || ln.c2Meta.DeviceSN == sNumber;
            // Middle-corner metadata is consulted only when the link has middle corners; for
            // example, a link whose ends are on other devices but whose c1M_Meta.DeviceSN equals
            // sNumber is still listed.
            if(ln.HasMiddleCorners()) {
                isLinked = isLinked || ln.c1M_Meta.DeviceSN == sNumber || ln.c2M_Meta.DeviceSN == sNumber;
            }
            return isLinked;
        });
        SingletonMonoBehaviour<HomeMapViewer>.Instance.isShow = true;
        list.SetDatas(links);
        result = links;
    }



    public void ShowByCabinetSN(string sNumber, UnityAction closeFn, UnityAction<LanData> itemClick) {
        if(string.IsNullOrEmpty(sNumber)) {
            return;
        }

        IsHomeView = false;
        this.lanFrom = ECheckLanFrom.CabinetItem;
        autoSaveWhenDelete = false;
        this._deviceSN = sNumber;
        this._closeFn = closeFn;
        this._itemClick = itemClick;
        innerPanel.SetActive(true);

        // Same rule as ShowByDeviceSN, comparing CabinetSN instead of DeviceSN.
        var links = SingletonMonoBehaviour<VRController>.Instance.listLanData.FindAll(ln => {
            bool isLinked = ln.c1Meta.CabinetSN == sNumber || ln.c2Meta.CabinetSN == sNumber;
            if(ln.HasMiddleCorners()) {
                isLinked = isLinked || ln.c1M_Meta.CabinetSN == sNumber || ln.c2M_Meta.CabinetSN == sNumber;
            }
            return isLinked;
        });
        SingletonMonoBehaviour<HomeMapViewer>.Instance.isShow = true;
        list.SetDatas(links);
        result = links;
    }


    /// <summary>
    /// 关闭生成的连接等图片
    /// </summary>
    public void HideMe() {
        // Clearing the saved keys means a later UpdateStatus finds no query to replay.
        _lan = null;
        _buildSN = null;
        _deviceSN = null;
        innerPanel.SetActive(false);
        // The close callback runs here and is then dropped, so a second HideMe doesn't call it
        // again.
        if(_closeFn != null) _closeFn();
        links.HideMe();
        _closeFn = null;
        _itemClick = null;
        this.autoSaveWhenDelete = false;
    }
}
