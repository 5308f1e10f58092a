/*
 * Places 3D build components (cabinets, devices, boards, power units, cameras, installs) by
 * dragging them over a work plane, and draws cable connections between their plug views.
 * TestDrawBuildCom prepares a draw: it hangs a new instance under cursor3D, records CurrComType
 * and chooses the work plane. During the drag, MoveOnWorldGrid or DragIns project the pointer,
 * snap the position, run collision and surface checks, store the verdict in canMove and tint the
 * selection green or red. DrawBuildCom then creates the real component at the cursor if the checks
 * pass. GenerateDevicesView and GenerateLansView rebuild components and connections from loaded
 * data, registering components by serial number in VRController's dictionary and lists, which
 * every stage reads and updates.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using static UIController;
using static VRController;

public class DrawHelper : SingletonMonoBehaviour<DrawHelper>
{
    /// <summary>
    /// The Vector2 is widened to a Vector3 with z set to 0, so this is (-1000000, -1000000, 0).
    /// </summary>
    public static Vector3 FarAway = Vector2.one * -1000000;
    public static bool CanDevicesPutInCurrRoom;
    public static LanType CurrLanTypeChoosed = LanType.ANT;
    public Transform person;
    public Transform personParent;
    public Transform people;
    public Transform fallDownEffect;
    public Transform spark;
    public float lanLineTopPointY = 2.6f;

    [HideInInspector]
    public Camera mainCamera;
    public MeshRenderer baseGrid;
    public Cursor3D cursor3D;
    public List<GameObject> currlightgo;

    [Space(12)]
    public Transform cabinetParent;
    [HideInInspector]
    public Transform devicesParent;
    [HideInInspector]
    public Transform boardsParent;
    public Transform powerParent;
    public Transform insParent;
    public static string BuildSN;
    public Transform PWRParent;
    public LayerMask layerMaskGrid;
    public LayerMask layerMaskAllBuildComs;
    public LayerMask layerAreaValid;
    public LayerMask layerNoattach;
    /// <summary>
    /// Grid step used by RoundToGridCeil: 9.9 gives 9.9/4 = 2.475, which rounds to 2 and yields 8.
    /// </summary>
    public static float BuildRatio = 4.0f;
    /// <summary>
    /// Horizontal snap step for cabinets in MoveOnWorldGrid: x = 1.234 gives 1.234/0.05 = 24.68,
    /// which rounds to 25 and yields 1.25.
    /// </summary>
    public static float gridRightUnit = 0.05f;
    /// <summary>
    /// Depth snap step used by SnapToForwardOnGrid: z = 2.5 gives 2.5/1.8 ≈ 1.39, which rounds to 1
    /// and yields 1.8.
    /// </summary>
    public static float gridForwardUnit = 1.8f;
    public ComType CurrComType;
    public PlugView c1Plug;
    public PlugView c1M_Plug;
    public PlugView c2M_Plug;
    /// <summary>
    /// Snapshot of the first port's data, taken by SetC1Plug; UpdateOrAdd* read it when called with
    /// a null source transform to finish a cross-scene connection.
    /// </summary>
    public PlugData lastPlugData;
    /// <summary>
    /// Snapshot of the middle port's data from SetC1MPlug; UpdateOrAddLan uses it as the second end
    /// of a cross-scene lan.
    /// </summary>
    public PlugData lastMPlugData;
    [HideInInspector]
    public Transform lastPlugParent;


    // 区别左右的作用点
    [Space(12)]
    public Transform leftPoint;
    public Transform rightPoint;
    public Transform leftForwardPoint;
    public Transform externalLanWin;//跨场景连线的窗口....


    [Space(12)]
    public List<Sprite> iconsCircle;
    public List<Sprite> iconsSquare;
    public List<Sprite> iconsPentagon;
    [HideInInspector]
    public Vector3 FlipperAngle = Vector3.zero;

    public bool isMove;

    // 测试TestPoint 
    [Space(12)]
    public bool withTestInfo;
    public Transform testPoint;
    public Transform powerCabinet;
    public GameObject currBuildComSelected;
    /// <summary>
    /// Plane that GetCurrGridPosition raycasts against; it is either the ground plane at the origin
    /// or the plane of currVSetup.
    /// </summary>
    public Plane workPlane;
    /// <summary>
    /// 是否开始绘制元器件
    /// </summary>
    private bool startDrawCom;
    private bool isOnCanvas;
    private Vector3 lastPos;
    public bool isUpdateLans;
    public static int MouseRightButton = -2;
    public bool isOnUI = true;
    public bool canMove = true;

    public bool IsAttachBaseDraging
    {
        get;
        set;
    }
    // Use this for initialization
    void Start()
    {
        // Uses the camera assigned in the Inspector if there is one; otherwise falls back to the
        // camera tagged as main.
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        // Goes through the property setter, so cursor3D starts following the pointer.
        StartDrawCom = true;
        cursor3D.gameObject.SetActive(false);
        // The test point and the cursor mesh are shown only when withTestInfo is set. The cursor
        // object itself stays hidden until IsOnCanvas turns it on.
        testPoint.gameObject.SetActive(withTestInfo);
        cursor3D.GetComponent<MeshRenderer>().enabled = withTestInfo;
        if (leftPoint)
        {
            leftPoint.gameObject.SetActive(withTestInfo);
            rightPoint.gameObject.SetActive(withTestInfo);
        }
        // Starts on the ground plane with no setup selected, so the first drag projects onto y =
        // 0.
        ResetWorkPlaneToGround();

    }


    /// <summary>
    /// Keeps the live plug view, its parent, and a snapshot of its data taken with Clone at this
    /// moment. The snapshot is what later cross-scene lan creation reads.
    /// </summary>
    public void SetC1Plug(PlugView pv)
    {
        this.c1Plug = pv;
        this.lastPlugParent = pv.transform.parent;
        this.lastPlugData = pv.data.Clone();
    }

    /// <summary>
    /// Same as SetC1Plug for the middle port, except that no parent is recorded.
    /// </summary>
    public void SetC1MPlug(PlugView pvm)
    {
        this.c1M_Plug = pvm;
        this.lastMPlugData = pvm.data.Clone();
    }

    /// <summary>
    /// Resets only the first-port fields; c1M_Plug and lastMPlugData keep their values.
    /// </summary>
    public void ClearLastPlug()
    {
        c1Plug = null;
        lastPlugData = null;
        lastPlugParent = null;
    }
    /// <summary>
    /// Moves the base grid back to the origin and builds an upward plane through it. Clearing
    /// currVSetup stops UpdateWorkPlane and MoveOnWorldGrid from using a setup's alignment.
    /// </summary>
    public void ResetWorkPlaneToGround()
    {
        this.baseGrid.transform.position = new Vector3(0, 0, 0);
        workPlane = new Plane(Vector3.up, this.baseGrid.transform.position);
        currVSetup = null;
    }
    public void SetWorkPlaneTo(SetupRenderer setup)
    {
        // An invalid or null setup is ignored, so the previous plane and setup stay active.
        if (setup != null && setup.IsValid())
        {
            this.workPlane = setup.ThePlane;
            this.currVSetup = setup;
        }
    }
    public void setWorkPlanePwr(SteupPwr setup)
    {
        // Sets only the power setup used for slot snapping in MoveOnWorldGrid; the work plane is
        // left unchanged, and null leaves the previous value.
        if (setup != null)
        {
            this.setUpPwr = setup;
        }
    }
    // 更新
    public static void UpdateCurrRoomLanViews()
    {
        // Does nothing until the singleton exists and a room has been assigned.
        if (DrawHelper.Instance != null && DrawHelper.Instance.CurrRoom != null)
        {
            DrawHelper.Instance.CurrRoom.UpdateLanViews();
        }
    }
    public static  void UpdateCurrRoomSignalRange()
    {
        if(DrawHelper.Instance != null && DrawHelper.Instance.CurrRoom != null)
            DrawHelper.Instance.CurrRoom.UpdateSignalRange();
    }
    //更新工作平面
    public void UpdateWorkPlane()
    {
        // Re-reads the plane from the current setup, so the plane follows a setup that has moved
        // since it was selected.
        if (currVSetup)
        {
            this.workPlane = currVSetup.ThePlane;
        }
    }



    public List<Transform> cam = new List<Transform>();

    // other hightLight 
    public List<GameObject> otherHightLightsONed = new List<GameObject>();
    /// <summary>
    /// Empties the tracking list only; the listed objects are not changed here.
    /// </summary>
    public void OtherHightLights_Off()
    {
        otherHightLightsONed.Clear();
    }

    /// <summary>
    /// Setting the selection also clears the highlight list and records the object as cameraPole
    /// when it is tagged CamPole. cameraPole keeps its previous value when the new selection is
    /// null or untagged. The new selection is then tinted green through ChangeColor.
    /// </summary>
    public GameObject CurrBuildComSelected
    {
        get { return this.currBuildComSelected; }
        set
        {
            OtherHightLights_Off();

            this.currBuildComSelected = value;
            if (this.currBuildComSelected != null && this.currBuildComSelected.tag == "CamPole")
            {
                cameraPole = this.currBuildComSelected.transform;
            }
            ChangeColor(1, this.currBuildComSelected);
        }

    }
    /// <summary>
    /// Setup whose plane and alignment rules drive MoveOnWorldGrid; null means the component is
    /// projected onto the ground plane.
    /// </summary>
    public SetupRenderer currVSetup;
    /// <summary>
    /// Power setup whose children 1 to 24 act as snap slots for power components; it is set by
    /// setWorkPlanePwr or by GenerateAttachBase when an accumulator box is loaded.
    /// </summary>
    public SteupPwr setUpPwr;
    /// <summary>
    /// Alignment point from the last setup-based move; DrawBuildCom tweens new devices and boards
    /// to its x and z.
    /// </summary>
    private Vector3 lastAlignPoint;
    // Update is called once per frame
    void Update()
    {
        // Polls pointer press and release every frame to detect clicks on empty space.
        CheckPointerDownStatusChange();
    }

    /// <summary>
    /// Ties drawing mode to the cursor: while drawing, cursor3D follows the pointer, and turning
    /// drawing off removes the preview instance from the cursor.
    /// </summary>
    bool StartDrawCom
    {
        get { return this.startDrawCom; }
        set
        {
            this.startDrawCom = value;
            this.cursor3D.Follow = value;
            if (!value)
            {
                this.cursor3D.ClearChilds();
            }
        }
    }

    /// <summary>
    /// Shows or hides the cursor together with the flag; DrawBuildCom builds only while this is
    /// true.
    /// </summary>
    public bool IsOnCanvas
    {
        get { return isOnCanvas; }
        set
        {
            this.isOnCanvas = value;
            this.cursor3D.gameObject.SetActive(isOnCanvas);
        }
    }

    [HideInInspector] public Scene3DMap currSceneMap;
    [HideInInspector] public SimpleRoom CurrRoom;

    /// <summary>
    /// Only the Segments alignment computes a projected position. A Center room, any other
    /// alignment and a null room leave the cabinet unchanged.
    /// </summary>
    public void CalcProjectPos(CabinetView ca)
    {
        if (CurrRoom == null)
        {
            return;
        }
        if (CurrRoom.alignType == LanViewAlignType.Segments)
        {
            CurrRoom.CalcProjectPosition(ca);
        }
        else if (CurrRoom.alignType == LanViewAlignType.Center)
        {

        }
    }

    public Transform powerCab;
    public Transform ups;
    public Transform powerSource;
    public Transform cameraPole;

    public bool isInstall;//ins 有2种情况：需要安装点上面安装的，可以直接拖到柜子上面的
    private Vector3 currPosition;
    private Vector3 newPosition;
    private Vector3 Offset;
    public bool isHight;

    /// <summary>
    /// 根据屏幕坐标移动物体
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="col"></param>
    public bool DragIns(Transform tran, Collider col, bool fromAttachBase = false,
        ComType type = ComType.Board,
        ComCategory category = ComCategory.Device)
    {
        // Starts optimistic on every call; each branch below may turn canMove false, and types
        // other than ins, Cam and PWR return true unchanged.
        canMove = true;
        if (CurrComType == ComType.ins || CurrComType == ComType.Cam)
        {
            // For an install or camera, the pointer's screen position plus forward*1.5 and plus
            // one on y (subtracting (0,-1,0) adds 1) goes to ScreenToWorldPoint. With mouse
            // (400,300,0) and forward (0,0,1), the input is (400,301,1.5): a point 1.5 units in
            // front of the camera.
            currPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            newPosition = Camera.main.ScreenToWorldPoint(base.transform.forward * 1.5f + currPosition - new Vector3(0, -1, 0));
            if (canMove)
            {
                canMove = IsAbovePlaneValidSpecial(tran.position, tran);
            }
            tran.position = newPosition;
        }
        else if (CurrComType == ComType.PWR)
        {
            currPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            newPosition = Camera.main.ScreenToWorldPoint(base.transform.forward * 1.5f + currPosition - new Vector3(0, -1, 0));
            // A PWR unit slides in the power cabinet's plane: x and y follow the pointer, and z is
            // fixed to the cabinet's z.
            tran.position = new Vector3(newPosition.x, newPosition.y, powerCabinet.transform.position.z);

            // Snaps to any of the first ten slots of rectiPos within 0.05 units; if several are in
            // range, the last one wins. rectiPos needs at least ten children.
            for (int i = 0; i <= 9; i++)
            {
                if (Mathf.Abs(Vector3.Distance(powerCabinet.GetComponent<GetRectiSwitch>().rectiPos.GetChild(i).position, tran.position)) <= 0.05f)
                {
                    tran.position = powerCabinet.GetComponent<GetRectiSwitch>().rectiPos.GetChild(i).position;
                }
            }

            // The dragged object's own collider is excluded so it is not counted as hitting
            // itself.
            GameObject except = col.gameObject;
            canMove = !IsIntersectsOtherDevices(tran, col.bounds, CurrComType, except, category);
            if (canMove)
            {
                canMove = IsAbovePlaneValidSpecial(tran.position, tran);
            }
            // Green while the position is allowed, red when it collides or has no valid surface
            // below.
            ChangeColor(canMove ? 1 : 0, currBuildComSelected);
        }
        return canMove;
    }
    /// <summary>
    /// Tints only objects that carry a DeviceItemView_prefab. Index 1 means green and any other
    /// value means red. The highlight component being enabled is the one on currBuildComSelected,
    /// not necessarily on go.
    /// </summary>
    public void ChangeColor(int index, GameObject go)
    {
        if (go != null)
        {

            if (go.GetComponent<DeviceItemView_prefab>() != null)
            {
                currBuildComSelected.gameObject.GetComponent<HighlightableObject>().enabled = true;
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
    }
    /// <summary>
    /// Vertical snap step: y = 1.2345 gives 123.45 units, which rounds to 123 and yields 1.23.
    /// </summary>
    public static float uUnit = 0.01f;



    public bool MoveOnWorldGrid(Transform dev, Transform tran, Vector3 offset, Collider col, bool addOffset = true, bool fromAttachBase = false,
        ComType type = ComType.Board,
        ComCategory category = ComCategory.Device,
        bool cabinetSnap = false)
    {
        // Reset on every call; the result is the final verdict after projection, snapping,
        // collision and placement checks.
        canMove = true;



        // 多点触控
        if (Input.touchCount < 2)
        {
            // A zero vector from GetCurrGridPosition means the pointer ray missed the plane, which
            // leads to canMove = false in the else branch.
            var p = GetCurrGridPosition();
            this.Offset = offset;
            if (p != Vector3.zero)
            {
                // Subtracting the grab offset keeps the point where the object was picked up under
                // the pointer instead of its pivot.
                var targetPos = p - offset;
                var targetRotation = Quaternion.identity;
                testPoint.position = targetPos;

                // When a setup is active, its plane data is refreshed and CalcPos runs before
                // GetAlignPoint and GetTargetPoint. The align point is saved for DrawBuildCom's
                // tween, and the target is replaced by the setup's aligned point.
                if (currVSetup != null)
                {
                    var b = col.bounds;
                    currVSetup.RefreshPlaneData();
                    currVSetup.CalcPos(b, targetPos);
                    this.lastAlignPoint = currVSetup.GetAlignPoint(false);
                    targetPos = currVSetup.GetTargetPoint(b, targetPos, addOffset);

                    #region 机柜左右
                    // Boards get their height corrected twice in a row, first by the vertical rule
                    // and then by the horizontal one, and the second result is the one kept.
                    if (type == ComType.Board)
                    {
                        targetPos.y = currVSetup.GetYIfDirectionV(b, targetPos);
                        targetPos.y = currVSetup.GetYIfDirectionH(b, targetPos);
                    }
                    #endregion

                    // The component takes the setup's rotation so it lines up with the cabinet or
                    // rack it is being placed in.
                    targetRotation = currVSetup.transform.rotation;


                    // Opening the door of a cabinet under the cursor lets components be placed
                    // inside it.
                    CabinetView cabinet = currVSetup.GetComponent<CabinetView>();
                    if (cabinet != null && cabinet.door != null)
                    {
                        cabinet.door.OpenDoor();
                    }

                }
                if (tran)
                {
                    if (CurrComType == ComType.Cabinet)
                    {
                        // For these components, y is snapped and the target is moved along the
                        // camera-to-target line until it reaches height snappedY + 0.95. With the
                        // camera at (0,10,0) and a target (2,0,4), the factor is (10-0.95)/10 =
                        // 0.905, giving (1.81, 0.95, 3.62).
                        if (dev.GetComponent<CallOfDD>() != null || dev.GetComponent<CallofMeeting>() != null)
                        {
                            
                                float snappedY = Mathf.RoundToInt(targetPos.y / uUnit) * uUnit;
                                targetPos = new Vector3(mainCamera.transform.position.x - (mainCamera.transform.position.x - targetPos.x) * (mainCamera.transform.position.y - 0.95f) / mainCamera.transform.position.y,
                                    (snappedY) + 0.95f,
                                    mainCamera.transform.position.z - (mainCamera.transform.position.z - targetPos.z) * (mainCamera.transform.position.y - 0.95f) / mainCamera.transform.position.y);

                            
                        }
                        else if (cabinetSnap)
                        {
                            float snappedX = Mathf.RoundToInt(targetPos.x / gridRightUnit) * gridRightUnit;
                            float snappedZ = SnapToForwardOnGrid(targetPos);
                            targetPos = new Vector3(snappedX, targetPos.y, snappedZ);
                            VRController.Instance.listCabinet.ForEach(ele =>
                            {
                                if (ele.gameObject != tran.gameObject && ele.cabinetNeedSnap)
                                {
                                    float distance = Vector3.Distance(ele.transform.position, targetPos);

                                    if (distance < 1)
                                    {
                                        // Example: neighbour at x = 3, this cabinet at x = 3.5,
                                        // collider width 0.6. The direction is (1,0,0), so x
                                        // becomes 3 + 0.606 = 3.606. If several neighbours are
                                        // close, the last one in the list decides.
                                        var vect = (tran.position - ele.transform.position).normalized;
                                        targetPos.x = (ele.transform.position + ele.GetComponent<BoxCollider>().size.x * vect * 1.01f).x;
                                    }
                                }
                            });


                        }

                    }
                    else if (CurrComType == ComType.Device)
                    {
                        // Devices snap only their height to the 0.01 step; x and z keep the
                        // setup's aligned values.
                        float snappedY = Mathf.RoundToInt(targetPos.y / uUnit) * uUnit;
                        targetPos = new Vector3(targetPos.x,
                                snappedY,
                                targetPos.z);

                        // SetTray centres the tray part in the setup. The tray then copies the
                        // height of any other tray in the same setup that is within 0.08: a target
                        // y of 1.25 next to a tray at 1.20 differs by 0.05, so it becomes 1.20.
                        if (category == ComCategory.Tray)
                        {
                            this.SetTray(tran);

                            if (currVSetup != null) currVSetup.GetComponent<AttachBase>().childs.ForEach(ele =>
                            {
                                if (ele.gameObject != tran.gameObject && ele.category == ComCategory.Tray)
                                {
                                    var y = Mathf.Abs(ele.transform.position.y - targetPos.y);
                                    if (y < 0.08f)
                                    {
                                        targetPos.y = ele.transform.position.y;
                                    }
                                }
                            });
                        }
                    }
                    else if (CurrComType == ComType.Power)
                    {
                        // With isHight set, a power component is projected along the camera ray to
                        // snappedY + 0.879, like the 0.95 case above. Otherwise only its height is
                        // snapped.
                        if (isHight)
                        {
                            float snappedY = Mathf.RoundToInt(targetPos.y / uUnit) * uUnit;
                            targetPos = new Vector3(mainCamera.transform.position.x - (mainCamera.transform.position.x - targetPos.x) * (mainCamera.transform.position.y - 0.879f) / mainCamera.transform.position.y,
                                (snappedY) + 0.879f,
                                mainCamera.transform.position.z - (mainCamera.transform.position.z - targetPos.z) * (mainCamera.transform.position.y - 0.879f) / mainCamera.transform.position.y);

                        }
                        else
                        {
                            float snappedY = Mathf.RoundToInt(targetPos.y / uUnit) * uUnit;
                            targetPos = new Vector3(targetPos.x, snappedY, targetPos.z);
                        }
                    }


                    // Position and rotation are written only when a transform was passed; the
                    // checks below run either way.
                    tran.position = targetPos;
                    tran.rotation = targetRotation;
                }

                // The collider's own object is excluded from collision only for drags that start
                // from an attach base.
                GameObject except = null;
                if (fromAttachBase)
                {
                    except = col.gameObject;
                }



                // This re-snaps only the local targetPos; tran was already positioned above.
                if (CurrComType == ComType.Power)
                {
                    float snappedY = Mathf.RoundToInt(targetPos.y / uUnit) * uUnit;
                    targetPos = new Vector3(targetPos.x,
                        snappedY, targetPos.z);
                    if (category == ComCategory.Power)
                    {

                        // Power-category components snap to any of setUpPwr's children 1 to 24
                        // within 0.2 units, later slots overriding earlier ones. This requires
                        // setUpPwr to be set and to have at least 25 children. Landing on slot 24
                        // also moves the base grid back to the origin.
                        for (int i = 1; i <= 24; i++)
                        {
                            var distance = Vector3.Distance(setUpPwr.transform.GetChild(i).position, tran.position);
                            if (distance < 0.2f)
                            {
                                tran.position = setUpPwr.transform.GetChild(i).position;
                                if (i == 24)
                                {
                                    baseGrid.transform.position = new Vector3(0, 0, 0);
                                }
                            }

                        }

                    }
                }
                // 设备的碰撞
                canMove = !IsIntersectsOtherDevices(tran, col.bounds, CurrComType, except, category);
                // A board being moved directly refreshes its slot number from its new position. It
                // is then checked against the slot rules in isPositionRight, but only when it has
                // no collision.
                if (tran && tran.GetComponent<AttachBase>())
                {
                    if (tran.GetComponent<AttachBase>().attachType == ComType.Board && canMove)
                    {
                        tran.GetComponent<BoardView>().UpdateSlotNumber();
                        canMove = isPositionRight(tran.GetComponent<BoardView>().prefabName, tran.GetComponent<BoardView>().slotNumber);
                    }
                }
                else
                {
                    // For a board preview on the cursor, the slot comes from the boards parent's
                    // SetupRenderer. If that renderer is missing, slot 0 is used. Slot 0 is a
                    // multiple of 3, so EFS02-type boards pass and Blank or SCB01 boards fail.
                    if (tran && tran.GetComponentInChildren<DeviceItemView_prefab>() && cursor3D.type == ComType.Board && canMove)
                    {
                        SetupRenderer sr = boardsParent.GetComponent<SetupRenderer>();
                        int slotNumber = 0;
                        if (sr)
                        {
                            slotNumber = sr.CalcSlotNumber(cursor3D.transform.position, cursor3D.GetBounds());
                        }
                        else
                        {
                            Debug.LogWarning("Parent SetupRenderer 空了!");
                            DebugPanel.LogInfo("Parent SetupRenderer 空了!");

                        }


                        // The prefab name is cut at the first '(' so a name like "X(Clone)" is
                        // checked as "X".
                        canMove = isPositionRight(cursor3D.GetComponentInChildren<DeviceItemView_prefab>().data.prefab.name.Split('(')[0], slotNumber);
                    }
                }

                // Cabinets and power components also need a valid surface below them, tested only
                // if nothing has failed yet.
                if (CurrComType == ComType.Cabinet || CurrComType == ComType.Power)
                {
                    if (canMove)
                    {
                        canMove = IsAbovePlaneValidSpecial(tran.position, tran);
                    }

                }

                ChangeColor(canMove ? 1 : 0, currBuildComSelected);
            }
            else
            {
                canMove = false;
            }
        }
        // Lan views are refreshed after every move so cables attached to the dragged component
        // follow it.
        isUpdateLans = false;
        VRController.Instance.UpdateLanViews();
        return canMove;
    }
    public void SnapDD(Transform tran, Vector3 targetPos)
    {
        float snappedY = Mathf.RoundToInt(targetPos.y / uUnit) * uUnit;
        targetPos = new Vector3(mainCamera.transform.position.x - (mainCamera.transform.position.x - targetPos.x) * (mainCamera.transform.position.y - 2) / mainCamera.transform.position.y,
            (snappedY) + 2,
            mainCamera.transform.position.z - (mainCamera.transform.position.z - targetPos.z) * (mainCamera.transform.position.y - 2) / mainCamera.transform.position.y);
    }

    /// <summary>
    /// 试图绑定到Tray上
    /// </summary>
    /// <param name="tran"></param>
    /// <returns></returns>
    Transform SetTray(Transform tran)
    {
        Transform tray = null;
        // The tray part comes from the component's ITray; without one, nothing is moved and null
        // is returned.
        ITray itray = tran.GetComponent<ITray>();
        if (itray != null)
        {
            tray = itray.GetTray();
        }
        else
        {
            Debug.LogWarning("没有找到ITray");
        }

        if (tray != null)
        {
            var trayPos = tray.position;
            // Uses the active setup, or the component's parent setup when no setup is active. Only
            // the tray's x is set to the setup's horizontal middle; y and z stay as they were.
            SetupRenderer sr = currVSetup;
            if (currVSetup == null)
            {
                sr = tran.parent.GetComponent<SetupRenderer>();
            }
            if (sr != null)
            {
                trayPos.x = sr.GetHorizontalMiddle().x;
                tray.position = trayPos;
            }
        }
        return tray;
    }

    /// <summary>
    /// Example: z = 4.0 gives 4.0/1.8 ≈ 2.22, which rounds to 2 and yields 3.6.
    /// </summary>
    public static float SnapToForwardOnGrid(Vector3 targetPos)
    {
        return Mathf.RoundToInt(targetPos.z / gridForwardUnit) * gridForwardUnit;
    }


    /// <summary>
    /// 拿到栅格位置
    /// </summary>
    /// <returns></returns>
    public Vector3 GetCurrGridPosition()
    {
        // Screen position of the pointer as CGTools reports it, used for both mouse and touch.
        Vector3 mousePosition = CGTools.GetScreenPosition();

        Ray ray = mainCamera.ScreenPointToRay(mousePosition);
        Vector3 point = Vector3.zero;
        float dis = 0;

        // Power and cabinet drags always reset to the ground plane, which drops any selected
        // setup; other types keep the current plane and only move the grid back to the origin.
        if (CurrComType == ComType.Power || CurrComType == ComType.Cabinet)
        {
            ResetWorkPlaneToGround();
        }
        else
        {
            this.baseGrid.transform.position = new Vector3(0, 0, 0);
        }
        // If the ray is parallel to the plane or the plane is behind the camera, point stays zero,
        // which callers read as a miss.
        if (workPlane.Raycast(ray, out dis))
        {
            point = ray.GetPoint(dis);
        }

        return point;
    }

    /// <summary>
    /// Non-install components join the target through AttachBase.AddChild; if the target has no
    /// AttachBase, the component is left where it is. Installs are simply parented to the target.
    /// </summary>
    void AddAttachTo(Transform tran, Transform targetParent)
    {
        if (CurrComType != ComType.ins)
        {
            AttachBase attachBase = targetParent.GetComponent<AttachBase>();
            if (attachBase != null)
            {
                attachBase.AddChild(tran);
            }
        }
        else
        {
            tran.SetParent(targetParent);
        }

    }
    /// <summary>
    /// 模拟写的碰撞检测
    /// </summary>
    /// <param name="attach"></param>
    /// <returns></returns>
    public bool IsIntersectsOtherDevices(Transform attach,
        Bounds currB,
        ComType theType,
        GameObject except = null,
        ComCategory category = ComCategory.Device)
    {
        // The candidate list depends on the type. Devices, boards and power components check
        // siblings under their parent's AttachBase. PWR also uses the power parent. Cabinets check
        // only cabinet-type entries in listCabinet, and cameras check all of listCabinet. Any
        // other type checks nothing and returns false.
        bool isIntersected = false;

        List<AttachBase> childs = new List<AttachBase>();
        List<BoxCollider> otherCols = new List<BoxCollider>();
        if (theType == ComType.Device)
        {
            childs = devicesParent.GetComponent<AttachBase>().childs;
        }
        else if (theType == ComType.Board)
        {
            // Boards also test the extra colliders stored on the boards parent's item view, in the
            // loop after the candidates.
            childs = boardsParent.GetComponent<AttachBase>().childs;
            otherCols = boardsParent.GetComponent<DeviceItemView_prefab>().otherCols;
        }
        else if (theType == ComType.Cabinet)
        {
            for (int i = 0; i < VRController.Instance.listCabinet.Count; i++)
            {
                if (VRController.Instance.listCabinet[i].attachType == ComType.Cabinet)
                {
                    childs.Add(VRController.Instance.listCabinet[i]);
                }
            }
        }
        else if (theType == ComType.Power)
        {
            childs = powerParent.GetComponent<AttachBase>().childs;
        }
        else if (theType == ComType.Cam)
        {
            childs = VRController.Instance.listCabinet;
        }
        else if (theType == ComType.PWR)
        {
            childs = powerParent.GetComponent<AttachBase>().childs;
        }
        if (childs.Count == 0)
        {
            isIntersected = false;
        }
        else
        {
            foreach (var ele in childs)
            {
                // Skips the excluded object and the moving object itself; every other candidate is
                // tested, with no early exit once a hit is found.
                if (ele.gameObject == except || ele.gameObject == attach.gameObject)
                {
                    continue;
                }
                var b = ele.GetBounds();
                if (b.Intersects(currB))
                {
                    isIntersected = true;
                }
                // Between two trays, the tray area bounds from GetBounds2 are tested too. When the
                // moving object has its own tray, that tray's bounds are also tested against the
                // candidate's ordinary bounds.
                if (category == ComCategory.Tray && ele.category == ComCategory.Tray)
                {
                    var b2 = ele.GetBounds2();
                    if (b2.Intersects(currB))
                    {
                        isIntersected = true;
                    }

                    ITray itray = attach.GetComponent<ITray>();
                    if (itray != null)
                    {
                        var bd = itray.GetTrayBounds();
                        if (b.Intersects(bd))
                        {
                            isIntersected = true;
                        }
                    }
                    else
                    {
                    }

                }
            }
        }

        // Only the board branch fills otherCols, so this loop is empty for other types.
        foreach (var b in otherCols)
        {
            if (b.bounds.Intersects(currB))
            {
                isIntersected = true;
            }
        }
        return isIntersected;
    }
    //判断当前是否有这种设备
    private bool isPositionRight(string title, int number)
    {
        bool isRight = true;
        // Any board may go in any slot when the boards parent's item title is "MDSSUB".
        if (boardsParent.GetComponent<DeviceItemView_prefab>().data.title == "MDSSUB")
        {
            return isRight;
        }
        // Slot rules by prefab name. EFS02, SP2D01 and OI4D01 need a slot that is a multiple of 3
        // (0, 3, 6…). Blank and SCB01 need a slot that is not. The mds and mdssub names below are
        // refused in slots 6 and 7. Names not listed are allowed in any slot. For example, slot 4
        // refuses EFS02 and accepts Blank.
        switch (title)
        {
            case "device_04_metro_board_EFS02":
                if (number % 3 != 0) isRight = false;
                break;
            case "device_04_metro_board_SP2D01":
                if (number % 3 != 0) isRight = false;
                break;
            case "device_04_metro_board_OI4D01":
                if (number % 3 != 0) isRight = false;
                break;
            case "device_04_metro_board_Blank":
                if (number % 3 == 0) isRight = false;
                break;
            case "device_04_metro_board_SCB01":
                if (number % 3 == 0) isRight = false;
                break;
            case "device_06_mdssub_RNG01":
                if (number == 6 || number == 7) isRight = false;
                break;
            case "device_05_mds_DTL":
                if (number == 6 || number == 7) isRight = false;
                break;
            case "device_06_mdssub_DSL01":
                if (number == 6 || number == 7) isRight = false;
                break;
            case "device_06_mdssub_ASL01":
                if (number == 6 || number == 7) isRight = false;
                break;
            case "device_05_mds_DFE":
                if (number == 6 || number == 7) isRight = false;
                break;
            case "device_06_mdssub_DLL":
                if (number == 6 || number == 7) isRight = false;
                break;
            case "0091_Device_MDS_DTL":
                if (number == 6 || number == 7) isRight = false;
                break;
        }
        return isRight;
    }

    /// <summary>
    /// Adds the view component that fits the type and parents the instance. Cabinets and cameras go
    /// straight under cabinetParent; other types go through AddAttachTo. Every type except ins is
    /// added to listCabinet. Cameras are also handed to the scene's GetCameraView, and PWR units to
    /// the power parent's rectifier list.
    /// </summary>
    void CreateAttachBase(ComType theType, GameObject ins, ref AttachBase attach)
    {
        if (theType == ComType.Cabinet)
        {
            attach = ins.gameObject.AddComponent<CabinetView>();
            ins.transform.SetParent(cabinetParent);
            VRController.Instance.listCabinet.Add(attach);
        }
        else if (theType == ComType.Device)
        {
            attach = ins.gameObject.AddComponent<DeviceView>();
            AddAttachTo(ins.transform, devicesParent);
            VRController.Instance.listCabinet.Add(attach);
        }
        else if (theType == ComType.Board)
        {
            attach = ins.gameObject.AddComponent<BoardView>();
            AddAttachTo(ins.transform, boardsParent);
            VRController.Instance.listCabinet.Add(attach);
        }
        else if (theType == ComType.Power)
        {
            attach = ins.gameObject.AddComponent<PowerView>();
            AddAttachTo(ins.transform, powerParent);
            VRController.Instance.listCabinet.Add(attach);
        }
        else if (theType == ComType.ins)
        {
            // Installs get an InsView instead of an AttachBase, so attach stays null for this
            // type. An unknown type adds nothing and also leaves attach null.
            InsView insView = ins.gameObject.AddComponent<InsView>();
            AddAttachTo(ins.transform, cabinetParent);

        }
        else if (theType == ComType.Cam)
        {
            attach = ins.gameObject.AddComponent<CabinetView>();
            ins.transform.SetParent(cabinetParent);
            VRController.Instance.listCabinet.Add(attach);
            GetCameraView Camera = FindObjectOfType<GetCameraView>();
            if (Camera != null)
            {
                Camera.cam.Add(attach.transform);
            }
        }
        else if (theType == ComType.PWR)
        {
            attach = ins.gameObject.AddComponent<PowerView>();
            AddAttachTo(ins.transform, powerParent);
            powerParent.GetComponent<GetRectiSwitch>().rectify.Add(ins.transform);
            VRController.Instance.listCabinet.Add(attach);
        }

    }

    /// <summary>
    /// 初始化需要附加的Component 并且添加到指定的parent里面
    /// </summary>
    /// <param name="prefab"></param>
    public GameObject AddBuildCom(GameObject prefab, ComType theType)
    {

        // The AttachBase set by CreateAttachBase is not returned; callers fetch it again with
        // GetComponent.
        GameObject ins = Instantiate(prefab);

        AttachBase attach = null;
        CreateAttachBase(theType, ins, ref attach);

        return ins;

    }



    bool IsAbovePlaneValid(Vector3 orign)
    {
        // Valid when something on layerAreaValid lies within 10 units straight below.
        Ray r = new Ray(orign, -Vector3.up);
        RaycastHit hit;
        return Physics.Raycast(r, out hit, 10, layerAreaValid);
    }

    public bool isAboveValid(Vector3 orign, Transform tran)
    {

        // The two camera names listed here cast a 45-unit ray along -z instead of downward. Unity
        // normalises a ray's direction, so the *45 factor does not change the cast; only the
        // distance argument limits it. Any other name uses the 10-unit downward test.
        if (tran.name.Contains("terminal_06_camwatch") || tran.name.Contains("terminal_07_camweb 1"))
        {
            Ray r1 = new Ray(orign, -Vector3.forward * 45);
            Debug.DrawRay(orign, -Vector3.forward * 45);
            RaycastHit hit1;
            if (Physics.Raycast(r1, out hit1, 45, layerAreaValid))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            Ray r = new Ray(orign, -Vector3.up * 10);
            RaycastHit hit;
            return Physics.Raycast(r, out hit, 10, layerAreaValid);
        }
    }

    public bool IsAbovePlaneValidSpecial(Vector3 orign, Transform tran)
    {
        // The first name match picks the rule. This branch requires something on layerNoattach
        // within 10 units below.
        if (tran.name.Contains("terminal_02_dd") || tran.name.Contains("terminal_05_pad"))
        {
            Ray r = new Ray(orign, Vector3.down * 10);
            RaycastHit hit;
            if (Physics.Raycast(r, out hit, 10, layerNoattach))
            {

            }
            return Physics.Raycast(r, out hit, 10, layerNoattach);

        }
        else if (tran.name.Contains("device_12_accumulator_board"))
        {
            // This board is valid only when the collider hit below belongs to a grandparent that
            // is the board's own parent, so it can sit only in the holder it already belongs to.
            Ray r = new Ray(orign, -Vector3.up * 10);
            Debug.DrawRay(orign, -Vector3.up * 10);
            RaycastHit hit;
            if (Physics.Raycast(r, out hit, 10, layerNoattach))
            {
                if (hit.collider.transform.parent.parent == tran.parent.transform)
                {
                    return Physics.Raycast(r, out hit, 10, layerNoattach);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
        else if (tran.name.Contains("device_periphery_Power_board"))
        {
            // This board needs layerNoattach colliders both above and below it within 10 units, so
            // it can only be placed between two such surfaces.
            Ray r1 = new Ray(orign, Vector3.up * 10);
            Ray r = new Ray(orign, -Vector3.up * 10);
            Debug.DrawRay(orign, Vector3.up * 10);
            RaycastHit hit;
            if (Physics.Raycast(r1, out hit, 10, layerNoattach) && Physics.Raycast(r, out hit, 10, layerNoattach))
            {
                return true;
            }
            else
            {
                return false;
            }


        }
        else if (tran.name.Contains("terminal_06_camwatch") || tran.name.Contains("terminal_07_camweb1"))
        {
            // These cameras are valid when any layerAreaValid collider lies within a 1-unit sphere
            // around the object.
            int sphereRadis = 1;
            Collider[] cols = Physics.OverlapSphere(tran.position, sphereRadis, layerAreaValid);
            if (cols.Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (tran.name.Contains("Cursor3D"))
        {
            // While a preview is on the cursor, the checks look at its first child's name. They
            // use the same rules as above, except that the accumulator board's holder must be
            // setUpPwr.
            if (tran.GetChild(0).name.Contains("terminal_02_dd") || tran.GetChild(0).name.Contains("terminal_05_pad"))
            {
                Ray r = new Ray(orign, Vector3.down * 10);
                RaycastHit hit;
                if (Physics.Raycast(r, out hit, 10, layerNoattach))
                {

                }
                return Physics.Raycast(r, out hit, 10, layerNoattach);

            }
            else if (tran.GetChild(0).name.Contains("device_12_accumulator_board"))
            {
                Ray r = new Ray(orign, -Vector3.up * 10);
                Debug.DrawRay(orign, -Vector3.up * 10);
                RaycastHit hit;
                if (Physics.Raycast(r, out hit, 10, layerNoattach))
                {
                    if (hit.collider.transform.parent.parent == setUpPwr.transform)
                    {
                        return Physics.Raycast(r, out hit, 10, layerNoattach);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            else if (tran.GetChild(0).name.Contains("device_periphery_Power_board"))
            {
                Ray r1 = new Ray(orign, Vector3.up * 10);
                Ray r = new Ray(orign, -Vector3.up * 10);
                Debug.DrawRay(orign, Vector3.up * 10, Color.red);
                Debug.DrawRay(orign, -Vector3.up *10,Color.red);
                RaycastHit hit;

                // Both casts run in order, so hit holds the result of the downward one. That
                // downward collider's grandparent must be the power parent.
                if (Physics.Raycast(r1, out hit, 10, layerNoattach) && Physics.Raycast(r, out hit, 10, layerNoattach))
                {
                    if (hit.collider.transform.parent.parent == powerParent.transform)
                    {
                        return Physics.Raycast(r1, out hit, 10, layerNoattach) && Physics.Raycast(r, out hit, 10, layerNoattach);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }


            }
            else
            {
                Ray r = new Ray(orign, -Vector3.up * 10);
                RaycastHit hit;
                return Physics.Raycast(r, out hit, 10, layerAreaValid);

            }
        }
        else
        {
            // Default rule for every other name: something on layerAreaValid within 10 units
            // below.
            Ray r = new Ray(orign, -Vector3.up * 10);
            RaycastHit hit;
            return Physics.Raycast(r, out hit, 10, layerAreaValid);
        }
    }

    public void OnApplicationFocus(bool focus)
    {
        // Losing focus ends any draw in progress as a cancel: nothing is built, drawing stops and
        // camera controls are re-enabled.
        if (!focus)
        {
            DrawBuildCom(null);
        }
    }

    //结束拖拽的时候 如果是靠近Canvas 则添加构建块
    /// <summary>
    /// 
    /// </summary>
    /// <param name="combase"></param>
    public void DrawBuildCom(Combase combase)
    {
        // Starts from canMove, the verdict of the last drag step, and the checks below can only
        // narrow it further, except in the camera and install branches.
        CameraFollow.Instance.isDrag = false;
        bool CanBuildCom = true;
        if (!canMove)
        {
            CanBuildCom = false;
        }
        if (combase != null)
        {

            //检查碰撞
            if (IsIntersectsOtherDevices(cursor3D.transform, cursor3D.GetBounds(), combase.type, null, combase.category))
            {
                CanBuildCom = false;
            }


            //检查高度有效范围 _VALID_PLANE
            if (combase.data.type == ComType.Cabinet || combase.data.type == ComType.Power || (combase.type == ComType.PWR && CanBuildCom))
            {
                if (combase.data.type != ComType.Power)
                {
                    CanBuildCom = CanBuildCom && IsAbovePlaneValidSpecial(cursor3D.transform.GetChild(0).position, cursor3D.transform.GetChild(0));
                }
            }
            else if (combase.data.type == ComType.Cam)
            {
                // Each camera outcome assigns CanBuildCom outright rather than combining it with
                // the earlier checks. With no pole selected, nothing is built.
                if (cameraPole == null)
                {
                    CanBuildCom = false;
                }
                else if (cameraPole.name.Contains("machineRoom"))
                {
                    // Poles named "machineRoom" accept a camera wherever isAboveValid finds a
                    // surface. On other poles, InstallFocus allows one camera: a second attempt
                    // shows a toast and is refused.
                    CanBuildCom = isAboveValid(cursor3D.transform.GetChild(0).position, cursor3D.transform.GetChild(0));
                }
                else
                {
                    if (cameraPole.GetComponent<InstallFocus>())
                    {
                        if (cameraPole.GetComponent<InstallFocus>().installCamera)
                        {
                            Toaster.Toast("摄像头已经安装");
                            CanBuildCom = false;
                        }
                        else
                        {
                            CanBuildCom = true;
                        }
                    }
                    else
                    {
                        CanBuildCom = true;
                    }


                }
            }
            else if (combase.data.type == ComType.ins)
            {
                // Installs are always allowed once a combase is given, whatever earlier checks
                // returned.
                CanBuildCom = true;

            }

        }
        else
        {
            // A null combase cancels the draw; StartDrawCom is also set false again at the end.
            CanBuildCom = false;
            StartDrawCom = false;
        }




        // Building needs both the cursor to be over the drawing area and every check to have
        // passed.
        if (IsOnCanvas && CanBuildCom)
        {


            GameObject ins = AddBuildCom(combase.prefab, combase.type);


            #region 在相机安装点生成摄像头
            if (combase.type == ComType.Cam)
            {
                if (cameraPole != null)
                {
                    if (cameraPole.name.Contains("machineRoom"))
                    {
                        // On a machineRoom pole, the pointer is turned into a world point, using
                        // the z left in currPosition by an earlier DragIns as depth. The camera is
                        // pinned to the pole's grandchild on one axis. Yaw 0 or 180 fixes z; yaw
                        // 90 gives 90 % 180 = 90, so x is fixed.
                        currPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, currPosition.z);
                        newPosition = Camera.main.ScreenToWorldPoint(currPosition);
                        if(Mathf.RoundToInt(cameraPole.transform.eulerAngles.y) % 180 == 0)
                        {
                            ins.transform.position = new Vector3(newPosition.x, newPosition.y, cameraPole.GetChild(0).GetChild(0).transform.position.z);
                            ins.transform.rotation = cameraPole.transform.rotation;
                        }
                        else
                        {
                            ins.transform.position = new Vector3(cameraPole.GetChild(0).GetChild(0).transform.position.x, newPosition.y,  newPosition.z);
                            ins.transform.rotation = cameraPole.transform.rotation;
                        }
                    }
                    else
                    {
                        // On other poles, the camera goes exactly to the mount point (the pole's
                        // first grandchild) with the pole's rotation.
                        ins.transform.position = new Vector3(cameraPole.GetChild(0).GetChild(0).transform.position.x, cameraPole.GetChild(0).GetChild(0).transform.position.y, cameraPole.GetChild(0).GetChild(0).transform.position.z);
                        ins.transform.rotation = cameraPole.transform.rotation;
                    }
                }
            }
            else
            {

                // Every non-camera component takes the cursor's final snapped pose.
                ins.transform.position = cursor3D.transform.position;
                ins.transform.rotation = cursor3D.transform.rotation;
            }
            #endregion

            // 附加其他...
            if (combase.type != ComType.ins)
            {
                // Installs have no AttachBase, so only other types get a serial number, view,
                // title from the item view, and the label, prefab, type, category and snap flag of
                // the combase.
                AttachBase attach = ins.GetComponent<AttachBase>();
                var itemView = attach.GetComponent<DeviceItemView_prefab>();
                attach.InitSN();
                attach.InitView();
                attach.ReTitle(itemView.data.title);
                attach.label = combase.label;
                attach.prefabName = combase.prefab.name;
                attach.attachType = combase.type;
                attach.category = combase.category;
                attach.cabinetNeedSnap = combase.data.cabinetNeedSnap;
            }


            // Selecting the new instance highlights it and, for a CamPole, makes it the current
            // camera pole.
            CurrBuildComSelected = ins;

            //加强用户体验效果
            if (combase.type == ComType.Device || combase.type == ComType.Board)
            {


                // Devices and boards glide over 0.5 s to the x and z of the last alignment point,
                // keeping their height. A board's slot number is updated only when the tween
                // finishes, so it reflects the final position.
                Vector3 moveValue = ins.transform.position;
                moveValue.x = lastAlignPoint.x;
                moveValue.z = lastAlignPoint.z;
                MySoundManager.Instance.PlaySound(combase.type);

                ins.transform.DOMove(moveValue, 0.5f)
                    .OnComplete(() =>
                    {
                        if (combase.type == ComType.Board)
                        {
                            ins.GetComponent<BoardView>().UpdateSlotNumber();
                        }
                    });

            }

            if (combase.type != ComType.Device && combase.type != ComType.Board)
            {
                // Other types are tweened to where they already are, which moves nothing but still
                // runs a 0.5 s tween.
                ins.transform.DOMove(ins.transform.position, 0.5f)
                    .OnComplete(() =>
                    {
                    });
            }

            if (combase.type == ComType.Cabinet)
            {
                //生成vr环路帧线
                SingletonMonoBehaviour<VRController>.Instance.UpdateLineFrameStatus();
            }
            else if (combase.type == ComType.PWR)
            {
                if (ins.name.Contains("device_periphery_Power_board"))
                {
                    // Power boards are registered with the power cabinet's rectifier module, and
                    // its count goes up by one.
                    powerCabinet.GetComponent<RectifierModule>().rectifierModule.Add(ins.transform);
                    powerCabinet.GetComponent<RectifierModule>().rectifierAmount++;

                }
                // Adding a PWR unit while the DC switch is open sets off the accident sequence.
                // The accident is recorded once per power parent name. A person figure is spawned
                // or reused and falls. The power source is flipped: its check is cleared, it is
                // rotated to 90° on x, and its close flag is inverted.
                if (powerParent.transform.FindChild("Power_DC_Switch").GetChild(0).GetComponent<PowerOpen>().isOpen == true)
                {

                    MySoundManager.Instance.accident = securityAccident.fallDown;
                    MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);
                    if (!Accident.Instance.listAccident.Contains("触电" + powerParent.name))
                    {
                        Accident.Instance.listAccident.Add("触电" + powerParent.name);
                        Accident.Instance.currBuild.Add(powerParent);
                        Accident.Instance.accident = "触电";
                    }

                    // The first accident instantiates the person under personParent; later ones
                    // reactivate the same figure and reset its rotation before it falls again.
                    if (personParent.childCount == 0)
                    {
                        people = Instantiate(person, personParent);
                        people.GetChild(0).gameObject.SetActive(true);
                        FallDown();
                        people.GetChild(0).GetComponent<ParticleSystem>().Play();
                    }
                    else
                    {
                        people.GetChild(0).gameObject.SetActive(true);
                        people.gameObject.SetActive(true);
                        people.GetChild(0).GetComponent<ParticleSystem>().Play();
                        people.localEulerAngles = new Vector3(0, 0, 0);
                        FallDown();
                    }
                    powerParent.transform.FindChild("Power_DC_Switch").GetChild(0).GetComponent<PowerOpen>().powSourceSwitch.GetComponent<PowerSource>().powerSourceCheck = false;
                    powerParent.transform.FindChild("Power_DC_Switch").GetChild(0).GetComponent<PowerOpen>().powSourceSwitch.GetComponent<PowerSource>().transform.rotation = Quaternion.Euler(90, 0, 0);
                    powerParent.transform.FindChild("Power_DC_Switch").GetChild(0).GetComponent<PowerOpen>().powSourceSwitch.GetComponent<PowerSource>().close = !powerParent.transform.FindChild("Power_DC_Switch").GetChild(0).GetComponent<PowerOpen>().powSourceSwitch.GetComponent<PowerSource>().close;
                }

            }


            // Trays are centred in their setup once placed.
            if (combase.category == ComCategory.Tray)
            {
                SetTray(ins.transform);
            }

            ChangeColor(1, currBuildComSelected);
            VRController.DevicesChanged = true;
            // Connections are also marked changed when the recorded camera pole is not a
            // machineRoom pole. cameraPole persists between selections, so this depends on the
            // last pole chosen.
            if (cameraPole != null && !cameraPole.name.Contains("machineRoom"))
            {
                
                VRController.DevicesChanged = true;
                VRController.ConnectionsChanged = true;
            }
        }

        // Runs on every path, built or not, ending the draw and handing the mouse wheel and camera
        // follow back.
        StartDrawCom = false;

        MouseScrollWheel.SetEnable(true);
        CameraFollow.SetEnable(true);
    }
    private void FallDown()
    {

        // The figure appears 0.2 above the power parent and 1.5 units along its forward, tips 90°
        // on x over 3 seconds, and is hidden 5 seconds later.
        people.transform.position = new Vector3(powerParent.position.x, powerParent.position.y + 0.2f, powerParent.position.z) + powerParent.forward * 1.5f;
        people.transform.DOLocalRotate(new Vector3(90, 0, 0), 3.0f);
        Invoke("DestroyPerson", 5);
    }

    private void DestroyPerson()
    {
        people.gameObject.SetActive(false);
    }


    /// <summary>
    /// 将网络请求回来的Room生成到Hash存起来 
    /// </summary>
    /// <param name="room"></param>
    public void GenerateDevicesView(DevicesDataVo room)
    {
        // Clears the serial-number dictionary but not listCabinet, so entries from earlier loads
        // stay in that list.
        var dic = VRController.Instance.dicSNAttachBase;
        dic.Clear();

        AttachBase attach = null;
        // Order matters: cabinets first, then devices, power, PWR and boards. Each later group
        // resolves its parentSN against the dictionary entries added by earlier groups.
        foreach (var data in room.cabinets)
        {
            attach = GenerateAttachBase(data);
            SetPlugViewInAttachBase(attach, room);
        }
        foreach (var data in room.devices)
        {
            attach = GenerateAttachBase(data);
            SetPlugViewInAttachBase(attach, room);
        }
        foreach (var data in room.power)
        {
            attach = GenerateAttachBase(data);
            SetPlugViewInAttachBase(attach, room);
        }
        // PWR units are created without filling their plug data.
        foreach (var data in room.PWR)
        {
            attach = GenerateAttachBase(data);

        }


        List<PlugView> listMainPlug = new List<PlugView>();
        foreach (var data in room.boards)
        {
            attach = GenerateAttachBase(data);
            if (attach == null)
            {
                continue;
            }

            // A board's plugs are matched to saved plug records by title among its child
            // PlugViews. A plug whose filled data has a non-empty portType is marked plugged in.
            var plugDatas = room.plugs.FindAll(ele => ele.parentSN == attach.sNumber);
            var pvs = attach.GetComponentsInChildren<PlugView>();

            listMainPlug.AddRange(pvs);
            for (int i = 0; i < pvs.Length; i++)//遍历每一个布局上的端口
            {
                for (int j = 0; j < plugDatas.Count; j++)
                {
                    if (pvs[i].data.title == plugDatas[j].title)
                    {
                        pvs[i].data.Fill(plugDatas[j]);
                        if (!string.IsNullOrEmpty(pvs[i].data.portType))
                        {
                            pvs[i].isPlugin = true;
                        }
                    }
                }
            }

        }

        // After all components exist, the line frames and signal ranges are rebuilt for the new
        // layout.
        VRController.Instance.UpdateLineFrameStatus();

        UpdateCurrRoomSignalRange();

    }
    private void SetPlugViewInAttachBase(AttachBase ab, DevicesDataVo room)
    {
        //连线的数据的有无或对比？有才可以插上
        if (ab != null && ab.listPlugs.Count > 0)
        {
            // Only plug records whose parentSN matches this component are considered. When several
            // records share a title, each fills the plug in turn, so the last one wins.
            var plugDatas = room.plugs.FindAll(ele => ele.parentSN == ab.sNumber);
            for (int i = 0; i < ab.listPlugs.Count; i++)
            {
                for (int j = 0; j < plugDatas.Count; j++)
                {
                    if (ab.listPlugs[i].data.title == plugDatas[j].title)
                    {
                        ab.listPlugs[i].data.Fill(plugDatas[j]);
                        if (!string.IsNullOrEmpty(ab.listPlugs[i].data.portType))
                        {
                            ab.listPlugs[i].isPlugin = true;
                        }
                    }

                }
            }
        }
    }


    public void GenerateLansView()
    {
        // Collects every PlugView in the scene so lans can find their ends by serial number.
        var objs = FindObjectsOfType<PlugView>();
        List<PlugView> listPlugs = new List<PlugView>(objs);

        List<LanData> currLans = new List<LanData>();
        var listLans = VRController.Instance.listLanData;


        switch (VRController.Instance.currMapMode)
        {
            // Home mode keeps lans with an end in the current world map whose two ends lie in
            // different areas, and hands them to the UI.
            case MapMode.Home:
                currLans.AddRange(listLans.FindAll(ele => (ele.c1Meta.WorldMapSN == VRController.WorldMapSN ||

                ele.c2Meta.WorldMapSN == VRController.WorldMapSN) && ele.c1Meta.AreaMapSN != ele.c2Meta.AreaMapSN));

                UIController.Instance.GenerateHomeMapLans(currLans);
                break;
            // Scene3D mode draws nothing from here.
            case MapMode.Scene3D:
                break;
            // Room and Room2 keep lans with an end in the current first- or second-level room, and
            // draw them in the 3D room.
            case MapMode.Room:
                currLans.AddRange(listLans.FindAll(ele => ele.c1Meta.RoomFirstSN == VRController.RoomFirstSN ||
                ele.c2Meta.RoomFirstSN == VRController.RoomFirstSN));

                GenerateLansView_Common(currLans, listPlugs);
                break;
            case MapMode.Room2:
                currLans.AddRange(listLans.FindAll(ele => ele.c1Meta.RoomSecondSN == VRController.RoomSecondSN ||
                ele.c2Meta.RoomSecondSN == VRController.RoomSecondSN));

                GenerateLansView_Common(currLans, listPlugs);
                break;
        }

    }
    void GenerateLansView_SceneMap(List<LanData> listLans)
    {
        if (currSceneMap != null)
        {
            currSceneMap.GenerateLansView(listLans);
        }
        else
        {

        }

    }

    /// <summary>
    /// 创建一条Lan
    /// </summary>
    /// <param name="c1"></param>
    /// <param name="c2"></param>
    /// <param name="lan"></param>
    void CreateLanView(PlugView c1, PlugView c2, LanData lan)
    {
        // GetLanViewBy returns a view for the pair with the given serial; isIns is true when it
        // was newly created, and only then is it filled from the lan data. c2 may be null, which
        // Segments rooms use for one-ended views.
        bool isIns;
        var lv = VRController.Instance.GetLanViewBy(c1, c2, out isIns, lan.sNumber);
        if (isIns)
        {
            lv.data.Fill(lan);
        }
        isUpdateLans = true;
        lv.UpdateView();
        UpdateCurrRoomLanViews();
    }
    /// <summary>
    /// 这边需要拿一个plugView列表过来
    /// </summary>
    /// <param name="listLans"></param>
    void GenerateLansView_Common(List<LanData> listLans, List<PlugView> tPlugs)
    {
        // Requires CurrRoom to be set; its alignment decides how each lan is drawn.
        LanViewAlignType alignType = CurrRoom.alignType;

        foreach (var lan in listLans)
        {
            PlugView c1 = null, c2 = null;

            // Linear scan of all plugs by serial number; if several plugs share a serial, the last
            // one found is used.
            tPlugs.ForEach(ele =>
            {
                if (ele.data.sNumber == lan.c1Number)
                {
                    c1 = ele;
                }
                if (ele.data.sNumber == lan.c2Number)
                {
                    c2 = ele;
                }
            });

            // In Segments rooms, each end gets its own one-ended view. An external lan with only
            // one end present draws that end. A non-external lan with a missing end draws nothing.
            if (alignType == LanViewAlignType.Segments && lan.lanType != LanType.Uu)
            {
                if (c1 != null && c2 != null)
                {
                    print(VRController.Instance.currMapMode);
                    CreateLanView(c1, null, lan);
                    CreateLanView(c2, null, lan);
                }
                else
                {
                    print(VRController.Instance.currMapMode);
                    if (lan.isExternalLan)
                    {
                        print(VRController.Instance.currMapMode);
                        var c = c1 != null ? c1 : c2;
                        if (c != null)
                        {
                            print(VRController.Instance.currMapMode);
                            CreateLanView(c, null, lan);
                        }
                        else
                        {
                            print(VRController.Instance.currMapMode);
                        }
                    }
                }
                continue;
            }
            // Center rooms hand the whole list to the room, once for every lan in it. Uu lans
            // reach this branch because the Uu test comes later.
            if (alignType == LanViewAlignType.Center)
            {
                CurrRoom.UpdateLanViews(listLans, tPlugs);
                continue;
            }

            // Other rooms draw an internal lan only when both ends exist. External lans go through
            // the middle-corner path, and Uu lans are skipped.
            if (!lan.isExternalLan && lan.lanType != LanType.Uu)
            {
                if (c1 != null && c2 != null)
                {
                    CreateLanView(c1, c2, lan);
                }
            }
            else if (lan.isExternalLan && lan.lanType != LanType.Uu)
            {
                GenerateLanView_Common_IsExternal(lan, tPlugs);
            }
        }
    }
    void GenerateLanView_Common_IsExternal(LanData lan, List<PlugView> tPlugs = null)
    {
        // With no plug list passed, all PlugViews in the scene are gathered.
        var listPlugs = tPlugs;
        if (listPlugs == null)
        {
            var objs = FindObjectsOfType<PlugView>();
            listPlugs = new List<PlugView>(objs);
        }

        if (listPlugs.Count == 0) return;


        PlugView c1 = null, c2 = null, c1M = null, c2M = null;

        listPlugs.ForEach(ele =>
        {
            if (ele.data.sNumber == lan.c1Number)
            {
                c1 = ele;
            }
            if (ele.data.sNumber == lan.c2Number)
            {
                c2 = ele;
            }
            // Middle-corner plugs are searched only for lans that have them; otherwise c1M and c2M
            // stay null.
            if (lan.HasMiddleCorners())
            {
                if (ele.data.sNumber == lan.c1M_Meta.sNumber)
                {
                    c1M = ele;
                }
                if (ele.data.sNumber == lan.c2M_Meta.sNumber)
                {
                    c2M = ele;
                }
            }
        });
        if (c1 == null && c2 == null)
        {
            return;
        }


        // The lan is drawn from whichever end exists, c1 first. With middle corners, the route is
        // end → its middle → other middle. Multi-port ends fan out from the end to a block of
        // ports beside the middle instead of drawing a single line. Without middle corners, a
        // single view joins the two ends, even if one is null.
        if (c1 != null)
        {
            if (lan.HasMiddleCorners())
            {
                if (c1.name.Contains("0055_port_ATM_16"))
                {
                    CreateOneToMoreLines("0055_port_ATM_16", 16, 64, c1, c1M, lan);
                    CreateLanView(c1M, c2M, lan);
                }
                else if (c1.name.Contains("0089_TEL_16"))
                {
                    CreateOneToMoreLines("0089_TEL_16", 16, 121, c1, c1M, lan);
                    CreateLanView(c1M, c2M, lan);
                }
                else if (c1.name.Contains("0089_TEL_8"))
                {
                    CreateOneToMoreLines("0089_TEL_8", 8, 121, c1, c1M, lan);
                    CreateLanView(c1M, c2M, lan);
                }
                else
                {
                    CreateLanView(c1, c1M, lan);
                    CreateLanView(c1M, c2M, lan);
                }
            }
            else
            {
                CreateLanView(c1, c2, lan);
            }
        }
        else if (lan.HasMiddleCorners())
        {
            if (c2.name.Contains("0055_port_ATM_16"))
            {
                CreateOneToMoreLines("0055_port_ATM_16", 16, 64, c2, c2M, lan);
                CreateLanView(c2M, c1M, lan);
            }
            else if (c2.name.Contains("0089_TEL_16"))
            {
                CreateOneToMoreLines("0089_TEL_16", 16, 121, c2, c2M, lan);
                CreateLanView(c2M, c1M, lan);
            }
            else if (c2.name.Contains("0089_TEL_8"))
            {
                CreateOneToMoreLines("0089_TEL_8", 8, 121, c2, c2M, lan);
                CreateLanView(c2M, c1M, lan);
            }
            else
            {
                CreateLanView(c2, c2M, lan);
                CreateLanView(c2M, c1M, lan);
            }
        }
        else
        {
            CreateLanView(c2, c1, lan);
        }
    }
    private void CreateOneToMoreLine(string portName, int lineNum, int allNum, PlugView p, PlugView pm, LanData lan)
    {
        // The start port is the number after "M" (ATM) or "L" (TEL_16) in the middle plug's title;
        // any other name starts at 0.
        int portBegin = 0;
        if (portName == "0055_port_ATM_16")
        {
            portBegin = System.Convert.ToInt32(StringUtil.Split(pm.data.title, "M")[1]);
        }
        if (portName == "0089_TEL_16")
        {
            portBegin = System.Convert.ToInt32(StringUtil.Split(pm.data.title, "L")[1]);
        }
        int minLineNum = 0;
        int maxLineNum = 0;

        // Picks the block of lineNum ports containing portBegin and draws a line from p to each.
        // Example: lineNum 16, allNum 64, portBegin 20 → 4 blocks; i = 2 matches 16 ≤ 20 < 32, so
        // ports 16 to 31 are linked.
        int AntInterval = allNum / lineNum;
        for (int i = 1; i <= AntInterval; i++)
        {
            if (portBegin >= (i - 1) * lineNum && portBegin < lineNum * i)
            {
                minLineNum = (i - 1) * lineNum;
                maxLineNum = i * lineNum;
            }
        }
        for (int i = minLineNum; i < maxLineNum; i++)
        {
            CreateLanView(p, pm.transform.parent.GetComponentsInChildren<PlugView>()[i], lan);
        }
    }
    private void CreateOneToMoreLines(string portName, int lineNum, int allNum, PlugView p, PlugView pm, LanData lan = null)
    {
        // Same start-port rule as above, extended to TEL_8, which also reads the number after "L".
        int portBegin = 0;
        if (portName == "0055_port_ATM_16")
        {

            portBegin = System.Convert.ToInt32(StringUtil.Split(pm.data.title, "M")[1]);
        }
        if (portName == "0089_TEL_16")
        {

            portBegin = System.Convert.ToInt32(StringUtil.Split(pm.data.title, "L")[1]);
        }
        if (portName == "0089_TEL_8")
        {
            portBegin = System.Convert.ToInt32(StringUtil.Split(pm.data.title, "L")[1]);
        }
       
        var isNull = true;
        int numNull = 0;
        // Counts free ports among the first allNum PlugViews under the middle plug's parent; a
        // port counts as free when its transform has no children. The parent must hold at least
        // allNum PlugViews.
        for (int i = 0; i < allNum; i++)
        {
            if (pm.transform.parent.GetComponentsInChildren<PlugView>()[i].transform.childCount == 0)
            {
                numNull++;
            }
        }
        if (numNull < lineNum)
        {
            isNull = false;
        }

        // With at least lineNum free ports, exactly lineNum lines are drawn; otherwise one line
        // goes to every free port. The scan starts at portBegin, skips ports with children and
        // wraps to index 0 when it reaches allNum. Example: allNum 64, portBegin 62, ports 62 and
        // 63 busy → the scan continues at 0.
        if (isNull)
        {
            int portOffset = 0;
            while (lineNum > 0)
            {
                // After a view is created, the same index is tested again, so the offset only
                // advances past ports that have children at that moment.
                if (pm.transform.parent.GetComponentsInChildren<PlugView>()[(portBegin + portOffset)].transform.childCount == 0)
                {
                    // Without lan data, the two-argument CreateLanView is used, which gives a
                    // newly created view a fresh serial, user and type.
                    if (lan == null)
                    {
                        CreateLanView(p, pm.transform.parent.GetComponentsInChildren<PlugView>()[portBegin + portOffset]);
                    }
                    else
                    {
                        CreateLanView(p, pm.transform.parent.GetComponentsInChildren<PlugView>()[portBegin + portOffset], lan);
                    }
                    lineNum--;
                }
                else
                {
                    portOffset++;
                    if (portBegin + portOffset >= allNum)
                    {
                        portOffset = -portBegin;
                    }
                }
            }
        }
        else
        {
            int portOffset = 0;
            while (numNull > 0)
            {
                if (pm.transform.parent.GetComponentsInChildren<PlugView>()[(portBegin + portOffset)].transform.childCount == 0)
                {
                    if (lan == null)
                    {
                        CreateLanView(p, pm.transform.parent.GetComponentsInChildren<PlugView>()[portBegin + portOffset]);
                    }
                    else
                    {
                        CreateLanView(p, pm.transform.parent.GetComponentsInChildren<PlugView>()[portBegin + portOffset], lan);
                    }
                    numNull--;
                }
                else
                {
                    portOffset++;
                    if (portBegin + portOffset >= allNum)
                    {
                        portOffset = -portBegin;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    AttachBase GenerateAttachBase(AttachData data)
    {
        // Unknown prefab names produce a warning and a null result, which callers skip.
        GameObject prefab = PrefabHash.Instance.GetPrefabByName(data.prefabName);
        AttachBase attach = null;
        var dic = VRController.Instance.dicSNAttachBase;
        if (prefab)
        {
            GameObject ins = Instantiate(prefab);


            AttachBase parentAttach = null;
            // The parent is looked up by serial; for device, board, power and PWR types it must
            // already be in the dictionary.
            dic.TryGetValue(data.parentSN, out parentAttach);
            DeviceItemView_prefab itemView = ins.GetComponent<DeviceItemView_prefab>();

            if (data.type == ComType.Cabinet)
            {
                attach = ins.gameObject.AddComponent<CabinetView>();
                ins.transform.SetParent(cabinetParent);
                // Loading an accumulator box as a power-category cabinet makes its SteupPwr the
                // power setup used for slot snapping.
                if (data.category == ComCategory.Power && data.prefabName.Contains("device_12_accumulator_box"))
                {
                    setUpPwr = attach.GetComponent<SteupPwr>();
                }
                attach.cabinetNeedSnap = itemView.data.cabinetNeedSnap;
                VRController.Instance.listCabinet.Add(attach);
            }
            else if (data.type == ComType.Device)
            {
                attach = ins.gameObject.AddComponent<DeviceView>();
                AddAttachTo(ins.transform, parentAttach.transform);
                VRController.Instance.listCabinet.Add(attach);
            }
            else if (data.type == ComType.Board)
            {
                attach = ins.gameObject.AddComponent<BoardView>();
                AddAttachTo(ins.transform, parentAttach.transform);
                VRController.Instance.listCabinet.Add(attach);
            }
            else if (data.type == ComType.Power)
            {
                attach = ins.gameObject.AddComponent<PowerView>();
                AddAttachTo(ins.transform, parentAttach.transform);
                VRController.Instance.listCabinet.Add(attach);
            }
            else if (data.type == ComType.Cam)
            {
                attach = ins.gameObject.AddComponent<CabinetView>();
                ins.transform.SetParent(cabinetParent);
                attach.cabinetNeedSnap = itemView.data.cabinetNeedSnap;
                VRController.Instance.listCabinet.Add(attach);
                GetCameraView Camera = FindObjectOfType<GetCameraView>();
                if (Camera != null)
                {
                    Camera.cam.Add(attach.transform);
                }
            }
            else if (data.type == ComType.PWR)
            {
                attach = ins.gameObject.AddComponent<PowerView>();
                AddAttachTo(ins.transform, parentAttach.transform);

                parentAttach.GetComponent<GetRectiSwitch>().rectify.Add(ins.transform);
                VRController.Instance.listCabinet.Add(attach);
            }
            // Duplicate serial numbers keep the first component in the dictionary and only log a
            // warning.
            if (!dic.ContainsKey(data.sNumber))
            {
                dic.Add(data.sNumber, attach);
            }
            else
            {
                Debug.LogWarning(data.sNumber + " Exist!!");
            }
            attach.sNumber = data.sNumber;
            attach.label = data.GetLabel();
            attach.prefabName = data.prefabName;


            attach.attachType = data.type;
            attach.category = data.category;
            attach.slotNumber = data.layoutNumber;
            attach.callNumber = data.callNumber;
            attach.saveNumber1 = data.saveNumber1;
            attach.saveNumber2 = data.saveNumber2;
            attach.saveNumber3 = data.saveNumber3;
            attach.saveNumber4 = data.saveNumber4;
            attach.saveNumber5 = data.saveNumber5;
            attach.saveNumber6 = data.saveNumber6;
            attach.saveNumber7 = data.saveNumber7;
            attach.pointName = data.pointName;
            attach.ip = data.ip;
            Transform t = ins.transform;
            // Position and rotation are applied after parenting, as world values, so the saved
            // pose wins over whatever AddChild did.
            t.position = data.position;
            t.eulerAngles = data.euler;

            if (attach.category == ComCategory.Tray)
            {
                SetTray(t);
            }
            attach.InitView();
            attach.title = data.title;
            attach.deviceName = attach.title;

            // An empty saved title is replaced by the prefab item's title.
            if (string.IsNullOrEmpty(attach.title))
            {
                attach.ReTitle(itemView.data.title);
            }

            if (attach.isPole)
            {
                itemView.pole.SetDatas(data);
            }

            // In Center rooms, a component within 0.1 units of an install point is parented to the
            // first such point, with its scale reset to 1. The point's status is updated.
            if (CurrRoom.alignType == LanViewAlignType.Center)
            {
                foreach (var ip in CurrRoom.ips)
                {
                    if (Vector3.Distance(ip.transform.position, attach.transform.position) < 0.1f)
                    {
                        attach.transform.SetParent(ip.transform);
                        attach.transform.localScale = Vector3.one;
                        ip.UpdateStatus();
                        break;
                    }
                }
            }


        }
        else
        {
            Debug.LogWarning("没有找到元件：" + data.prefabName);
        }
        return attach;

    }

    public void SureInstallAmount()
    {
    }

    //测试使用的绘制
    public void TestDrawBuildCom(Combase combase)
    {
        // Drawing starts hidden off the drawing area, with camera drag on and the new instance
        // hung under cursor3D. The type, category and snap flag are copied to both this helper and
        // the cursor for the drag checks.
        IsOnCanvas = false;

        StartDrawCom = true;
        CameraFollow.Instance.isDrag = true;
        GameObject ins = Instantiate(combase.prefab);
        cursor3D.SetChild(ins);
        CurrComType = combase.type;
        cursor3D.type = CurrComType;
        cursor3D.category = combase.category;
        cursor3D.cabinetNeedSnap = combase.data.cabinetNeedSnap;


        SetupRenderer sr = null;
        // Cabinets project onto the ground. Devices, boards and power use their parent's
        // SetupRenderer. Installs switch off the camera option on every RotateAndDragGameobject.
        if (CurrComType == ComType.Cabinet)
        {

            this.ResetWorkPlaneToGround();
        }
        else if (CurrComType == ComType.Device)
        {
            sr = devicesParent.GetComponent<SetupRenderer>();
        }
        else if (CurrComType == ComType.Board)
        {
            sr = boardsParent.GetComponent<SetupRenderer>();
        }
        else if (CurrComType == ComType.Power)
        {

            sr = powerParent.GetComponent<SetupRenderer>();
        }
        else if (CurrComType == ComType.ins)
        {
            RotateAndDragGameobject[] draggables = FindObjectsOfType<RotateAndDragGameobject>();
            for (int i = 0; i < draggables.Length; i++)
            {
                draggables[i].GetComponent<RotateAndDragGameobject>().showCamera = false;
            }
        }

        // Types with no renderer here, such as Cam and PWR, only log a warning and keep the
        // previous plane.
        if (CurrComType != ComType.Cabinet)
        {
            if (sr)
            {
                SetWorkPlaneTo(sr);
            }
            else
            {
                Debug.LogWarning("SR 不存在..");
            }
        }
        // Wheel zoom and camera follow stay off until DrawBuildCom ends the draw.
        MouseScrollWheel.SetEnable(false);
        CameraFollow.SetEnable(false);
    }




    /// <summary>
    /// Rounds to the nearest multiple of BuildRatio, then floors: 10.5/4 = 2.625, which rounds to 3
    /// and yields 12.
    /// </summary>
    float RoundToGridCeil(float num)
    {
        return Mathf.FloorToInt(Mathf.RoundToInt(num / BuildRatio) * BuildRatio);
    }

    void CheckPointerDownStatusChange()
    {
        Vector3 pos = Vector3.zero;
        // With one touch, the press position is recorded at Began, and release or cancel counts as
        // a click unless it lands on UI. The mouse is read only when there are no touches.
        if (Input.touchCount == 1)
        {
            TouchPhase tp = Input.touches[0].phase;
            if (tp == TouchPhase.Began)
            {
                lastPos = CGTools.GetScreenPosition();
            }
            if (tp == TouchPhase.Ended || tp == TouchPhase.Canceled)
            {
                pos = CGTools.GetScreenPosition();
                bool isOverUI = GameObjectEx.IsPointerOverUIObject(EventSystem.current, 0);
                if (!isOverUI)
                {
                    RefreshCurrBuildComSelectedStatus(pos);
                }
            }
        }

        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastPos = CGTools.GetScreenPosition();


            }
            if (Input.GetMouseButtonUp(0))
            {
                pos = CGTools.GetScreenPosition();
                bool isOverUI = EventSystem.current.IsPointerOverGameObject();
                if (!isOverUI)
                {
                    RefreshCurrBuildComSelectedStatus(pos);
                }
            }

        }
    }

    void RefreshCurrBuildComSelectedStatus(Vector3 currPos)
    {
        // Moves of more than 50 screen pixels between press and release are treated as drags, not
        // clicks.
        if (Vector3.Distance(currPos, lastPos) > 50) return;

        Ray r = mainCamera.ScreenPointToRay(currPos);

        RaycastHit hit;
        // A click that hits no build component within 300 units clears the selection; a hit leaves
        // the selection unchanged here.
        if (Physics.Raycast(r, out hit, 300, layerMaskAllBuildComs))
        {
        }
        else
        {
            CurrBuildComSelected = null;
        }
    }







    #region 加载Lan 信息

    /// <summary>
    /// 为数据填充 
    /// 用户
    /// SN
    /// 连线类型
    /// </summary>

    void InitLanParams(LanData lan)
    {
        // The lan type is set before UpdateMetaData, so the metadata reflects the current type and
        // the freshly generated serial.
        lan.userId = VRController.Instance.currUser.UserId;
        lan.GenerateSN();
        lan.lanType = VRController.Instance.currLanType;
        lan.UpdateMetaData();
    }

    /// <summary>
    /// 连线的时候创建这个连线
    /// </summary>
    public void UpdateOrAddLan(Transform tranFrom, Transform tranTo)
    {
        // With no source transform, the lan is a cross-scene one built from the two stored
        // snapshots. A missing first snapshot logs an error and stops.
        if (tranFrom == null)
        {
            var c1Data = SingletonMonoBehaviour<DrawHelper>.Instance.lastPlugData;
            if (c1Data == null)
            {
                Debug.LogError("跨场景连线出现错误，端口1 Data不存在");
                return;
            }
            var c2Data = SingletonMonoBehaviour<DrawHelper>.Instance.lastMPlugData;
            LanData lan = new LanData();
            lan.c1Number = c1Data.sNumber;
            lan.c2Number = c2Data.sNumber;
            this.InitLanParams(lan);

            VRController.Instance.AddLanData(lan, lan.sNumber);
            GenerateLanView_Common_IsExternal(lan);
        }
        else
        {
            //生成两端的对象
            var c1 = tranFrom.GetComponent<PlugView>();
            var c2 = tranTo.GetComponent<PlugView>();
            if (c1 == null || c2 == null)
            {
                return;
            }

            var alignType = CurrRoom.alignType;

            // In Normal rooms, a destination whose parent name contains ODF, DDF, MDF or AMP fans
            // out from a multi-port source. Other cases draw a single view.
            if (alignType == LanViewAlignType.Normal)
            {
                if (tranTo.parent.name.Contains("ODF") || tranTo.parent.name.Contains("DDF")
                     || tranTo.parent.name.Contains("MDF") || tranTo.parent.name.Contains("AMP"))
                {
                    if (c1 != null)
                    {
                        if (c1.name.Contains("0055_port_ATM_16"))
                        {
                            CreateOneToMoreLines("0055_port_ATM_16", 16, 64, c1, c2);
                        }
                        else if (c1.name.Contains("0089_TEL_16"))
                        {
                            CreateOneToMoreLines("0089_TEL_16", 16, 121, c1, c2);
                        }
                        else if (c1.name.Contains("0089_TEL_8"))
                        {
                            CreateOneToMoreLines("0089_TEL_8", 8, 121, c1, c2);
                        }
                        else
                        {
                            CreateLanView(c1, c2);
                        }
                    }
                }
                else
                {
                    CreateLanView(c1, c2);
                }
            }
            else if (alignType == LanViewAlignType.Segments)
            {
                // Segments rooms take the lan data for the pair and its type from the first plug,
                // then draw a one-ended view at each plug.
                var lan = VRController.Instance.GetLanDataBy(c1, c2);
                lan.lanType = c1.data.lanType;
                CreateLanView(c1, null, lan);
                CreateLanView(c2, null, lan);
            }
            else
            {
                // Other alignments register the lan, build joints between the plugs and let the
                // room redraw its views.
                var lan = VRController.Instance.GetLanDataBy(c1, c2);
                lan.lanType = c1.data.lanType;
                VRController.Instance.AddLanData(lan, lan.sNumber);

                VRController.CreateJTs(c1, c2);
                CurrRoom.UpdateLanViews();
            }
        }


    }
    /// <summary>
    /// 无绳连线绘制
    /// </summary>
    public void UpdateOrAddWireslessConnection(Transform tranFrom, Transform tranTo)
    {
        // Records connection data only; no lan view is created in either branch. For a cross-scene
        // link, the second end comes from tranTo.
        if (tranFrom == null)
        {
            var c1Data = SingletonMonoBehaviour<DrawHelper>.Instance.lastPlugData;
            if (c1Data == null)
            {
                Debug.LogError("跨场景连线出现错误，端口1 Data不存在");
                return;
            }
            var c2 = tranTo.GetComponent<PlugView>();
            var c2Data = c2.data;
            LanData lan = new LanData();
            lan.c1Number = c1Data.sNumber;
            lan.c2Number = c2Data.sNumber;
            this.InitLanParams(lan);

            VRController.Instance.AddLanData(lan, lan.sNumber);


        }
        else
        {
            var c1 = tranFrom.GetComponent<PlugView>();
            var c2 = tranTo.GetComponent<PlugView>();

            var lan = VRController.Instance.GetLanDataBy(c1, c2);
            lan.lanType = c1.data.lanType;
            VRController.Instance.AddLanData(lan, lan.sNumber);
        }
    }
    /// <summary>
    /// Works like UpdateOrAddLan, except that a cross-scene link takes its second end from tranTo
    /// instead of the stored middle-port snapshot.
    /// </summary>
    public void UpdateOrAddLanView(Transform tranFrom, Transform tranTo)
    {
        if (tranFrom == null)
        {
            var c1Data = SingletonMonoBehaviour<DrawHelper>.Instance.lastPlugData;
            if (c1Data == null)
            {
                Debug.LogError("跨场景连线出现错误，端口1 Data不存在");
                return;
            }
            var c2 = tranTo.GetComponent<PlugView>();
            var c2Data = c2.data;
            LanData lan = new LanData();
            lan.c1Number = c1Data.sNumber;
            lan.c2Number = c2Data.sNumber;
            this.InitLanParams(lan);

            VRController.Instance.AddLanData(lan, lan.sNumber);

            GenerateLanView_Common_IsExternal(lan);
        }
        else
        {
            //生成两端的对象
            var c1 = tranFrom.GetComponent<PlugView>();
            var c2 = tranTo.GetComponent<PlugView>();
            if (c1 == null || c2 == null)
            {
                return;
            }

            var alignType = CurrRoom.alignType;

            if (alignType == LanViewAlignType.Normal)
            {
                if (tranTo.parent.name.Contains("ODF") || tranTo.parent.name.Contains("DDF")
                       || tranTo.parent.name.Contains("MDF") || tranTo.parent.name.Contains("AMP"))
                {
                    if (c1 != null)
                    {
                        if (c1.name.Contains("0055_port_ATM_16"))
                        {
                            CreateOneToMoreLines("0055_port_ATM_16", 16, 64, c1, c2);
                        }
                        else if (c1.name.Contains("0089_TEL_16"))
                        {
                            CreateOneToMoreLines("0089_TEL_16", 16, 121, c1, c2);
                        }
                        else if (c1.name.Contains("0089_TEL_8"))
                        {
                            CreateOneToMoreLines("0089_TEL_8", 8, 121, c1, c2);
                        }
                        else
                        {
                            CreateLanView(c1, c2);
                        }
                    }
                }
                else
                {
                    CreateLanView(c1, c2);
                }
            }
            else if (alignType == LanViewAlignType.Segments)
            {
                var lan = VRController.Instance.GetLanDataBy(c1, c2);
                lan.lanType = c1.data.lanType;
                CreateLanView(c1, null, lan);
                CreateLanView(c2, null, lan);
            }
            else
            {
                var lan = VRController.Instance.GetLanDataBy(c1, c2);
                lan.lanType = c1.data.lanType;
                VRController.Instance.AddLanData(lan, lan.sNumber);

                VRController.CreateJTs(c1, c2);
                CurrRoom.UpdateLanViews();
            }
        }


    }

    /// <summary>
    /// Asks for a view with an empty serial; a newly created view gets fresh lan parameters. Unlike
    /// the overload that takes a LanData, this one does not refresh the room's lan views.
    /// </summary>
    LanData CreateLanView(PlugView c1, PlugView c2)
    {
        bool isIns;
        var lv = VRController.Instance.GetLanViewBy(c1, c2, out isIns, string.Empty);
        if (isIns)
        {
            this.InitLanParams(lv.data);
        }

        isUpdateLans = true;
        lv.UpdateView();

        return lv.data;
    }
    #endregion



    /// <summary>
    /// Destroys everything under cabinetParent, drops the selection, and clears both controllers.
    /// </summary>
    public void Clear()
    {
        CGTools.DestroyAllChildren(cabinetParent);
        CurrBuildComSelected = null;

        VRController.Instance.Clear();
        UIController.Instance.Clear();
    }
    //右键单击切换Attachment方向  允许父物体控制子物体的触发
    public void RotatePropByClockwise(int dir)
    {
        // Turns the devices parent's attachment by 90° in the direction dir, which lets it rotate
        // its children.
        if (devicesParent != null)
        {
            devicesParent.GetComponent<AttachBase>().Yaw90(dir);
        }
    }

    /// <summary>
    /// Hands line-frame creation to VRController.
    /// </summary>
    public void DrawLineFrames()
    {
        VRController.Instance.CreateLineFrames();
    }
}
