/*
 * Clickable building in the 3D map. It highlights itself, shows its name as a hover tip, and
 * anchors marker objects above its roof. A left click lists the building's rooms through Toaster.
 * A right click opens LinksPanel for its sn; picking a link there highlights the buildings at
 * either end that belong to the current area. Either click records this building as current in
 * BuildName, DrawHelper.BuildSN and VRController. If topPos is not assigned, Start creates it, and
 * it becomes the parent for the device tip and the signal-range objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using HighlightingSystem;

[RequireComponent(typeof(BoxCollider))]
public class UIBuildElement : PreciseClickMonoBehaviour, IVo, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Static, so it holds the label of the last clicked building for all instances;
    /// OptionMenuRoomLinks puts it in front of room titles.
    /// </summary>
    [HideInInspector] public static string BuildName = string.Empty;

    public string sn;
    public string title;

    public GameObject topPos;

    Highlighter _lighter;

    public List<RoomItem> buildItems;
    GameObject hasDevicesTip;

    /// <summary>
    /// Once set, later calls to CreateSingleRange do nothing.
    /// </summary>
    bool singleRangeBuild = false;

    void Start()
    {
        if (_lighter == null)
        {
            _lighter = gameObject.AddComponent<Highlighter>();
        }
        if (topPos == null)
        {
            var boxCollider = GetComponent<BoxCollider>();
            topPos = new GameObject();
            topPos.transform.SetParent(transform);
            topPos.name = "topPos";
            // By default topPos sits the collider's z size plus 0.5 above the building, e.g. a
            // size of 4 gives 4.5; with TipAlighY the y size plus 0.1 is used instead.
            var topHeight = boxCollider.size.z + .5f;
            if (Scene3DMap.TipAlighY)
            {
                topHeight = boxCollider.size.y + .1f;
            }
            topPos.transform.position = transform.position + new Vector3(0, topHeight, 0);
        }
    }
    public string GetLabel()
    {
        return title;
    }

    public string GetThumb()
    {
        return string.Empty;
    }

    public GameObject GetPrefab()
    {
        return null;
    }

    protected override void OnPreciseClickHandler(PointerEventData eventData)
    {
        base.OnPreciseClickHandler(eventData);
        SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = this.gameObject;
        //房屋小物件列表数据
        List<IVo> datas = new List<IVo>();
        // The room list is built before the branch, but only the left-click path uses it.
        buildItems.ForEach((RoomItem ele) => { datas.Add(ele); });

        if (eventData.IsMouseRightButton())
        {
            SingletonMonoBehaviour<LinksPanel>.Instance.Show(sn,
                 () =>
                 {
                     //关闭时把选中的都解掉
                     SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = null;

                     SingletonMonoBehaviour<DrawHelper>.Instance.OtherHightLights_Off();
                 },
                 ld =>
                 {
                     //选择列表中的一项，高亮其他的点
                     var houses = new List<UIBuildElement>(FindObjectsOfType<UIBuildElement>());

                     // A building lights only when its sn matches a link endpoint and the current
                     // area SN matches that endpoint's area, so a building with the same sn in
                     // another area stays dark.
                     var areaMapSN = VRController.AreaMapSN;

                     // Earlier highlights are cleared before the new set is added.
                     SingletonMonoBehaviour<DrawHelper>.Instance.OtherHightLights_Off();
                     houses.ForEach(delegate (UIBuildElement bd)
                     {
                         if ((bd.sn == ld.c1Meta.BuildSN && areaMapSN == ld.c1Meta.AreaMapSN)
                             || (bd.sn == ld.c2Meta.BuildSN && areaMapSN == ld.c2Meta.AreaMapSN))
                         {
                             SingletonMonoBehaviour<DrawHelper>.Instance.otherHightLightsONed.Add(bd.gameObject);
                         }
                     });
                 });
        }
        else
        {
            Toaster.ShowRoomLinkList(datas);
        }

        Toaster.TipOff();
        BuildName = GetLabel();
        // A chained assignment writes sn to both DrawHelper.BuildSN and VRController.BuildSN.
        DrawHelper.BuildSN = VRController.BuildSN = sn;
        VRController.BuildName = title;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        Toaster.Tip(eventData, title, null);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Toaster.TipOff();
    }

    public Sprite GetThumbSprite()
    {
        return null;
    }
    public void CreateHasDevicesTip(GameObject prefab)
    {
        // Only one tip is created per building; later calls are ignored.
        if (hasDevicesTip == null)
        {
            hasDevicesTip = Instantiate(prefab);
            hasDevicesTip.transform.SetParent(topPos.transform);
            hasDevicesTip.transform.position = topPos.transform.position;
            hasDevicesTip.transform.localScale = Vector3.one * Scene3DMap.TipScale;
        }
    }
    public void CreateSingleRange(DevicesDataVo ds, GameObject prefab)
    {
        if (singleRangeBuild == false)
        {
            ds.cabinets.ForEach(ca =>
            {
                // Any pole cabinet marks the building as done, but only poles with power above 10
                // get a range object. It is placed 20 units up in topPos's local space, turned by
                // the cabinet's yaw and scaled by power/100, e.g. power 50 gives scale 0.5.
                if (ca.isPole)
                {
                    singleRangeBuild = true;
                    if (ca.power > 10f)
                    {
                        var ps = Instantiate(prefab);
                        ps.transform.SetParent(topPos.transform);
                        ps.transform.localPosition = Vector3.zero + Vector3.up * 20f;
                        ps.transform.rotation = Quaternion.identity;
                        ps.transform.localEulerAngles = new Vector3(0, ca.yaw, 0);
                        ps.transform.localScale = Vector3.one * (ca.power / 100f);
                    }
                }
            });
        }

    }
}
