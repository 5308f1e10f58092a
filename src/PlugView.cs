/*
 * Handles connection ports in a 3D scene and a slider panel for pole settings. PlugView sits on
 * each port and responds to pointer events to build a link in stages. A valid first left release
 * calls PlugFirst, which stores the port's corner data and sets the static StartPluging flag.
 * While that flag is on, hovering another port (OnPointerEnter) works out canPlugin and shows the
 * result on the UI follower. Later releases either record middle ports or finish through a
 * PlugFourth variant, which draws the link when canPlugin allows it and then clears the shared
 * slots in VRController and DrawHelper. PoleProperty copies a HoldPole's yaw, pitch and power into
 * three sliders, and its handlers write slider changes back to the pole.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Unity adds a BoxCollider with this component, so the port has a collider that pointer raycasts
/// can hit.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class PlugView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    ///类型形式
    public PwrType pwrtype;
    /// <summary>
    /// OnPointerEnter reads these classification fields when it checks power ports: devices,
    /// dctype, devicesCategory, devicesCate, pwrtype and lineCat. OnPointerUp reads line to send
    /// camera ports to their own branch.
    /// </summary>
    public DevicesType devicestype;
    public Devices devices;
    public batteryType battery;
    public PwrLineType lineCat;
    public lineType line;
    public DCType dctype;
    public DevicesCategory devicesCategory;
    public DevicesCC devicesCate;

    /// <summary>
    /// 是否按下
    /// </summary>
    public bool isDown;
    /// <summary>
    /// Static, so every port shares it. It turns on in PlugFirst and off in CancelPlug and each
    /// PlugFourth variant. Only one link can be in progress at a time, and only while it is on do
    /// releases finish a link and hovers get checked.
    /// </summary>
    public static bool StartPluging = false;

    /// <summary>
    /// Port identity and matching data: sNumber and parentSN identify the port and its owner
    /// device, lanType must equal the current selection, and title and portType feed the power and
    /// same-port checks.
    /// </summary>
    public PlugData data;
    /// <summary>
    /// Set by OnPointerEnter while the pointer is over this port. It is read by the release on the
    /// same port and by the PlugFourth variants, and reset to false after every finish or cancel,
    /// so each link needs a fresh hover.
    /// </summary>
    private bool canPlugin;
    [HideInInspector]
    public bool deleting;
    /// <summary>
    /// When true, a first release on this port is refused with a toast, and hovering it always
    /// leaves canPlugin false.
    /// </summary>
    public bool plugIn;
    /// <summary>
    /// Set to true on every left release that gets past the right-button check. The finishing
    /// branches in OnPointerUp set it back to false on this port, the first plug and the middle
    /// plugs.
    /// </summary>
    public bool isPlugin;
    public Transform layout;
    private void Awake()
    {
        // Awake runs before any Start, so a serial number already exists when other ports compare
        // data.sNumber during hover.
        InitSN();
    }
    private void Start()
    {
        // A parentSN that is already filled in is kept, and no lookup runs.
        if (string.IsNullOrEmpty(data.parentSN))
            StartCoroutine(GetParentSN());
    }
    IEnumerator GetParentSN()
    {
        // The check is repeated after a 0.3-second wait, so a parentSN assigned during the wait is
        // kept. Only an empty value is copied from the parent's AttachBase serial number.
        yield return new WaitForSeconds(0.3f);
        if (string.IsNullOrEmpty(data.parentSN))
        {
            // When the parent has no AttachBase, parentSN stays empty. OnPointerEnter treats two
            // non-power ports with equal empty parentSN values as able to link only if their
            // transform parents differ.
            AttachBase parentAttach = transform.parent.GetComponent<AttachBase>();
            if (parentAttach != null)
                data.parentSN = parentAttach.sNumber;
        }
    }

    public void InitSN()
    {
        // An existing serial number is kept. Only an empty one gets a new GUID string, which gives
        // each port a distinct id for the same-port check in OnPointerEnter.
        if (string.IsNullOrEmpty(data.sNumber))
        {
            data.sNumber = Guid.NewGuid().ToString();
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // When IsMouseRightButton is true, neither isDown nor the lan material changes.
        // Right-button handling happens on release.
        if (eventData.IsMouseRightButton())
        {
            return;
        }
        isDown = true;
        VRController vr = SingletonMonoBehaviour<VRController>.Instance;
        vr.GetLanMaterialBy(data.lanType, GetComponent<PlugView>());
        // For battery ports, the parent AttachBase's isBatteryDrag takes the value of isDown,
        // which is true at this point. This line assumes the parent has an AttachBase.
        if (devicesCategory == DevicesCategory.battery)
        {
            transform.parent.GetComponent<AttachBase>().isBatteryDrag = isDown;
        }
    }

    bool IsMiddleCorner(LanCornerMetaData co)
    {
        // Compares co.DeviceType for exact equality with each name in
        // VRController.middleCornerNames. Find returns null when nothing matches, so the result is
        // false.
        string ele = SingletonMonoBehaviour<VRController>.Instance.middleCornerNames.Find(name => name.Equals(co.DeviceType));
        return ele != null;
    }

    public void OnPointerUp(PointerEventData eventData)
    {

        // isDown is cleared before the button check, so a right release clears it too.
        isDown = false;
        if (eventData.IsMouseRightButton())
        {
            // A right release opens the line lookup and the properties panel for this port and
            // skips all linking logic.
            SingletonMonoBehaviour<Line>.Instance.FindLine(this.gameObject.transform);
            SingletonMonoBehaviour<UIController>.Instance.ShowPanelProper(this.gameObject);
            return;
        }
        // Camera follow and the scroll wheel are turned back on for every left release, before any
        // of the early returns below.
        CameraFollow.SetEnable(true);
        MouseScrollWheel.SetEnable(true);
        // 是连上线
        this.isPlugin = true;
        VRController.DevicesChanged = true;
        VRController vr = SingletonMonoBehaviour<VRController>.Instance;
        // While Accident is open, the release stops here, after the flags above are set but before
        // any corner data changes.
        if (SingletonMonoBehaviour<Accident>.Instance.isOpen)
            return;

        if (!StartPluging)
        {
            // Any leftover corner slots and plug references are wiped before validation, so a
            // refused first click leaves no partial link behind.
            ClearPlugBuffers();
            // The port's lanType must equal the type currently chosen in DrawHelper; for example,
            // a port of another type is refused with a toast.
            if (this.data.lanType != DrawHelper.CurrLanTypeChoosed)
            {
                Toaster.Toast("不能连接，接口不匹配");
                return;
            }
            if (plugIn)
            {//之前连过的并正在连着就不能再连了
                Toaster.Toast("端口已经存在于其他连接");
                return;
            }
            // A middle corner cannot start a link. Its name must match
            // VRController.middleCornerNames, and it is only accepted after a first port has been
            // chosen.
            var co = vr.GetLanCorner(this);
            if (IsMiddleCorner(co))
            {
                Toaster.Toast("无效，这是一个中间端口，请先点击目标端口");
            }
            else
            {
                //首次插入 外部物理接口
                PlugFirst(co);
            }
        }
        else
        {
            // Second and later releases while a link is in progress. The first port's data is in
            // vr.lanC1MetaData.
            var co = vr.GetLanCorner(this);
            //连线中，但按到了本地非center端口
            //不是远端摄像头
            if (!transform.gameObject.name.Contains("UU") && SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug.line != lineType.cam && this.transform.GetComponent<PlugView>().line != lineType.cam)
            {

                if (IsMiddleCorner(co))
                {
                    // Middle ports in the same scene as the first port fill two slots by turns.
                    // When UIController.lineLinkTime is true, this port fills the first middle
                    // slot and the flag turns false. When it is false, this port fills the second
                    // slot and the flag turns true. Both require canPlugin from the hover.
                    if (co.sceneId == vr.lanC1MetaData.sceneId)
                    {
                        if (canPlugin)
                        {

                            if (SingletonMonoBehaviour<UIController>.Instance.lineLinkTime)
                            {
                                vr.lanC1M_MetaData = co.CloneToMiddleCorner();
                                SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug = this;
                                SingletonMonoBehaviour<DrawHelper>.Instance.SetC1MPlug(this);
                                SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);
                                SingletonMonoBehaviour<LanLinkPanel>.Instance.UpdateStatus();
                                SingletonMonoBehaviour<UIController>.Instance.lineLinkTime = false;
                                return;
                            }
                            if (!SingletonMonoBehaviour<UIController>.Instance.lineLinkTime)
                            {
                                if (SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug != null)
                                {
                                    // The two middle ports must belong to different parent
                                    // objects. Picking a second port on the same device only shows
                                    // a toast.
                                    if (SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug.transform.parent != transform.parent)
                                    {
                                        vr.lanC2M_MetaData = co.CloneToMiddleCorner();
                                        SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug = this;
                                        SingletonMonoBehaviour<LanLinkPanel>.Instance.UpdateStatus();
                                        SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);
                                        SingletonMonoBehaviour<UIController>.Instance.lineLinkTime = true;
                                    }
                                    else
                                    {

                                        Toaster.Toast("请选择不同的中间设备");
                                    }
                                }
                                else
                                {
                                    vr.lanC2M_MetaData = co.CloneToMiddleCorner();
                                    SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug = this;
                                    SingletonMonoBehaviour<LanLinkPanel>.Instance.UpdateStatus();
                                    SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);
                                    SingletonMonoBehaviour<UIController>.Instance.lineLinkTime = true;
                                }
                            }
                        }
                    }
                    else if (vr.lanC1M_MetaData == null || string.IsNullOrEmpty(vr.lanC1M_MetaData.sNumber))
                    {
                        Toaster.Toast("中间接口1没连");
                    }
                    else if (canPlugin)
                    {
                        vr.lanC2M_MetaData = co.CloneToMiddleCorner();
                        SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug = this;
                       
                        SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);
                    }
                    // The status panel is refreshed after every middle-port outcome, including
                    // refusals.
                    SingletonMonoBehaviour<LanLinkPanel>.Instance.UpdateStatus();
                }
                else
                {
                    //是外部接口
                    //判断首次插物理接口与第二次插物理接口是否在同一级(Build楼栋，NodeType楼层，Area区域)
                    if (vr.lanC1MetaData.BuildSN == co.BuildSN && vr.lanC1MetaData.BuildName == co.BuildName && vr.lanC1MetaData.AreaMapSN == co.AreaMapSN)
                    {
                            // With no second middle plug, the link goes straight from the first
                            // plug to this port. The isPlugin flags of both ends are cleared
                            // first.
                            if (SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug == null)
                            {//没用中间设备 之前连过的线全释放
                                if (SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug)
                                {
                                    SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug.isPlugin = false;
                                }
                                isPlugin = false;
                                PlugFourth(co);
                            }
                            else
                            {
                                isPlugin = false;
                                if (SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug)
                                {
                                    SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug.isPlugin = false;
                                }

                                if (SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug)
                                {
                                    SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug.isPlugin = false;
                                }

                                if (SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug)
                                {
                                    SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug.isPlugin = false;
                                }
                                // With a middle plug, the four-point overload draws the link
                                // through it, after the isPlugin flags are cleared on every plug
                                // involved.
                                PlugFourth(co, transform, SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug.transform);
                            }
                    }
                    else
                    {
                        // CorssWhat starts as true and turns false when CanCrossLink refuses or,
                        // outside the same limit scene, when a middle slot is empty. For example,
                        // if both middle slots are empty, str collects both messages separated by
                        // a comma and the toast below shows them together.
                        bool CorssWhat = true;
                        string str = string.Empty;
                        if (vr.CanCrossLink(co))
                        {
                            if (IsLinkTheSameLimitScene())
                            {
                                CorssWhat = true;
                            }
                            else
                            {
                                if (vr.lanC1M_MetaData == null || string.IsNullOrEmpty(vr.lanC1M_MetaData.sNumber))
                                {
                                    str = "中间接口1没连";
                                    CorssWhat = false;
                                }
                                if (vr.lanC2M_MetaData == null || string.IsNullOrEmpty(vr.lanC2M_MetaData.sNumber))
                                {
                                    CorssWhat = false;
                                    if (string.IsNullOrEmpty(str))
                                    {
                                        str = "中间接口2没连";
                                    }
                                    else
                                    {
                                        str += ",中间接口2没连";
                                    }

                                }
                            }

                        }
                        else
                        {
                            // The cross-scene refusal text is set only when canPlugin is true.
                            // Otherwise str stays as it was.
                            CorssWhat = false;
                            if (canPlugin)
                            {
                                str = "该接口不能跨场景连线";
                            }
                        }


                        // An allowed cross link goes through the second middle plug when there is
                        // one, and straight to this port when there is none.
                        if (CorssWhat && SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug != null)
                        {
                            PlugFourth(co, transform, SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug.transform);

                        }
                        else if (CorssWhat)
                        {//同一限制场景，没用中间设备 直接连
                            PlugFourth(co);
                        }
                        else
                        {
                            Toaster.Toast(str);
                        }
                    }
                }
            }
            else if (transform.gameObject.name.Contains("UU"))
            {
                // Ports whose name contains "UU" finish as a wireless connection.
                PlugFourthUU(co);
            }
            else
            {
                // Camera ports on the same level can use a middle plug when one is set. Camera
                // ports on any other level link directly, with no CanCrossLink or middle-slot
                // checks.
                if (vr.lanC1MetaData.BuildSN == co.BuildSN && vr.lanC1MetaData.BuildName == co.BuildName && vr.lanC1MetaData.AreaMapSN == co.AreaMapSN)
                {
                        if (SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug == null)
                        {
                            isPlugin = false;
                            PlugFourth(co);
                        }
                        else
                        {
                            isPlugin = false;
                            PlugFourth(co, transform, SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug.transform);
                        }
                }
                else
                {
                    PlugFourth(co);
                }
            }
        }
    }
    bool isNumEnough(int lineNum, int allNum, PlugView pm)
    {
        bool isEnough = true;
        int markNum = 0;
        for (int j = 0; j < allNum; j++)
        {
            if (pm.transform.parent.GetComponentsInChildren<PlugView>()[j].transform.childCount == 0)
            {
                markNum++;
            }
        }
        if (markNum < lineNum)
        {
            isEnough = false;
        }
        return isEnough;
    }
    /// <summary>
    /// Starts a link: stores this corner as the first slot, registers this port as DrawHelper's
    /// first plug, and turns on StartPluging and the UI follower. It also opens LanLinkPanel with
    /// CancelPlug as its cancel action.
    /// </summary>
    void PlugFirst(LanCornerMetaData co)
    {
        SingletonMonoBehaviour<VRController>.Instance.lanC1MetaData = co;
        SingletonMonoBehaviour<DrawHelper>.Instance.SetC1Plug(this);

        StartPluging = true;
        SingletonMonoBehaviour<UIController>.Instance.uiFollower.canFollower = true;
        SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);

        VRController.IsLanLinking = true;
        SingletonMonoBehaviour<LanLinkPanel>.Instance.Show(CancelPlug);
        SingletonMonoBehaviour<LinksPanel>.Instance.HideMe();

        // On the top roof or outside, the current RoomFirstSN is written into the corner's llcSN.
        // IsLinkTheSameLimitScene later compares that value when the second port is not on the
        // roof.
        if (VRController.IsTopRoofOrOutSide)
        {
            co.llcSN = VRController.RoomFirstSN;
        }
    }
    /// <summary>
    /// Passed to LanLinkPanel.Show as its cancel action. It reverses PlugFirst's global flags,
    /// drops this port's canPlugin, and clears every slot.
    /// </summary>
    void CancelPlug()
    {
        StartPluging = false;
        SingletonMonoBehaviour<UIController>.Instance.uiFollower.canFollower = false;
        canPlugin = false;

        VRController.IsLanLinking = false;
        ClearPlugBuffers();
    }
    /// <summary>
    /// Finishes a link through a middle plug. tran is the releasing port and toTran is the second
    /// middle plug. Two views are drawn from toTran, one to tran and one to the first plug, and a
    /// lan is drawn from the first plug to the first middle plug. lanC2MetaData is set first so
    /// these DrawHelper calls can read it, and ClearPlugBuffers at the end sets it back to null.
    /// </summary>
    void PlugFourth(LanCornerMetaData co, Transform tran, Transform toTran)
    {
        StartPluging = false;
        SingletonMonoBehaviour<UIController>.Instance.uiFollower.canFollower = false;
        SingletonMonoBehaviour<VRController>.Instance.lanC2MetaData = co;
        // Only this port's hover result decides whether anything is drawn. If canPlugin is false,
        // the panel closes and the link is dropped.
        if (canPlugin)
        {//接完了
            Transform c1PlugTran = SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug == null ? null : SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug.transform;

            /***********连上线**********/
            Transform c1MPlugTran = SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug == null ? null : SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug.transform;
            SingletonMonoBehaviour<DrawHelper>.Instance.UpdateOrAddLanView(tran, toTran);
            SingletonMonoBehaviour<DrawHelper>.Instance.UpdateOrAddLanView(c1PlugTran, toTran);
            SingletonMonoBehaviour<DrawHelper>.Instance.UpdateOrAddLan(c1PlugTran, c1MPlugTran);
            SingletonMonoBehaviour<LanLinkPanel>.Instance.UpdateStatus();
            SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);
        }
        else
        {//线还没连结束 比如从第二个目标离开 但没回来 则 取消线
            SingletonMonoBehaviour<LanLinkPanel>.Instance.HideMe();
        }
        // The shared ending is the same in all three finishing methods: canPlugin reset,
        // ConnectionsChanged raised, IsLanLinking off, and all slots cleared.
        canPlugin = false;
        VRController.ConnectionsChanged = true;

        VRController.IsLanLinking = false;
        ClearPlugBuffers();
    }

    /// <summary>
    /// Direct finish: one lan view from the first plug to this port, with no middle devices. The
    /// first-plug transform is null when DrawHelper has no first plug.
    /// </summary>
    void PlugFourth(LanCornerMetaData co)
    {
        StartPluging = false;
        SingletonMonoBehaviour<UIController>.Instance.uiFollower.canFollower = false;
        SingletonMonoBehaviour<VRController>.Instance.lanC2MetaData = co;
        if (canPlugin)
        {//接完了
            Transform tran = SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug == null ? null : SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug.transform;
            SingletonMonoBehaviour<DrawHelper>.Instance.UpdateOrAddLanView(tran, this.transform);
            SingletonMonoBehaviour<LanLinkPanel>.Instance.UpdateStatus();
            SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);
        }
        else
        {//线还没连结束 比如从第二个目标离开 但没回来 则 取消线
            SingletonMonoBehaviour<LanLinkPanel>.Instance.HideMe();
        }
        canPlugin = false;
        VRController.ConnectionsChanged = true;

        VRController.IsLanLinking = false;
        ClearPlugBuffers();
    }
    /// <summary>
    /// Same flow as the direct finish, except it adds a wireless connection from the first plug to
    /// this port instead of a lan view.
    /// </summary>
    void PlugFourthUU(LanCornerMetaData co)
    {
        StartPluging = false;
        SingletonMonoBehaviour<UIController>.Instance.uiFollower.canFollower = false;
        SingletonMonoBehaviour<VRController>.Instance.lanC2MetaData = co;
        if (canPlugin)
        {//接完了
            Transform tran = SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug == null ? null : SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug.transform;
            SingletonMonoBehaviour<DrawHelper>.Instance.UpdateOrAddWireslessConnection(tran, this.transform);
            SingletonMonoBehaviour<LanLinkPanel>.Instance.UpdateStatus();
            SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.lanIn);


        }
        else
        {//线还没连结束 比如从第二个目标离开 但没回来 则 取消线
            SingletonMonoBehaviour<LanLinkPanel>.Instance.HideMe();
        }
        canPlugin = false;
        VRController.ConnectionsChanged = true;

        VRController.IsLanLinking = false;
        ClearPlugBuffers();
    }
    /// <summary>
    /// Nulls all four corner slots on VRController and both middle plug references, and calls
    /// DrawHelper.ClearLastPlug. It runs at the start of every first click and at the end of every
    /// finish or cancel.
    /// </summary>
    void ClearPlugBuffers()
    {

        VRController vrCtrl = SingletonMonoBehaviour<VRController>.Instance;
        vrCtrl.lanC1MetaData = null;
        vrCtrl.lanC1M_MetaData = null;
        vrCtrl.lanC2M_MetaData = null;
        vrCtrl.lanC2MetaData = null;
        SingletonMonoBehaviour<DrawHelper>.Instance.ClearLastPlug();
        SingletonMonoBehaviour<DrawHelper>.Instance.c1M_Plug = null;
        SingletonMonoBehaviour<DrawHelper>.Instance.c2M_Plug = null;
    }
    /// <summary>
    /// Decides, while a link is in progress, whether this port can take the pending link. canPlugin
    /// starts as false, type-specific rules may set it, then four vetoes apply in order: plugIn,
    /// same port, world map and lan type. The final value colours the UI follower.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!StartPluging)
        {
            return;
        }
        canPlugin = false;
        UISimpleFollower uiFollower = SingletonMonoBehaviour<UIController>.Instance.uiFollower;
        PlugData lastData = SingletonMonoBehaviour<DrawHelper>.Instance.lastPlugData;
        PlugView cp = SingletonMonoBehaviour<DrawHelper>.Instance.c1Plug;
        Transform lastPlypar = SingletonMonoBehaviour<DrawHelper>.Instance.lastPlugParent;
        // This local points to the same object as the data field.
        PlugData data = this.data;
        PlugView plug = this.transform.GetComponent<PlugView>();

        // The rules below apply only when this is a different port from the last one picked,
        // compared by serial number.
        if (lastData.sNumber != data.sNumber)
        {
            //上一个选中的lan物理接口和这个进入的物理接口不是同一个接口
            if (lastData.parentSN == data.parentSN && lastData.lanType != LanType.PWR && data.lanType != LanType.PWR)
            {//电力类和网络类不同时判断       
                //上一个选中的lan物理接口和这个进入的物理接口父设备节点一样
                if (string.IsNullOrEmpty(lastData.parentSN) && lastPlypar != transform.parent && lastData.lanType == data.lanType)
                {
                    canPlugin = true;
                }

                // 一样的父设备 比如1号板子上的两个不同端口

            }
            else if (lastData.lanType == LanType.PWR && data.lanType == LanType.PWR)
            {
                // These two refusals hold for now. When either side is in the Power category, the
                // block below can set canPlugin again.
                if (cp == plug)
                {
                    canPlugin = false;
                }
                if (lastData.parentSN == data.parentSN)
                {
                    canPlugin = false;
                }
                if (cp.devicesCategory == DevicesCategory.Power || plug.devicesCategory == DevicesCategory.Power)
                {
                    // Same devices value on both sides: allowed only when the parent serial
                    // numbers differ.
                    if (cp.devices == plug.devices)
                    {
                        if (lastData.parentSN == data.parentSN)
                        {
                            canPlugin = false;
                        }
                        else
                        {
                            canPlugin = true;
                        }
                    }
                    else if (cp.devices == Devices.battery)
                    {
                        // First plug is a battery: this port's title must contain PWR_DC_P or
                        // PWR_DC_AC_N. On a match, CloseDCPowerPerTimes runs on the BatteryLine of
                        // the second child of this port's grandparent.
                        if (data.title.Contains("PWR_DC_P"))
                        {
                            plug.transform.parent.parent.GetChild(1).GetComponent<BatteryLine>().CloseDCPowerPerTimes();
                            canPlugin = true;
                        }
                        else if (data.title.Contains("PWR_DC_AC_N"))
                        {
                            plug.transform.parent.parent.GetChild(1).GetComponent<BatteryLine>().CloseDCPowerPerTimes();
                            canPlugin = true;
                        }
                        else
                        {
                            canPlugin = false;
                        }
                    }
                    else if (cp.devices == Devices.devices)
                    {
                        // First plug is a device that has a DC type: a title with PWR_DC_P or
                        // PWR_DC_N is allowed. A title with neither leaves the earlier value in
                        // place.
                        if (cp.dctype != DCType.NONE)
                        {
                            if (data.title.Contains("PWR_DC_P"))
                            {
                                if (cp.dctype != DCType.NONE)
                                {
                                    canPlugin = true;
                                }
                                else
                                {
                                    canPlugin = false;
                                }

                            }
                            else if (data.title.Contains("PWR_DC_N"))
                            {
                                if (cp.dctype != DCType.NONE)
                                {
                                    canPlugin = true;
                                }
                                else
                                {
                                    canPlugin = false;
                                }

                            }
                        }
                        else if (cp.dctype == DCType.NONE && plug.dctype == DCType.NONE)
                        {
                            canPlugin = true;
                        }
                        else
                        {
                            canPlugin = false;
                        }
                    }
                    else if (plug.devices == Devices.battery)
                    {
                        // Mirror of the battery rule with the roles swapped: the first plug's
                        // title is checked, and the first plug's BatteryLine is closed.
                        if (lastData.title.Contains("PWR_DC_P"))
                        {
                            cp.transform.parent.parent.GetChild(1).GetComponent<BatteryLine>().CloseDCPowerPerTimes();
                            canPlugin = true;
                        }
                        else if (lastData.title.Contains("PWR_DC_AC_N"))
                        {
                            cp.transform.parent.parent.GetChild(1).GetComponent<BatteryLine>().CloseDCPowerPerTimes();
                            canPlugin = true;
                        }
                        else
                        {
                            canPlugin = false;
                        }
                    }
                    else if (plug.devices == Devices.devices)
                    {
                        if (cp.dctype != DCType.NONE)
                        {
                            if (lastData.title.Contains("PWR_DC_P"))
                            {
                                // For this case the outer test reads the first plug's dctype, and
                                // the inner tests read this port's dctype.
                                if (plug.dctype != DCType.NONE)
                                {
                                    canPlugin = true;
                                }
                                else
                                {
                                    canPlugin = false;
                                }
                            }
                            else if (lastData.title.Contains("PWR_DC_N"))
                            {
                                if (plug.dctype != DCType.NONE)
                                {
                                    canPlugin = true;
                                }
                                else
                                {
                                    canPlugin = false;
                                }
                            }
                        }
                        else if (cp.dctype == DCType.NONE && plug.dctype == DCType.NONE)
                        {
                            canPlugin = true;
                        }
                        else
                        {
                            canPlugin = false;
                        }
                    }
                    else
                    {
                        //电源对设备 电源属于DevicesCategory.Power，  设备对设备 不用过来吧
                        if (cp.lineCat == plug.lineCat)
                        {
                            canPlugin = true;
                        }
                        else
                        {
                            canPlugin = false;
                        }
                    }
                }
                else
                {

                    // First plug is an AC port whose title contains PWR_DC_AC: it can link to
                    // another port under the same grandparent. Under a different grandparent, a
                    // port whose title also contains PWR_DC_AC is refused.
                    if (lastData.title.Contains("PWR_DC_AC") && cp.pwrtype == PwrType.PWRAC)
                    {
                        if (cp.transform.parent.parent == plug.transform.parent.parent)
                        {
                            if (cp == plug)
                            {
                                canPlugin = false;
                            }
                            else
                            {
                                canPlugin = true;
                            }
                        }
                        else if (cp.transform.parent.parent != plug.transform.parent.parent && data.title.Contains("PWR_DC_AC"))
                        {
                            canPlugin = false;
                        }
                    }

                    else if (cp.devicesCate == DevicesCC.DeviceCCP || plug.devicesCate == DevicesCC.DeviceCCP)
                    {
                        //这里只有交流和直流判断 电源正负不判断
                        if (cp.GetComponent<PlugView>().pwrtype == PwrType.PWRD || plug.GetComponent<PlugView>().pwrtype == PwrType.PWRD)
                        {
                            if (cp.GetComponent<PlugView>().pwrtype == PwrType.PWRD)
                            {
                                ////对端是交流端口
                                if (plug.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
                                {
                                    canPlugin = true;
                                }
                                else
                                {
                                    canPlugin = false;
                                }
                            }
                            else if (plug.GetComponent<PlugView>().pwrtype == PwrType.PWRD)
                            {
                                ////对端是交流端口
                                if (cp.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
                                {
                                    canPlugin = true;
                                }
                                else
                                {
                                    canPlugin = false;
                                }
                            }
                        }
                        else if (cp.devices == Devices.ups || plug.devices == Devices.ups)
                        {
                            if (cp.devices == Devices.ups)
                            {
                                if (plug.devices == Devices.devices)
                                {
                                    canPlugin = false;
                                }
                            }
                            else if (plug.devices == Devices.ups)
                            {
                                if (cp.devices == Devices.devices)
                                {
                                    canPlugin = false;
                                }
                            }



                        }

                    }
                }
            }
            else
            {
                // Reached for non-power ports with different parent serial numbers, or when only
                // one side is power: matching lanType allows the link.
                if (lastData.lanType == data.lanType)
                {
                    canPlugin = true;
                    uiFollower.IsStatusOK = true;
                }

            }
            // A port that is already plugged in never accepts, whatever the rules above decided.
            if (plugIn)
            {
                canPlugin = false;
            }

        }
        else if (lastData.sNumber == data.sNumber && lastData.portType == data.portType)
        {
            canPlugin = false;
        }

        // The first port must come from the world map that is loaded now. Otherwise the link is
        // refused and a debug message is logged.
        if (SingletonMonoBehaviour<VRController>.Instance.lanC1MetaData.WorldMapSN != VRController.WorldMapSN)
        {
            canPlugin = false;
            DebugPanel.LogInfo("必须是同一张综合地图!");
        }


        //电力类与网络类判断
        if (DrawHelper.CurrLanTypeChoosed != data.lanType)
        {
            canPlugin = false;
        }

        // The follower takes the final result. OnPointerExit sets it back to OK.
        uiFollower.IsStatusOK = canPlugin;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        // Runs whether or not a link is in progress, so the follower always goes back to OK when
        // the pointer leaves.
        SingletonMonoBehaviour<UIController>.Instance.uiFollower.IsStatusOK = true;
    }
    /// <summary>
    /// 是否能链接一级线到二级线
    /// </summary>
    /// <returns></returns>
    bool IsLinkTheSameLimitScene()
    {
        LanCornerMetaData lanData = SingletonMonoBehaviour<VRController>.Instance.lanC1MetaData;
        if (VRController.IsTopRoofOrOutSide)
        {
            if (lanData.RoomFirstSN == VRController.RoomFirstSN)
            {
                return true;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(lanData.llcSN) && lanData.llcSN == VRController.RoomFirstSN)
            {
                return true;
            }
        }
        return false;
    }
}
/// <summary>
/// Panel that edits a HoldPole through three sliders. Show must run before any slider handler,
/// because HideMe and Start leave _pole null, and every handler writes to it.
/// </summary>
public class PoleProperty : MonoBehaviour
{
    public Slider sliderYaw;
    public Slider sliderPitch;
    public Slider sliderPower;

    void Start()
    {
        // Hiding in Start means the panel appears only through Show.
        HideMe();
    }

    private HoldPole _pole;
    public void HideMe()
    {
        _pole = null;
        gameObject.SetActive(false);
    }

    public void Show(AttachBase ab)
    {
        // The pole is taken from the DeviceItemView_prefab on the given object. The sliders then
        // take its current values, and the sibling close button is enabled.
        _pole = ab.GetComponent<DeviceItemView_prefab>().pole;
        gameObject.SetActive(true);
        sliderYaw.value = _pole.yaw;
        sliderPitch.value = _pole.pitch;
        sliderPower.value = _pole.power;
        this.transform.parent.Find("btnclose").gameObject.SetActive(true);
    }

    public void OnYawChange(float value)
    {
        // Each handler writes one value, marks devices as changed, and recomputes the current
        // room's signal range. Pitch goes through SetPolePitch instead of a direct field write.
        _pole.yaw = value;
        VRController.DevicesChanged = true;
        DrawHelper.UpdateCurrRoomSignalRange();
    }
    public void OnPitchChange(float value)
    {
        _pole.SetPolePitch(value);
        VRController.DevicesChanged = true;
        DrawHelper.UpdateCurrRoomSignalRange();
    }
    public void OnPowerChange(float value)
    {
        _pole.power = value;
        VRController.DevicesChanged = true;
        DrawHelper.UpdateCurrRoomSignalRange();
    }
    
}
