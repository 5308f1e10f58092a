/*
 * Base component for placeable scene devices that turns pointer and drag events into placement
 * through the DrawHelper singleton. A press records the time and position and disables scroll zoom
 * and camera follow. A second press within 0.2 s runs the double-click handler. A release within
 * 10 pixels counts as a click: it selects the object and, on the right button, opens the property
 * panel. Begin drag saves the position for rollback and registers the object with DrawHelper. Each
 * drag step stores in canMove whether the new spot is valid, and end drag either tweens back to
 * the saved position or calls MoveIt. Titles are kept unique among siblings: the global cabinet
 * list for cabinets, otherwise the parent's childs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using HighlightingSystem;
using DG.Tweening;

/// <summary>
/// 挂载件的基类
/// </summary>
public class AttachBase : MonoBehaviour, ITray, IHighLight, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [HideInInspector]
    /// <summary>
    /// 现在STT号有名字的东西统一用英文
    /// </summary>
    public string label;
    /// <summary>
    /// Chooses the drag path: Cam follows the mouse on a screen plane, PWR goes through DragIns,
    /// and Power and the other types go through MoveOnWorldGrid. It is also copied into
    /// DrawHelper's current type on press and on begin drag.
    /// </summary>
    public ComType attachType = ComType.Board;

    [Space(12)]
    [HideInInspector]
    public List<AttachBase> childs = new List<AttachBase>();
    public List<PlugView> listPlugs = new List<PlugView>();

    public string title;                //用户自定义的名字（中文）
    public string deviceName;           //设备型号名称（中文）
    public string sNumber;  // 唯一ID，一旦生成，就不变啦，就算把包体关掉重开也不变啦
    public ComCategory category;    //组件类型：壳，挂载件等
    public string prefabName;   //预设名称
    public bool isPole;     //标识是否杆子
    public bool isGPS;

    //用于后面连接，指向连接的对象
    public GameObject localExternalLinkTarget;

    /// <summary>
    /// Scratch values for camera drags: the pointer's screen point at the object's depth, and the
    /// world point it maps back to.
    /// </summary>
    private Vector3 currPosition;
    private Vector3 newPosition;

    /// <summary>
    /// Reset to zero on pointer down and on end drag. It is passed to MoveOnWorldGrid for types
    /// other than Power.
    /// </summary>
    protected Vector3 offset = Vector3.zero;        //拖动的差值，只有一开始才设置，
    /// <summary>
    /// Screen position at pointer down. OnPointerUp treats the release as a click only if it is
    /// less than 10 pixels from this.
    /// </summary>
    protected Vector2 lastPointerPos = Vector2.zero;

    /// <summary>
    /// Result of the latest placement test in OnDrag. OnEndDrag rolls back to lastTargetPos when it
    /// is false.
    /// </summary>
    protected bool canMove = true;
    public bool canTouch = true;
    /// <summary>
    /// Time of the last pointer down, shared by double-click detection (0.2 s) and the drag
    /// throttle (0.04 s). The large negative start value means the first press can never count as a
    /// double click.
    /// </summary>
    protected float lastTime = -200000;
    /// <summary>
    /// Only checked for Cam devices; when it is false their OnDrag does nothing.
    /// </summary>
    public bool canDrag = true;

    /// <summary>
    /// Fetched in Start and used by GetBounds and by grid placement while dragging.
    /// </summary>
    protected BoxCollider _collider;

    protected Vector3 lastTargetPos;    // 上一次目标位置，拖动后回退的时候用
    /// <summary>
    /// Seeded from the Y Euler angle in Start, then accumulated by Yaw90 in 90-degree steps, so it
    /// can go past 360 or below 0.
    /// </summary>
    protected float yaw;    // 旋转状态

    /// <summary>
    /// 机柜是否需要半格吸附，防止吸附后点击面板上的摄像头设置关联机柜后导致人物跳动
    /// </summary>
    public bool cabinetNeedSnap;

    [Space(12)]
    /// <summary>
    /// 机柜杆子上有一个供电接口
    /// </summary>
    public PlugView powerPlug;
    [HideInInspector]
    public bool powerIsOn;  //电池开关

    [Space(12)]
    public int slotNumber;  //板卡能挂载的槽位数量
    public int slotNumberResult;

    [HideInInspector]
    public BoxCollider colTray;
    protected Transform tray;   //挂载板子的上面的盒子

    bool isDoubleClick;             //双击时候的提示

    // 高亮相关
    private HighlightingSystem.Highlighter _lighter;

    [Space(12)]
    public string callNumber;      //趋势对象
    public string saveNumber1;
    public string saveNumber2;
    public string saveNumber3;
    public string saveNumber4;
    public string saveNumber5;
    public string saveNumber6;
    public string saveNumber7;
    public string pointName;       //点位名称
    public string ip;

    /// <summary>
    /// While true, OnDrag of a Power device skips grid placement; OnEndDrag clears it.
    /// </summary>
    public bool isBatteryDrag;

    /// <summary>
    /// Caches the collider, clears the cached tray so GetTray searches again, and seeds yaw from
    /// the current rotation.
    /// </summary>
    void Start()
    {
        _collider = this.GetComponent<BoxCollider>();
        this.tray = null;
        this.yaw = this.transform.eulerAngles.y;
    }

    /// <summary>
    /// Assigns a fresh GUID only when sNumber is null or empty, so an id that is already set is
    /// kept.
    /// </summary>
    public virtual void InitSN()
    {
        if (string.IsNullOrEmpty(this.sNumber))
        {
            this.sNumber = Guid.NewGuid().ToString();
        }
    }

    public virtual void InitView()
    {  }

    /// <summary>
    /// Cabinets are compared against the controller's global cabinet list. Every other device is
    /// compared against the childs list of the AttachBase on its transform parent.
    /// </summary>
    private List<AttachBase> GetSiblings()
    {
        if (this is CabinetView)
        {
            return VRController.Instance.listCabinet;
        }
        else
        {
            AttachBase parent = this.transform.parent.GetComponent<AttachBase>();
            return parent.childs;
        }
    }

    /// <summary>
    /// Always produces a randomized variant of the given name, for example Switch becomes
    /// Switch_417, then mirrors it into deviceName.
    /// </summary>
    public void ReTitle(string title)
    {
        List<AttachBase> siblings = this.GetSiblings();
        this.title = GetNewTitle(title, siblings);
        this.deviceName = this.title;
    }

    /// <summary>
    /// 返回当前对象可用的title
    /// </summary>
    /// <param name="title"></param>
    /// <returns></returns>
    private string GetNewTitle(string title, List<AttachBase> targetList)
    {
        // Appends a random suffix from 1 to 999, since the int overload of Random.Range excludes
        // its maximum. It calls itself again whenever a sibling already has that exact title.
        string newTitle = title + "_" + UnityEngine.Random.Range(1, 1000);
        AttachBase find = targetList.Find(ele => { return ele.title == newTitle; });
        if (find != null)
        {
            return GetNewTitle(title, targetList);
        }
        else
        {
            return newTitle;
        }
    }

    /// <summary>
    /// 成功返回true
    /// </summary>
    /// <param name="title"></param>
    /// <returns></returns>
    public bool ChangeTitle(string tTitle)
    {
        // Refuses the name when any sibling already has exactly this title and leaves title
        // unchanged. Unlike ReTitle, this does not touch deviceName.
        List<AttachBase> siblings = this.GetSiblings();
        AttachBase find = siblings.Find(ele => { return ele.title == tTitle; });
        if (find != null)
        {
            return false;
        }
        this.title = tTitle;
        return true;
    }

    public void LighterOn()
    {
    }

    public void LighterOff()
    {
    }

    /// <summary>
    /// Reparents the transform under this object and records its AttachBase in childs, which is the
    /// list GetSiblings returns for the children.
    /// </summary>
    public void AddChild(Transform tran)
    {
        tran.SetParent(this.transform);
        AttachBase child = tran.GetComponent<AttachBase>();
        this.childs.Add(child);
    }

    public void RemoveChild(Transform tran)
    {
    }

    public void ClearChilds()
    { }

    /// <summary>
    /// World bounds of the device's own BoxCollider, which is cached in Start.
    /// </summary>
    public Bounds GetBounds()
    {
        return this._collider.bounds;
    }

    /// <summary>
    /// Behaves like GetTrayBounds: it runs the tray lookup first so colTray is filled before its
    /// bounds are read.
    /// </summary>
    public Bounds GetBounds2()
    {
        GetTray();
        return colTray.bounds;
    }

    /// <summary>
    /// Non-camera devices refresh the work plane, then ignore right-button drags, multi-touch,
    /// rooms that forbid devices and locked movement. Otherwise both branches save the current
    /// position as the rollback point and register this object with DrawHelper as the selected
    /// component being dragged. Only non-camera devices move the work plane onto the parent's
    /// SetupRenderer.
    /// </summary>
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (attachType != ComType.Cam)
        {
            SingletonMonoBehaviour<DrawHelper>.Instance.UpdateWorkPlane();

            //不给右键拖动
            if (eventData.pointerId == DrawHelper.MouseRightButton)
            {
                return;
            }

            if (Input.touchCount >= 2)
                return;

            if (!DrawHelper.CanDevicesPutInCurrRoom)
                return;

            if (SingletonMonoBehaviour<DrawHelper>.Instance == null || VRController.LockMove)
                return;
            this.lastTargetPos = this.transform.position;

            SingletonMonoBehaviour<DrawHelper>.Instance.CurrComType = attachType;
            SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = this.gameObject;

            SingletonMonoBehaviour<DrawHelper>.Instance.IsAttachBaseDraging = true;
            SingletonMonoBehaviour<DrawHelper>.Instance.SetWorkPlaneTo(transform.parent.GetComponent<SetupRenderer>());
        }
        else
        {
            if (!DrawHelper.CanDevicesPutInCurrRoom)
                return;

            if (SingletonMonoBehaviour<DrawHelper>.Instance == null || VRController.LockMove)
                return;
            this.lastTargetPos = this.transform.position;

            SingletonMonoBehaviour<DrawHelper>.Instance.CurrComType = attachType;
            SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = this.gameObject;

            SingletonMonoBehaviour<DrawHelper>.Instance.IsAttachBaseDraging = true;
        }
    }

    /// <summary>
    /// Index 1 turns the object's HighlightableObject constantly green and any other value turns it
    /// red; a null object is ignored.
    /// </summary>
    void ChangeColorTo(int index, GameObject go)
    {
        if (go != null)
        {
            if (index == 1)
            {
                go.GetComponent<HighlightableObject>().ConstantOn(Color.green);
            }
            else 
            {
                go.GetComponent<HighlightableObject>().ConstantOn(Color.red);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The camera follow drag flag is cleared before any early return, so it is reset even for
        // right-button drags or locked movement.
        SingletonMonoBehaviour<CameraFollow>.Instance.isDrag = false;

        //不给右键拖动
        if (eventData.pointerId == DrawHelper.MouseRightButton)
        {
            return;
        }

        if (!DrawHelper.CanDevicesPutInCurrRoom)
            return;

        if (VRController.LockMove)
            return;

        offset = Vector3.zero;
        SingletonMonoBehaviour<DrawHelper>.Instance.IsAttachBaseDraging = false;
        isBatteryDrag = false;

        // 不能移动的时候回退
        if (!this.canMove)
        {
            // The tray is hidden while the object snaps back, and the completion callback shows it
            // again.
            if (this.tray != null)
            {
                this.tray.gameObject.SetActive(false);
            }

            // A 0.001-second DOTween move returns the object to lastTargetPos; the update callback
            // keeps the LAN views following it.
            this.transform.DOMove(this.lastTargetPos, 0.001f)
                .OnUpdate(() =>
                {
                    SingletonMonoBehaviour<DrawHelper>.Instance.isUpdateLans = false;
                    SingletonMonoBehaviour<VRController>.Instance.UpdateLanViews();
                })
                .OnComplete(() =>
                {
                    // canMove is restored before the colour call below, so that call always passes
                    // 1.
                    this.canMove = true;
                    RefreshView();
                    GetTray();
                    // Only for tray-category devices: the tray is re-centred horizontally on the
                    // parent SetupRenderer's middle, keeping its y and z.
                    if (this.category == ComCategory.Tray && this.tray != null)
                    {
                        SetupRenderer sr = transform.parent.GetComponent<SetupRenderer>();
                        Vector3 trayPos = tray.position;
                        trayPos.x = sr.GetHorizontalMiddle().x;
                        tray.position = trayPos;
                        this.tray.gameObject.SetActive(true);
                    }
                    SingletonMonoBehaviour<DrawHelper>.Instance.ChangeColor(this.canMove ? 1 : 0, this.gameObject);
                });
        }
        else
        {
            // Reached when the last placement test passed; the subclass commits the drop in
            // MoveIt, and the base version does nothing.
            this.MoveIt();
        }
        // Marks the device layout as changed on both the rollback path and the commit path.
        VRController.DevicesChanged = true;
    }

    /// <summary>
    /// Refreshes the plane data of this object's own SetupRenderer, if it has one, and then the
    /// shared work plane.
    /// </summary>
    public virtual void RefreshView()
    {
        SetupRenderer sr = this.GetComponent<SetupRenderer>();
        if (sr)
        {
            sr.RefreshPlaneData();
        }
        SingletonMonoBehaviour<DrawHelper>.Instance.UpdateWorkPlane();
    }

    protected virtual void MoveIt()
    {
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // Set before any type check, so camera follow sees a drag even when the step below returns
        // early.
        SingletonMonoBehaviour<CameraFollow>.Instance.isDrag = true;
        if (attachType != ComType.Cam)
        {
            if (attachType != ComType.PWR)
            {
                //不给右键拖动
                if (eventData.pointerId == DrawHelper.MouseRightButton)
                {
                    return;
                }

                if (!DrawHelper.CanDevicesPutInCurrRoom)
                    return;

                if (VRController.LockMove)
                    return;

                // lastTime is updated only on pointer down, so this skips drag steps within 40 ms
                // of the press rather than spacing steps apart.
                if (Time.timeSinceLevelLoad - lastTime < 0.04f)
                    return;

                if (SingletonMonoBehaviour<DrawHelper>.Instance)
                {
                    // Power devices use a zero offset. While isBatteryDrag is set they skip
                    // placement entirely, leaving canMove at its previous value.
                    if (attachType == ComType.Power)
                    {
                        if (!isBatteryDrag)
                        {
                            canMove = SingletonMonoBehaviour<DrawHelper>.Instance.MoveOnWorldGrid(this.transform, this.transform, new Vector3(0, 0, 0), this._collider, false, true, attachType, category, cabinetNeedSnap);
                        }
                    }
                    else
                    {
                        canMove = SingletonMonoBehaviour<DrawHelper>.Instance.MoveOnWorldGrid(this.transform, this.transform, this.offset, this._collider, false, true, attachType, category, cabinetNeedSnap);
                    }
                }
            }
            else {
                // PWR devices skip the right-button, room and lock checks and the throttle, and go
                // straight to DragIns.
                canMove = SingletonMonoBehaviour<DrawHelper>.Instance.DragIns(this.transform, _collider, false, attachType, category); 
            }
        }
        else if (canDrag)
        {
            try
            {
                // The object's screen depth is kept so the mouse position can be projected back to
                // a world point at the same distance from the camera.
                currPosition = Camera.main.WorldToScreenPoint(this.transform.position);
            }
            catch
            {
            }
            currPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, currPosition.z);
            newPosition = Camera.main.ScreenToWorldPoint(currPosition);
            try
            {
                if (SingletonMonoBehaviour<DrawHelper>.Instance.cameraPole != null)
                {
                    // With a camera pole set, the device moves only when the pole's name contains
                    // machineRoom; otherwise the step does nothing.
                    if (SingletonMonoBehaviour<DrawHelper>.Instance.cameraPole.name.Contains("machineRoom"))
                    {
                        //角度仅限机柜内部移动可用
                        if (Mathf.RoundToInt(this.transform.eulerAngles.y) % 180 == 0)
                        {
                            this.transform.position = new Vector3(newPosition.x, newPosition.y, this.transform.position.z);
                            // The position is written before the validity test, so the object
                            // follows the mouse even when canMove turns false.
                            canMove = SingletonMonoBehaviour<DrawHelper>.Instance.IsAbovePlaneValidSpecial(this.transform.position, this.transform);
                            SingletonMonoBehaviour<VRController>.Instance.UpdateLanViews();
                        }
                        else
                        {
                            this.transform.position = new Vector3(this.transform.position.x, newPosition.y, newPosition.z);
                            canMove = SingletonMonoBehaviour<DrawHelper>.Instance.IsAbovePlaneValidSpecial(this.transform.position, this.transform);
                            SingletonMonoBehaviour<VRController>.Instance.UpdateLanViews();
                        }
                    }
                }
                else
                {
                    if (Mathf.RoundToInt(this.transform.eulerAngles.y) % 180 == 0)
                    {
                        this.transform.position = new Vector3(newPosition.x, newPosition.y, this.transform.position.z);
                        canMove = SingletonMonoBehaviour<DrawHelper>.Instance.IsAbovePlaneValidSpecial(this.transform.position, this.transform);
                        SingletonMonoBehaviour<VRController>.Instance.UpdateLanViews();
                    }
                    else
                    {
                        this.transform.position = new Vector3(this.transform.position.x, newPosition.y, newPosition.z);
                        canMove = SingletonMonoBehaviour<DrawHelper>.Instance.IsAbovePlaneValidSpecial(this.transform.position, this.transform);
                        SingletonMonoBehaviour<VRController>.Instance.UpdateLanViews();
                    }
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Each frame, a device that is not DrawHelper's selected object has its highlight component
    /// disabled and its constant highlight switched off.
    /// </summary>
    void Update()
    {
        if (this.gameObject.GetComponent<HighlightableObject>() != null && SingletonMonoBehaviour<DrawHelper>.Instance.currBuildComSelected != this.gameObject)
        {
            this.gameObject.GetComponent<HighlightableObject>().enabled = false;
            this.gameObject.GetComponent<HighlightableObject>().ConstantOff();
        }
    }
    #region IPointerDownHandler, IPointerUpHandler

    public void OnPointerDown(PointerEventData eventData)
    {
        // Example: presses at 3.00 s and 3.15 s are 0.15 s apart, which is under 0.2, so the
        // second one triggers DoubleClickHandler.
        if (Time.timeSinceLevelLoad - lastTime < 0.2f)
        {
            DoubleClickHandler();
        }
        lastTime = Time.timeSinceLevelLoad;

        lastPointerPos = eventData.position;
        SingletonMonoBehaviour<DrawHelper>.Instance.CurrComType = attachType;
        // 表示抓取物体的位置
        offset = Vector3.zero;

        // Scroll zoom and camera follow are turned off for non-right presses so the drag moves the
        // object and not the view; OnPointerUp turns them back on.
        if (!VRController.LockMove && !GameObjectEx.IsMouseRightButton(eventData))
        {
            MouseScrollWheel.SetEnable(false);
            CameraFollow.SetEnable(false);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        SingletonMonoBehaviour<CameraFollow>.Instance.isDrag = false;
        // After a double click the camera controls are not re-enabled here; only the flag is
        // cleared.
        if (!isDoubleClick)
        {
            MouseScrollWheel.SetEnable(true);
            CameraFollow.SetEnable(true);
        }
        else
        {
            isDoubleClick = false;
        }

        // position 就在终点，delta表示最后一瞬间走过去的距离
        // 如果相差过大的话，则说明并不是点击
        Vector2 currPointerPos = eventData.position;
        // Example: down at (100,100) and up at (106,108) are 10 pixels apart, which is not under
        // 10, so the release is not treated as a click.
        if (Vector2.Distance(currPointerPos, lastPointerPos) < 10f)
        {
            if (SingletonMonoBehaviour<DrawHelper>.Instance) {
                SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = this.gameObject;
            }

            // 右击确定弹出属性面板
            if (eventData.IsMouseRightButton())
            {
                SingletonMonoBehaviour<UIController>.Instance.ShowPanelProper(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Sets the flag that OnPointerUp reads and asks the VR controller, if one exists, to centre on
    /// the object. Subclasses can override it.
    /// </summary>
    protected virtual void DoubleClickHandler()
    {
        isDoubleClick = true;
        if (VRController.Instance)
            VRController.Instance.CenterToProp();
    }

    public virtual void OnFocused()
    {
        SingletonMonoBehaviour<DrawHelper>.Instance.UpdateWorkPlane();
    }

    /// <summary>
    /// dir is a multiplier: 1 turns +90 degrees, -1 turns -90 and 2 turns 180, all applied to the
    /// accumulated yaw.
    /// </summary>
    public void Yaw90(int dir)
    {
        yaw += 90.0f * dir;
        this.transform.YawTo(yaw);
    }

    #endregion

    #region ITray
    /// <summary>
    /// Looks up the child named 0036_Tray only while none is cached, and fetches its BoxCollider
    /// once. It returns null when there is no such child.
    /// </summary>
    public Transform GetTray()
    {
        if (tray == null)
            tray = this.transform.FindChild("0036_Tray");
        if (tray != null && colTray == null)
        {
            this.colTray = tray.GetComponent<BoxCollider>();
        }
        return this.tray;
    }

    /// <summary>
    /// Runs the tray lookup so colTray is filled, then returns its world bounds.
    /// </summary>
    public Bounds GetTrayBounds()
    {
        GetTray();
        return this.colTray.bounds;
    }

    #endregion

    #region 添加亮化
    /// <summary>
    /// Adds a Highlighter only once and keeps the reference, so repeated calls do not stack
    /// components.
    /// </summary>
    public void AddLighter()
    {
        if (_lighter == null)
        {
            _lighter = this.gameObject.AddComponent<Highlighter>();
        }
    }
    #endregion
}
