/*
 * Builds the vertex path for a cable drawn between two plug transforms, and registers that cable
 * with the power components it connects. Draw reads the plugs' PlugView data and their device and
 * cabinet ancestors. DrawLine then picks a shape by lan and power type: either a routed path that
 * climbs to a shared top height and steps back, or one of the helpers DrawUPSLine, DrawCALine,
 * DrawAccumulatorLine, DrawCIRLine and DrawCameraLine. Each path goes to a CurveLineRenderer in
 * two halves: the first runs from the source plug outward, and the second is built from the target
 * and then reversed. Drawing also fills tranPow and tranSou, which Update polls every frame to
 * show undervoltage sparks, and a shock case tips over a shared person object with DOTween.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One instance stands for one cable. The Contains(this) checks below keep it from being added
/// twice to the same power or device list, so any registration side effects run only on the first
/// draw.
/// </summary>
public class MyCurveRenderer : MonoBehaviour
{
    /// <summary>
    /// Receives every path built by Draw, DrawLimitLink and the helper methods, and ResetMaterial
    /// also restyles it.
    /// </summary>
    public CurveLineRenderer line0;
    public CurveLineRenderer line1;
    /// <summary>
    /// Only ResetMaterial touches this renderer here, giving it the same material settings as
    /// line0.
    /// </summary>
    public CurveLineRenderer line2;

    /// <summary>
    /// This is one of the four conditions CheakIsUnderVolt needs before it shows sparks. It is only
    /// read in this class, in the per-frame check.
    /// </summary>
    public bool isUnderVolt;
    /// <summary>
    /// The second vertex of a routed path sits this far along the plug's own forward axis, so the
    /// cable leaves the socket straight. Example: a plug at z 1.0 facing +z gives z 1.01.
    /// </summary>
    public float forwardOffset = 0.01f;

    [Space(12)]
    public float backwardOffset = 0.35f;
    /// <summary>
    /// 点亮
    /// </summary>
    public Transform spark;

    /// <summary>
    /// Chooses whether the extra sideways point of a routed path uses the x of DrawHelper.leftPoint
    /// or of DrawHelper.rightPoint. It only matters when the two plugs are more than 0.5 apart in
    /// z.
    /// </summary>
    public LinesAlign align;

    public static bool AlignToCabinetRight = false;

    /// <summary>
    /// The PWRC plug of a PWRUPS or PWRSource link, set by DrawUPSLine and DrawCamLine. While it is
    /// null, the per-frame undervoltage check does nothing. Once set, it must carry GetSwitch,
    /// because CheakIsUnderVolt reads that component without a null test.
    /// </summary>
    public Transform tranPow;
    /// <summary>
    /// The PWRUPS or PWRSource plug paired with tranPow. The first child of its grandparent
    /// supplies the PowerSourceControl whose pwrOpen is read by both attachEle and the spark check.
    /// </summary>
    public Transform tranSou;

    /// <summary>
    /// Records the supply-side plug for PWRD/PWRT links, PWRA links, architecture links and
    /// negative PWRT terminals. It is not read within this class.
    /// </summary>
    public Transform tranPower;
    /// <summary>
    /// The device-side plug paired with tranPower, filled for PWRD/PWRT links and architecture
    /// links.
    /// </summary>
    public Transform tranDevices;
    /// <summary>
    /// Copies the source's pwrOpen at the moment a PWRUPS or PWRSource link is first registered.
    /// Redraws after that skip the assignment, so it does not follow later switch changes.
    /// </summary>
    public bool attachEle = false;

    //相交火花
    public bool attachEleA = false;
    /// <summary>
    /// attachEleA above copies PowerAC.isOpen on an architecture link's first registration. This
    /// flag turns true when a link reaches a negative PWRT terminal while its PowerDC switch is
    /// open and learningPower is on, the same moment the shock scene plays. It turns false for a
    /// negative terminal otherwise.
    /// </summary>
    public bool attachEleD = false;

    /// <summary>
    /// Set in Draw from whichever plug has a PlugView. It keeps its previous value if neither plug
    /// has one. It suppresses the half-width side step for tall devices, and it decides whether the
    /// straight-line branch of DrawLine draws anything at all.
    /// </summary>
    private bool isPlugPWR;

    /// <summary>
    /// left maps to DrawHelper.leftPoint and right maps to DrawHelper.rightPoint when computing
    /// alignX.
    /// </summary>
    public enum LinesAlign
    {
        left,
        right
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The spark condition depends on switch and source flags that can change after the cable
        // is drawn, so it is checked every frame rather than once in Draw.
        CheakIsUnderVolt();
    }

    /// <summary>
    /// Both plugs need a parent, because their parents are read as device attach points. The routed
    /// branches in DrawLine also call GetComponent&lt;PlugView&gt;() on each plug without a null
    /// test.
    /// </summary>
    public void Draw(Transform tranFrom, Transform tranTo)
    {
        PlugView plugView = tranFrom.GetComponent<PlugView>();
        // The source plug's PlugView takes priority and the target's is only a fallback, so when
        // both exist, isPlugPWR reflects the source.
        if (plugView == null) plugView = tranTo.GetComponent<PlugView>();
        if (plugView != null)
        {
            isPlugPWR = plugView.data.lanType == LanType.PWR;
        }

        // The direct parents are the device attach points, and they may be null. The cabinet
        // lookup below searches up the hierarchy, so for a plug mounted directly on its cabinet,
        // dp and cv can be the same object; DrawLine tests for this with da == dp.
        AttachBase dp0 = tranFrom.parent.GetComponent<AttachBase>();
        AttachBase dp1 = tranTo.parent.GetComponent<AttachBase>();

        // The CabinetView values are passed as DrawLine's AttachBase parameters da0 and da1, so
        // this type must convert to AttachBase.
        CabinetView cv0 = tranFrom.GetComponentInParent<CabinetView>();
        CabinetView cv1 = tranTo.GetComponentInParent<CabinetView>();


        // Moves this object to the world origin before world-space plug positions are turned into
        // vertices.
        transform.position = Vector3.zero;

        // Only line0 is drawn, with the cabinets passed in the da slots.
        DrawLine(line0, tranFrom, tranTo, dp0, cv0, dp1, cv1);
    }

    //专门用来画机柜和PDU的连线
    public void DrawLimitLink(Transform tranFrom, Transform tranTo, bool isGPS)
    {
        // Same origin reset as Draw. This path does no PlugView, device or cabinet lookup, so
        // isPlugPWR and every bookkeeping field keep their values.
        transform.position = Vector3.zero;
        DrawSimpleLine(line0, tranFrom, tranTo, isGPS);
    }

    public void ResetMaterial(LanType lanType, PlugView c1)
    {
        // Applies one plug's settings to line0 and line2; line1 is left as it is.
        line0.SetMaterial0(lanType, c1);
        line2.SetMaterial0(lanType, c1);
    }

    public void ResetMaterial(LanType lanType, PlugView c1, PlugView c2)
    {
        // Two-plug overload that styles the same two renderers.
        line0.SetMaterial0(lanType, c1, c2);
        line2.SetMaterial0(lanType, c1, c2);
    }

    /// <summary>
    /// Elbow path in world space, with no PlugView lookup: the start, a step along the start plug's
    /// forward, an optional step along its right, a vertical move to the target's height, then the
    /// target. That gives five points, or four without the side step.
    /// </summary>
    public void DrawSimpleLine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, bool isGPS)
    {
        line.enabled = true;
        line.ClearVertices();
        float forwardStep = 0.07f;
        float rightStep = 0.1f;
        // Links flagged isGPS use shorter steps: 0.01 forward and 0.02 right, instead of 0.07 and
        // 0.1.
        if (isGPS)
        {
            forwardStep = 0.01f;
            rightStep = 0.02f;
        }
        List<Vector3> linePoints = new List<Vector3>();
        //第一个点：振动杆连接点，就是起始点
        linePoints.Add(tranFrom.position);
        //正前方偏移0.07
        Vector3 currentPos = tranFrom.position;
        currentPos += tranFrom.forward * forwardStep;
        linePoints.Add(currentPos);

        bool hasOffsetRight = true;
        // Only isGPS links can skip the side step. The horizontal direction to the target is
        // normalized and dotted with world X, and the step is kept only when the result is under
        // 0.1. Example: a target along +z gives 0, so the step is kept; a target along +x gives 1,
        // so it is skipped. Plugs sharing x and z give a zero vector, a dot of 0, and the step is
        // kept.
        if (isGPS)
        {
            Vector3 dir = tranTo.position - tranFrom.position;
            dir.y = 0;
            dir.Normalize();
            hasOffsetRight = Mathf.Abs(Vector3.Dot(dir, Vector3.right)) < 0.1f;
        }
        //如果完全在左边或者右边，不要偏移
        if (hasOffsetRight)
        {
            //右方偏移0.1
            currentPos += tranFrom.right * rightStep;
            linePoints.Add(currentPos);
        }

        //垂直降到下面
        //垂直降到柜子上的PDU的高度
        currentPos.y = tranTo.position.y;
        // The vertical move keeps the x and z of the last offset point, so the final segment runs
        // level at the target's height straight into the target.
        linePoints.Add(currentPos);
        linePoints.Add(tranTo.position);
        // The whole path goes out in a single SetVertices call, unlike the two-half paths used by
        // DrawLine.
        line.SetVertices(linePoints);
    }

    /// <summary>
    /// Picks a path shape from the two plugs' PlugView types, builds it, and registers this cable
    /// with the components it joins. dp0 and dp1 are the plugs' parent devices and da0 and da1
    /// their cabinets, and every GetComponent&lt;PlugView&gt;() here assumes both plugs carry one.
    /// </summary>
    private void DrawLine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, AttachBase dp0, AttachBase da0, AttachBase dp1, AttachBase da1)
    {
        // A routed path is used when neither plug is a PWR lan type, for a PWRD/PWRT pair in
        // either order, or for a PWRA/PWRA pair. Any other pairing that involves a PWR plug falls
        // to the final else branch, which handles the PWRUPS, PWRAC, PWRF and ANTC/ANTT links.
        if ((tranFrom.GetComponent<PlugView>().data.lanType != LanType.PWR && tranTo.GetComponent<PlugView>().data.lanType != LanType.PWR) || (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRD && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRT) || (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRD && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRT) || (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRA && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRA))
        {
            // Camera links: FE-to-FE links get the routed path with camera offsets. In the
            // BuildSceneRoom scene, other camera links get the standard routed path. Everywhere
            // else they go to DrawCameraLine.
            if (tranFrom.GetComponent<PlugView>().line == lineType.cam || tranTo.GetComponent<PlugView>().line == lineType.cam)//机房摄像机
            {
                if (tranFrom.GetComponent<PlugView>().data.lanType == LanType.FE && tranTo.GetComponent<PlugView>().data.lanType == LanType.FE)//生成连线
                {
                    line.enabled = true;
                    line.ClearVertices();
                    // x for the extra sideways point, added only when isExpendX holds.
                    float alignX = align == LinesAlign.left ? DrawHelper.Instance.leftPoint.position.x : DrawHelper.Instance.rightPoint.position.x;
                    //是否在立柜左右两侧
                    Boolean isExpendX = Mathf.Abs(tranFrom.position.z - tranTo.position.z) > 0.5f;
                    float posOffx = 0.25f;
                    // Camera-variant offsets: posOffz 0.5 and posOffx1 0.5, where the other routed
                    // paths use 0.31 and 0.26. posOffz never changes x, because Vector3.forward
                    // has no x component, so only posOffx along the cabinet's right axis moves it.
                    float posOffz = 0.5f;
                    float posOffy = -0.025f;
                    float posOffx1 = 0.5f;

                    List<Vector3> linePoints = new List<Vector3>();
                    linePoints.Add(tranFrom.position);
                    // For a plug under a parent named with cam, the second point is that parent's
                    // child at index 4; otherwise it is a forwardOffset step along the plug's
                    // facing. The index-4 read comes before the name test, so the parent needs at
                    // least five children in both cases.
                    Vector3 vn = tranFrom.parent.GetChild(4).position;
                    if (tranFrom.parent.name.Contains("cam"))
                    {
                        vn = tranFrom.parent.GetChild(4).position;
                    }
                    else
                    {
                        vn = tranFrom.position + tranFrom.transform.forward * forwardOffset;
                    }
                    linePoints.Add(vn);
                    // Applies to a plug on a separate device inside a cabinet. Tall devices
                    // (collider height above width) that are not power plugs first step half their
                    // width toward -x, then the path moves to the device's pivot height. Example:
                    // a collider 0.4 wide and 1.2 tall shifts x by -0.2.
                    if (dp0 != null && da0 != dp0)
                    {
                        Vector3 deviceSize = dp0.GetComponent<BoxCollider>().size;
                        if (deviceSize.y > deviceSize.x && !isPlugPWR)
                        {
                            vn.x -= deviceSize.x / 2;
                            linePoints.Add(vn);
                        }
                        // For device_04_osn devices, subtracting the negative v puts the point
                        // 0.15 above the device pivot instead of at it.
                        if (dp0.name.Contains("device_04_osn"))
                        {
                            float v = -0.15f;
                            vn.y = dp0.transform.position.y - v;
                        }
                        else
                        {
                            vn.y = dp0.transform.position.y;
                        }
                        linePoints.Add(vn);
                    }
                    //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
                    else if (dp0 != null && dp0 == da0 && dp0.name.Contains("device_periphery_Power"))
                    {
                        // A plug mounted directly on a device_periphery_Power cabinet drops 0.025
                        // and switches posOffx to posOffx1 for the cabinet offset below. The
                        // switched value is not reset, so the target half uses it as well.
                        posOffx = posOffx1;
                        vn.y += posOffy;
                        linePoints.Add(vn);
                    }
                    // x moves to the cabinet's position plus posOffx along the cabinet's right
                    // axis, while y and z stay. Example: a cabinet at x 2 with right (1,0,0) and
                    // posOffx 0.25 gives x 2.25.
                    if (da0 != null)
                    {
                        Transform trans0 = da0.transform;
                        vn.x = (trans0.position + Vector3.forward * posOffz + trans0.right * posOffx).x;
                        linePoints.Add(vn);
                    }
                    // Overwrites the shared DrawHelper.lanLineTopPointY with leftPoint's height
                    // plus 0.03 and then uses it, so every routed cable climbs to the same height.
                    // The target half reuses topY.
                    float topY = DrawHelper.Instance.lanLineTopPointY;
                    DrawHelper.Instance.lanLineTopPointY = DrawHelper.Instance.leftPoint.position.y + 0.03f;
                    topY = DrawHelper.Instance.lanLineTopPointY;
                    vn.y = topY;
                    linePoints.Add(vn);
                    // Steps back along world -Z by backwardOffset at the top height. With
                    // isExpendX, one more point at alignX keeps the same height and depth.
                    Vector3 temp1 = vn - Vector3.forward * backwardOffset;
                    linePoints.Add(temp1);
                    if (isExpendX) linePoints.Add(new Vector3(alignX, temp1.y, temp1.z));



                    // The first half runs from the source plug outward to the top.
                    line.SetVertices(linePoints);



                    linePoints.Clear();
                    // The second half is built from the target plug outward by the same rules,
                    // with two differences: there is no device_04_osn case, and the in-cabinet
                    // test looks for Power_Cabinet rather than device_periphery_Power.
                    linePoints.Add(tranTo.position);
                    if (tranTo.parent.name.Contains("cam"))
                    {
                        vn = tranTo.parent.GetChild(4).position;
                    }
                    else
                    {
                        vn = tranTo.position + tranTo.transform.forward * forwardOffset;
                    }
                    linePoints.Add(vn);
                    if (dp1 != null && da1 != dp1)
                    {
                        Vector3 deviceSize = dp1.GetComponent<BoxCollider>().size;
                        if (deviceSize.y > deviceSize.x && !isPlugPWR)
                        {
                            vn.x -= deviceSize.x / 2;
                            linePoints.Add(vn);
                        }
                        vn.y = dp1.transform.position.y;
                        linePoints.Add(vn);
                    }
                    //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
                    else if (dp1 != null && dp1 == da1 && dp1.name.Contains("Power_Cabinet"))
                    {
                        posOffx = posOffx1;
                        vn.y += posOffy;
                        linePoints.Add(vn);
                    }
                    if (da1 != null)
                    {
                        Transform trans1 = da1.transform;
                        vn.x = (trans1.position + Vector3.forward * posOffz + trans1.right * posOffx).x;
                        linePoints.Add(vn);
                    }
                    vn.y = topY;
                    linePoints.Add(vn);
                    Vector3 temp0 = vn - Vector3.forward * backwardOffset;
                    linePoints.Add(temp0);
                    if (isExpendX) linePoints.Add(new Vector3(alignX, temp0.y, temp0.z));
                    //画好这条线后反转图像 因为要按顺序优先
                    linePoints.Reverse();

                    // After the Reverse, this list starts at the top and ends at the target plug.
                    line.SetVertices(linePoints);

                }
                else if (VRController.Instance.currMapScene == MapScene.BuildSceneRoom)
                {
                    // Same shape as the FE camera case but with the standard offsets (posOffz
                    // 0.31, posOffx1 0.26), and with no child lookup for cam parents.
                    line.enabled = true;
                    line.ClearVertices();
                    float alignX = align == LinesAlign.left ? DrawHelper.Instance.leftPoint.position.x : DrawHelper.Instance.rightPoint.position.x;
                    //是否在立柜左右两侧
                    Boolean isExpendX = Mathf.Abs(tranFrom.position.z - tranTo.position.z) > 0.5f;
                    float posOffx = 0.25f;
                    float posOffz = 0.31f;
                    float posOffy = -0.025f;
                    float posOffx1 = 0.26f;

                    List<Vector3> linePoints = new List<Vector3>();
                    linePoints.Add(tranFrom.position);
                    Vector3 vn = tranFrom.position + tranFrom.transform.forward * forwardOffset;
                    linePoints.Add(vn);
                    if (dp0 != null && da0 != dp0)
                    {
                        Vector3 deviceSize = dp0.GetComponent<BoxCollider>().size;
                        if (deviceSize.y > deviceSize.x && !isPlugPWR)
                        {
                            vn.x -= deviceSize.x / 2;
                            linePoints.Add(vn);
                        }
                        if (dp0.name.Contains("device_04_osn"))
                        {
                            float v = -0.15f;
                            vn.y = dp0.transform.position.y - v;
                        }
                        else
                        {
                            vn.y = dp0.transform.position.y;
                        }
                        linePoints.Add(vn);
                    }
                    //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
                    else if (dp0 != null && dp0 == da0 && dp0.name.Contains("device_periphery_Power"))
                    {
                        posOffx = posOffx1;
                        vn.y += posOffy;
                        linePoints.Add(vn);
                    }
                    if (da0 != null)
                    {
                        Transform trans0 = da0.transform;
                        vn.x = (trans0.position + Vector3.forward * posOffz + trans0.right * posOffx).x;
                        linePoints.Add(vn);
                    }
                    float topY = DrawHelper.Instance.lanLineTopPointY;
                    DrawHelper.Instance.lanLineTopPointY = DrawHelper.Instance.leftPoint.position.y + 0.03f;
                    topY = DrawHelper.Instance.lanLineTopPointY;
                    vn.y = topY;
                    linePoints.Add(vn);
                    Vector3 temp1 = vn - Vector3.forward * backwardOffset;
                    linePoints.Add(temp1);
                    if (isExpendX) linePoints.Add(new Vector3(alignX, temp1.y, temp1.z));

                    line.SetVertices(linePoints);



                    linePoints.Clear();
                    linePoints.Add(tranTo.position);
                    vn = tranTo.position + tranTo.transform.forward * forwardOffset;
                    linePoints.Add(vn);
                    if (dp1 != null && da1 != dp1)
                    {
                        Vector3 deviceSize = dp1.GetComponent<BoxCollider>().size;
                        if (deviceSize.y > deviceSize.x && !isPlugPWR)
                        {
                            vn.x -= deviceSize.x / 2;
                            linePoints.Add(vn);
                        }
                        vn.y = dp1.transform.position.y;
                        linePoints.Add(vn);
                    }
                    //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
                    else if (dp1 != null && dp1 == da1 && dp1.name.Contains("Power_Cabinet"))
                    {
                        posOffx = posOffx1;
                        vn.y += posOffy;
                        linePoints.Add(vn);
                    }
                    if (da1 != null)
                    {
                        Transform trans1 = da1.transform;
                        vn.x = (trans1.position + Vector3.forward * posOffz + trans1.right * posOffx).x;
                        linePoints.Add(vn);
                    }
                    vn.y = topY;
                    linePoints.Add(vn);
                    Vector3 temp0 = vn - Vector3.forward * backwardOffset;
                    linePoints.Add(temp0);
                    if (isExpendX) linePoints.Add(new Vector3(alignX, temp0.y, temp0.z));

                    linePoints.Reverse();
                    line.SetVertices(linePoints);
                }
                else
                {
                    // Camera links outside BuildSceneRoom that are not FE-to-FE use
                    // DrawCameraLine, which drops to a fixed height instead of climbing.
                    DrawCameraLine(line, tranFrom, tranTo, dp0, da0, dp1, da1);//摄像头连线
                }
            }
            else if (tranFrom.GetComponent<PlugView>().line != lineType.cam && tranTo.GetComponent<PlugView>().line != lineType.cam)
            {
                // Standard routed path for links where neither plug is a camera. The geometry is
                // built first, and the same call then registers the PWRD/PWRT, PWRA and
                // architecture links below.
                line.enabled = true;
                line.ClearVertices();
                float alignX = align == LinesAlign.left ? DrawHelper.Instance.leftPoint.position.x : DrawHelper.Instance.rightPoint.position.x;
                //是否在立柜左右两侧
                Boolean isExpendX = Mathf.Abs(tranFrom.position.z - tranTo.position.z) > 0.5f;
                float posOffx = 0.25f;
                float posOffz = 0.31f;
                float posOffy = -0.025f;
                float posOffx1 = 0.26f;

                List<Vector3> linePoints = new List<Vector3>();
                linePoints.Add(tranFrom.position);
                Vector3 vn = tranFrom.position + tranFrom.transform.forward * forwardOffset;
                linePoints.Add(vn);
                if (dp0 != null && da0 != dp0)
                {
                    Vector3 deviceSize = dp0.GetComponent<BoxCollider>().size;
                    if (deviceSize.y > deviceSize.x && !isPlugPWR)
                    {
                        vn.x -= deviceSize.x / 2;
                        linePoints.Add(vn);
                    }
                    if (dp0.name.Contains("device_04_osn"))
                    {
                        float v = -0.15f;
                        vn.y = dp0.transform.position.y - v;
                    }
                    else
                    {
                        vn.y = dp0.transform.position.y;
                    }
                    linePoints.Add(vn);
                }
                //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
                else if (dp0 != null && dp0 == da0 && dp0.name.Contains("device_periphery_Power"))
                {
                    posOffx = posOffx1;
                    vn.y += posOffy;
                    linePoints.Add(vn);
                }
                if (da0 != null)
                {
                    Transform trans0 = da0.transform;
                    vn.x = (trans0.position + Vector3.forward * posOffz + trans0.right * posOffx).x;
                    linePoints.Add(vn);
                }
                float topY = DrawHelper.Instance.lanLineTopPointY;
                DrawHelper.Instance.lanLineTopPointY = DrawHelper.Instance.leftPoint.position.y + 0.03f;
                topY = DrawHelper.Instance.lanLineTopPointY;
                vn.y = topY;
                linePoints.Add(vn);
                Vector3 temp1 = vn - Vector3.forward * backwardOffset;
                linePoints.Add(temp1);
                if (isExpendX) linePoints.Add(new Vector3(alignX, temp1.y, temp1.z));

                line.SetVertices(linePoints);



                linePoints.Clear();
                linePoints.Add(tranTo.position);
                vn = tranTo.position + tranTo.transform.forward * forwardOffset;
                linePoints.Add(vn);
                if (dp1 != null && da1 != dp1)
                {
                    Vector3 deviceSize = dp1.GetComponent<BoxCollider>().size;
                    if (deviceSize.y > deviceSize.x && !isPlugPWR)
                    {
                        vn.x -= deviceSize.x / 2;
                        linePoints.Add(vn);
                    }
                    vn.y = dp1.transform.position.y;
                    linePoints.Add(vn);
                }
                //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
                else if (dp1 != null && dp1 == da1 && dp1.name.Contains("Power_Cabinet"))
                {
                    posOffx = posOffx1;
                    vn.y += posOffy;
                    linePoints.Add(vn);
                }
                if (da1 != null)
                {
                    Transform trans1 = da1.transform;
                    vn.x = (trans1.position + Vector3.forward * posOffz + trans1.right * posOffx).x;
                    linePoints.Add(vn);
                }
                vn.y = topY;
                linePoints.Add(vn);
                Vector3 temp0 = vn - Vector3.forward * backwardOffset;
                linePoints.Add(temp0);
                if (isExpendX) linePoints.Add(new Vector3(alignX, temp0.y, temp0.z));

                linePoints.Reverse();
                line.SetVertices(linePoints);

                //开关通电连接情况
                if (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRD && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
                {
                    // PWRD plug to PWRT plug. The whole block runs once per terminal grandparent:
                    // after this renderer is in that DevecesLine list, redraws skip the
                    // registration and the shock handling.
                    if (!tranTo.parent.parent.GetComponent<DevecesLine>().line.Contains(this))
                    {
                        tranTo.parent.parent.GetComponent<DevecesLine>().line.Add(this);
                        tranTo.parent.parent.GetComponent<DevecesLine>().lineDev.Add(this);
                        tranPower = tranTo;
                        tranDevices = tranFrom;
                        // Points the device's UnderVoltageDev at the terminal's grandparent as its
                        // power, then clears and rebuilds lineD when it exists.
                        tranFrom.parent.GetComponent<UnderVoltageDev>().power = tranTo.parent.parent;
                        if (tranFrom.parent.GetComponent<UnderVoltageDev>().lineD != null)
                        {
                            tranFrom.parent.GetComponent<UnderVoltageDev>().lineD.Clear();
                            tranFrom.parent.GetComponent<UnderVoltageDev>().LineRight();
                        }
                        // Only a negative terminal (isPositive false) can start the shock scene,
                        // and only while its PowerDC switch is open and VRController.learningPower
                        // is on.
                        if (tranTo.GetComponent<BatteryEleOpp>().isPositive == false)
                        {
                            if (tranTo.parent.GetComponent<PowerDC>().isOpen && VRController.Instance.learningPower)
                            {
                                attachEleD = true;
                                // The key is the 触电 prefix plus the cabinet name, so each cabinet
                                // is listed once, and currBuild receives the terminal plug.
                                if (!Accident.Instance.listAccident.Contains("触电" + tranTo.parent.parent.name))
                                {
                                    Accident.Instance.listAccident.Add("触电" + tranTo.parent.parent.name);
                                    Accident.Instance.currBuild.Add(tranTo);
                                }
                                // The first shock instantiates the person under
                                // DrawHelper.personParent, and later shocks reuse
                                // DrawHelper.people, which DestroyPerson only hides. Either way
                                // the person is placed 0.2 above the cabinet and 1.5 along its
                                // forward. Example: a cabinet at the origin facing +z puts it at
                                // (0, 0.2, 1.5).
                                if (DrawHelper.Instance.personParent.childCount == 0)
                                {
                                    DrawHelper.Instance.people = Instantiate(DrawHelper.Instance.person.transform, DrawHelper.Instance.personParent);
                                    DrawHelper.Instance.people.GetChild(0).gameObject.SetActive(true);
                                    DrawHelper.Instance.people.transform.position = new Vector3(tranTo.transform.parent.parent.position.x, tranTo.transform.parent.parent.position.y + 0.2f, tranTo.transform.parent.parent.position.z) + tranTo.transform.parent.parent.forward * 1.5f;

                                    FallDown();
                                    DrawHelper.Instance.people.GetChild(0).GetComponent<ParticleSystem>().Play();
                                }
                                else
                                {
                                    DrawHelper.Instance.people.GetChild(0).gameObject.SetActive(true);
                                    DrawHelper.Instance.people.gameObject.SetActive(true);
                                    DrawHelper.Instance.people.GetChild(0).GetComponent<ParticleSystem>().Play();
                                    DrawHelper.Instance.people.transform.position = new Vector3(tranTo.transform.parent.parent.position.x, tranTo.transform.parent.parent.position.y + 0.2f, tranTo.transform.parent.parent.position.z) + tranTo.transform.parent.parent.forward * 1.5f;
                                    FallDown();

                                }

                                // The switch handle's local rotation is zeroed, and close is
                                // flipped rather than set, so each shock toggles it.
                                tranTo.parent.GetComponent<PowerDC>().openorCloseMachine.localRotation = Quaternion.Euler(0, 0, 0);
                                tranTo.parent.GetComponent<PowerDC>().close = !tranTo.parent.GetComponent<PowerDC>().close;
                            }
                            else
                            {
                                // A negative terminal with the switch shut or learning off leaves
                                // the flag false.
                                attachEleD = false;
                            }
                        }
                    }
                }
                else if (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRD && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRT && !tranFrom.parent.parent.GetComponent<DevecesLine>().line.Contains(this))
                {

                    // Mirror of the case above with the plugs swapped; this ordering also writes
                    // the 触电 key to Accident.accident.
                    tranFrom.parent.parent.GetComponent<DevecesLine>().line.Add(this);
                    tranFrom.parent.parent.GetComponent<DevecesLine>().lineDev.Add(this);
                    tranPower = tranFrom;
                    tranDevices = tranTo;
                    tranTo.parent.GetComponent<UnderVoltageDev>().power = tranFrom.parent.parent;
                    if (tranTo.parent.GetComponent<UnderVoltageDev>().lineD != null)
                    {
                        tranTo.parent.GetComponent<UnderVoltageDev>().lineD.Clear();
                        tranTo.parent.GetComponent<UnderVoltageDev>().LineRight();
                    }
                    if (tranFrom.GetComponent<BatteryEleOpp>().isPositive == false)
                    {
                        if (tranFrom.parent.GetComponent<PowerDC>().isOpen && VRController.Instance.learningPower)
                        {
                            attachEleD = true;
                            if (!Accident.Instance.listAccident.Contains("触电" + tranFrom.parent.parent.name))
                            {
                                Accident.Instance.listAccident.Add("触电" + tranFrom.parent.parent.name);
                                Accident.Instance.currBuild.Add(tranFrom);
                                Accident.Instance.accident = "触电";
                            }
                            if (DrawHelper.Instance.personParent.childCount == 0)
                            {
                                DrawHelper.Instance.people = Instantiate(DrawHelper.Instance.person.transform, DrawHelper.Instance.personParent);
                                DrawHelper.Instance.people.GetChild(0).gameObject.SetActive(true);
                                DrawHelper.Instance.people.transform.position = new Vector3(tranFrom.transform.parent.parent.position.x, tranFrom.transform.parent.parent.position.y + 0.2f, tranFrom.transform.parent.parent.position.z) + tranFrom.transform.parent.parent.forward * 1.5f;

                                FallDown();
                                DrawHelper.Instance.people.GetChild(0).GetComponent<ParticleSystem>().Play();
                            }
                            else
                            {
                                DrawHelper.Instance.people.GetChild(0).gameObject.SetActive(true);
                                DrawHelper.Instance.people.gameObject.SetActive(true);
                                DrawHelper.Instance.people.GetChild(0).GetComponent<ParticleSystem>().Play();
                                DrawHelper.Instance.people.transform.position = new Vector3(tranFrom.transform.parent.parent.position.x, tranFrom.transform.parent.parent.position.y + 0.2f, tranFrom.transform.parent.parent.position.z) + tranFrom.transform.parent.parent.forward * 1.5f;
                                FallDown();

                            }
                            tranFrom.parent.GetComponent<PowerDC>().openorCloseMachine.localRotation = Quaternion.Euler(0, 0, 0);
                            tranFrom.parent.GetComponent<PowerDC>().close = !tranFrom.parent.GetComponent<PowerDC>().close;
                        }
                        else
                        {
                            attachEleD = false;
                        }
                    }

                }

                //交流
                if (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRA && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRA)
                {

                    // PWRA link between a Power plug and a Devices plug, in either order. The
                    // device plug's parent DeviceAC, if present, gets this renderer once, and
                    // tranPower names the power plug. These checks are separate ifs, so they can
                    // run in addition to the PWRD/PWRT block.
                    if ((tranTo.GetComponent<PlugView>().devicesCategory == DevicesCategory.Power) && (tranFrom.GetComponent<PlugView>().devicesCategory == DevicesCategory.Devices))
                    {
                        if (tranFrom.parent.GetComponent<DeviceAC>() != null && !tranFrom.parent.GetComponent<DeviceAC>().curveLines.Contains(this))
                        {
                            tranFrom.parent.GetComponent<DeviceAC>().curveLines.Add(this);
                            tranPower = tranTo;
                        }
                    }
                    else if ((tranTo.GetComponent<PlugView>().devicesCategory == DevicesCategory.Devices) && (tranFrom.GetComponent<PlugView>().devicesCategory == DevicesCategory.Power))
                    {
                        if (tranTo.parent.GetComponent<DeviceAC>() != null && !tranTo.parent.GetComponent<DeviceAC>().curveLines.Contains(this))
                        {
                            tranTo.parent.GetComponent<DeviceAC>().curveLines.Add(this);
                            tranPower = tranFrom;
                        }
                    }

                }
                //电源口与供电设备连线
                if (tranFrom.GetComponent<PlugView>().devicestype == DevicesType.devices && tranTo.GetComponent<PlugView>().devicestype == DevicesType.architecture)
                {
                    // Devices plug to architecture plug. Registration goes into the PowerAC on the
                    // lightAC's switchAC, which must exist on the architecture plug's parent.
                    // attachEleA copies that switch's isOpen at first registration.
                    if (!tranTo.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().lineDevA.Contains(this))
                    {
                        tranTo.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().lineDevA.Add(this);
                        tranPower = tranTo;
                        tranDevices = tranFrom;
                        if (tranTo.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().isOpen)
                        {
                            attachEleA = true;
                        }
                        else
                        {
                            attachEleA = false;
                        }
                    }
                }
                else if (tranTo.GetComponent<PlugView>().devicestype == DevicesType.devices && tranFrom.GetComponent<PlugView>().devicestype == DevicesType.architecture)
                {
                    // Same as above with the plug roles swapped.
                    if (!tranFrom.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().lineDevA.Contains(this))
                    {
                        tranFrom.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().lineDevA.Add(this);
                        tranPower = tranFrom;
                        tranDevices = tranTo;
                        if (tranFrom.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().isOpen)
                        {
                            attachEleA = true;
                        }
                        else
                        {
                            attachEleA = false;
                        }
                    }
                }
            }
        }
        else//画直线
        {
            // The helpers chosen below build their own vertices. Nothing is drawn unless isPlugPWR
            // holds, so other pairings leave the line as it was.
            List<Vector3> linePoints = new List<Vector3>();
            linePoints.Add(tranFrom.position);
            Vector3 vn = tranFrom.position + tranFrom.transform.forward * forwardOffset;
            linePoints.Add(vn);
            if (isPlugPWR)
            {
                //UPS-主变发电机-UPS
                if ((tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRUPS && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRC) || (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRUPS && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRC) || (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRSource && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRC) || (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRSource && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRC))
                {
                    // A PWRUPS or PWRSource plug paired with PWRC, in either order, goes to
                    // DrawUPSLine, which also sets tranPow and tranSou.
                    DrawUPSLine(line, tranFrom, tranTo, dp0, da0, dp1, da1);
                }
                else if (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRAC && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRAC)
                {
                    // PWRAC/PWRAC link: each plug's grandparent LinkCheck records its end. The
                    // line is drawn only when both devices share a parent; otherwise only the ends
                    // are recorded. dp0 and dp1 must be non-null here.
                    tranFrom.parent.parent.GetComponent<LinkCheck>().plugStart = tranFrom;
                    tranTo.parent.parent.GetComponent<LinkCheck>().PlugEnd = tranTo;

                    if (dp0.transform.parent == dp1.transform.parent)
                    {
                        DrawAccumulatorLine(line, tranFrom, tranTo, dp0, da0, dp1, da1);
                    }
                }
                else if ((tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRC && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRF))
                {
                    // PWRC/PWRF pairs also use DrawUPSLine. Its registration checks match only
                    // PWRUPS or PWRSource, so for these it draws the geometry alone.
                    DrawUPSLine(line, tranFrom, tranTo, dp0, da0, dp1, da1);
                }
                else if (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRF && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRC)
                {
                    DrawUPSLine(line, tranFrom, tranTo, dp0, da0, dp1, da1);
                }
                else if (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRAC && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
                {
                    // PWRAC to PWRT: both LinkCheck ends go on the PWRAC plug's grandparent, and
                    // DrawCALine receives the PWRAC plug first.
                    tranFrom.parent.parent.GetComponent<LinkCheck>().plugStart = tranFrom;
                    tranFrom.parent.parent.GetComponent<LinkCheck>().PlugEnd = tranTo;
                    DrawCALine(line, tranFrom, tranTo, dp0, da0, dp1, da1);
                    //开关通电
                    if (tranTo.GetComponent<BatteryEleOpp>().isPositive == false && !tranTo.parent.GetComponent<BatteryLine>().line.Contains(this))
                    {
                        tranPower = tranTo;
                        tranTo.parent.GetComponent<BatteryLine>().line.Add(this);
                    }
                    if (!tranTo.parent.parent.GetComponent<DevecesLine>().line.Contains(this))
                        tranTo.parent.parent.GetComponent<DevecesLine>().line.Add(this);


                }
                else if (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRAC && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
                {
                    // Mirror of the case above. The DrawCALine arguments are swapped too, so the
                    // PWRAC side still comes first.
                    tranTo.parent.parent.GetComponent<LinkCheck>().plugStart = tranTo;
                    tranTo.parent.parent.GetComponent<LinkCheck>().PlugEnd = tranFrom;
                    DrawCALine(line, tranTo, tranFrom, dp1, da1, dp0, da0);
                    //开关通电
                    if (tranFrom.GetComponent<BatteryEleOpp>().isPositive == false && !tranFrom.parent.GetComponent<BatteryLine>().line.Contains(this))
                    {
                        tranPower = tranFrom;
                        tranFrom.parent.GetComponent<BatteryLine>().line.Add(this);

                    }
                    if (!tranFrom.parent.parent.GetComponent<DevecesLine>().line.Contains(this))
                        tranFrom.parent.parent.GetComponent<DevecesLine>().line.Add(this);


                }
                else if (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.ANTC && tranTo.GetComponent<PlugView>().pwrtype == PwrType.ANTT)
                {
                    // DrawCIRLine is always given the ANTC plug first, in both orderings.
                    DrawCIRLine(line, tranFrom, tranTo, dp0, da0, dp1, da1);
                }
                else if (tranTo.GetComponent<PlugView>().pwrtype == PwrType.ANTC && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.ANTT)
                {
                    DrawCIRLine(line, tranTo, tranFrom, dp1, da1, dp0, da0);
                }

            }
        }
    }
    /// <summary>
    /// Two short pieces. The first is the source plug, a 0.03 step forward and, when there is a
    /// cabinet, a point 1.5 toward -x at the plug's height; for example, a plug at x 3.0 gives x
    /// 1.5. The second anchors on the first child of the target's parent, not on the target itself,
    /// with its own 0.03 step.
    /// </summary>
    private void DrawCIRLine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, AttachBase dp0, AttachBase da0, AttachBase dp1, AttachBase da1)
    {
        line.enabled = true;
        line.ClearVertices();
        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(tranFrom.position);
        Vector3 vn = tranFrom.position + tranFrom.transform.forward * 0.03f;
        linePoints.Add(vn);
        if (da0 != null)
        {
            //油机设备电源音响与天线线缆连接点
            linePoints.Add(new Vector3(tranFrom.position.x - 1.5f, tranFrom.position.y, tranFrom.position.z));
        }
        vn.y = tranTo.parent.GetChild(0).position.z;
        line.SetVertices(linePoints);





        linePoints.Clear();
        linePoints.Add(tranTo.parent.GetChild(0).position);
        vn = tranTo.parent.GetChild(0).position + tranTo.parent.GetChild(0).forward * 0.03f;
        linePoints.Add(vn);
        vn.y = tranTo.parent.GetChild(0).position.z;

        linePoints.Reverse();
        line.SetVertices(linePoints);
    }

    /// <summary>
    /// Same two-part drop shape and PowerSource registration as DrawUPSLine.
    /// </summary>
    private void DrawCamLine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, AttachBase dp0, AttachBase da0, AttachBase dp1, AttachBase da1)
    {
        line.enabled = true;
        line.ClearVertices();
        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(tranFrom.position);
        Vector3 vn = tranFrom.position + tranFrom.transform.forward * 0.03f;
        linePoints.Add(vn);

        if (da0 != null)
        {
            // Drops to world height -5 directly below the forward step.
            linePoints.Add(new Vector3(vn.x, -5, tranFrom.position.z));
        }
        vn.y = tranTo.position.z;
        line.SetVertices(linePoints);

        linePoints.Clear();
        linePoints.Add(tranTo.position);
        vn = tranTo.position + tranTo.transform.forward * 0.03f;
        linePoints.Add(vn);
        if (da1 != null)
        {
            linePoints.Add(new Vector3(vn.x, -5, tranTo.position.z));
        }
        //开关通电连接情况
        if ((tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRUPS && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRC) || (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRSource && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRC))
        {
            tranTo.GetComponent<GetSwitch>().layoutParent = tranFrom.parent.parent;
            if (!tranTo.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Contains(this))
            {
                tranTo.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Add(this);
                tranPow = tranTo;
                tranSou = tranFrom;
                if (tranFrom.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen == true)
                {
                    attachEle = true;
                }
                else
                {
                    attachEle = false;
                }

            }
        }
        else if ((tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRUPS && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRC) || (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRSource && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRC))
        {
            tranFrom.GetComponent<GetSwitch>().layoutParent = tranTo.parent.parent;
            if (!tranFrom.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Contains(this))
            {
                tranFrom.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Add(this);
                tranPow = tranFrom;
                tranSou = tranTo;
                if (tranTo.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen == true)
                {
                    attachEle = true;
                }
                else
                {
                    attachEle = false;
                }
            }
        }

        vn.y = tranTo.position.z;
        linePoints.Reverse();
        line.SetVertices(linePoints);

    }

    /// <summary>
    /// Camera geometry without power registration. Each plug gets a 0.03 forward step. Plugs under
    /// a cam parent then add a 0.03 step along this object's up and the point at child index 1 of
    /// the CameraInstall pole. With a cabinet, a final drop to y -5 follows, under that pole point
    /// or under the step.
    /// </summary>
    private void DrawCameraLine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, AttachBase dp0, AttachBase da0, AttachBase dp1, AttachBase da1)
    {
        line.enabled = true;
        line.ClearVertices();
        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(tranFrom.position);
        Vector3 vn = tranFrom.position + tranFrom.transform.forward * 0.03f;
        // pz uses this component's own up axis, not the plug's.
        Vector3 pz = vn + transform.up * 0.03f;
        linePoints.Add(vn);
        if (tranFrom.parent.name.Contains("cam"))
        {
            linePoints.Add(pz);
            linePoints.Add(tranFrom.parent.GetComponent<CameraInstall>().cameraPole.GetChild(1).position);
        }
        if (da0 != null)
        {
            //机房摄像头电源连接点“-”
            if (tranFrom.parent.name.Contains("cam"))
            {
                // The drop sits under the pole point, so the cable runs straight down the pole.
                linePoints.Add(new Vector3(tranFrom.parent.GetComponent<CameraInstall>().cameraPole.GetChild(1).position.x, -5, tranFrom.parent.GetComponent<CameraInstall>().cameraPole.GetChild(1).position.z));
            }
            else
            {
                linePoints.Add(new Vector3(vn.x, -5, tranFrom.position.z));
            }
        }
        vn.y = tranTo.position.z;
        line.SetVertices(linePoints);

        linePoints.Clear();
        // The target side mirrors the source side and is reversed so its list ends at the target
        // plug.
        linePoints.Add(tranTo.position);
        vn = tranTo.position + tranTo.transform.forward * 0.03f;
        linePoints.Add(vn);
        if (tranTo.parent.name.Contains("cam"))
        {
            linePoints.Add(vn + transform.up * 0.03f);
            linePoints.Add(tranTo.parent.GetComponent<CameraInstall>().cameraPole.GetChild(1).position);
        }
        if (da1 != null)
        {
            if (tranTo.parent.name.Contains("cam"))
            {
                linePoints.Add(new Vector3(tranTo.parent.GetComponent<CameraInstall>().cameraPole.GetChild(1).position.x, -5, tranTo.parent.GetComponent<CameraInstall>().cameraPole.GetChild(1).position.z));
            }
            else
            {
                linePoints.Add(new Vector3(vn.x, -5, tranTo.position.z));
            }
        }
        vn.y = tranTo.position.z;
        linePoints.Reverse();
        line.SetVertices(linePoints);

    }

    /// <summary>
    /// Two drops: each plug gets a 0.03 step along its forward and, when it has a cabinet, a point
    /// straight below at world y -5. Example: a plug at (1, 1.2, 3) facing +z gives (1, 1.2, 3.03),
    /// then (1, -5, 3).
    /// </summary>
    private void DrawUPSLine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, AttachBase dp0, AttachBase da0, AttachBase dp1, AttachBase da1)
    {
        line.enabled = true;
        line.ClearVertices();
        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(tranFrom.position);
        Vector3 vn = tranFrom.position + tranFrom.transform.forward * 0.03f;

        linePoints.Add(vn);
        if (da0 != null)
        {
            linePoints.Add(new Vector3(vn.x, -5, tranFrom.position.z));
        }
        vn.y = tranTo.position.z;
        line.SetVertices(linePoints);

        linePoints.Clear();
        linePoints.Add(tranTo.position);
        vn = tranTo.position + tranTo.transform.forward * 0.03f;
        linePoints.Add(vn);
        if (da1 != null)
        {
            linePoints.Add(new Vector3(vn.x, -5, tranTo.position.z));
        }
        //开关通电连接情况
        if ((tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRUPS && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRC) || (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRSource && tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRC))
        {
            // PWRUPS or PWRSource first: the PWRC plug's GetSwitch.layoutParent is set to the
            // source's grandparent. The first registration in the switch's PowerSource list then
            // sets tranPow to the PWRC plug and tranSou to the source plug, which arms
            // CheakIsUnderVolt.
            tranTo.GetComponent<GetSwitch>().layoutParent = tranFrom.parent.parent;
            if (!tranTo.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Contains(this))
            {
                tranTo.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Add(this);
                tranPow = tranTo;
                tranSou = tranFrom;
                // The flag copies pwrOpen from the PowerSourceControl on the first child of the
                // source's grandparent, so that child must carry one.
                if (tranFrom.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen == true)
                {
                    attachEle = true;
                }
                else
                {
                    attachEle = false;
                }

            }
        }
        else if ((tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRUPS && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRC) || (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRSource && tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRC))
        {
            // Mirror of the case above, with the PWRC plug as tranFrom.
            tranFrom.GetComponent<GetSwitch>().layoutParent = tranTo.parent.parent;
            if (!tranFrom.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Contains(this))
            {
                tranFrom.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().line.Add(this);
                tranPow = tranFrom;
                tranSou = tranTo;
                if (tranTo.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen == true)
                {
                    attachEle = true;
                }
                else
                {
                    attachEle = false;
                }
            }
        }

        vn.y = tranTo.position.z;
        // The target half is reversed so its list ends at the target plug.
        linePoints.Reverse();
        line.SetVertices(linePoints);
    }

    /// <summary>
    /// Routed variant for PWRAC-to-PWRT links, which DrawLine calls with the PWRAC plug first. Its
    /// source half differs from DrawLine's in three ways: tall devices step toward +x, devices
    /// other than device_04_osn rise 0.1 instead of snapping to the device's height, and the
    /// cabinet x gets an extra 0.2.
    /// </summary>
    private void DrawCALine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, AttachBase dp0, AttachBase da0, AttachBase dp1, AttachBase da1)
    {
        line.enabled = true;
        line.ClearVertices();
        float alignX = align == LinesAlign.left ? DrawHelper.Instance.leftPoint.position.x : DrawHelper.Instance.rightPoint.position.x;
        //是否在立柜左右两侧
        Boolean isExpendX = Mathf.Abs(tranFrom.position.z - tranTo.position.z) > 0.5f;
        float posOffx = 0.25f;
        float posOffz = 0.31f;
        float posOffy = -0.025f;
        float posOffx1 = 0.26f;

        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(tranFrom.position);
        Vector3 vn = tranFrom.position + tranFrom.transform.forward * forwardOffset;
        linePoints.Add(vn);
        if (dp0 != null && da0 != dp0)
        {
            Vector3 deviceSize = dp0.GetComponent<BoxCollider>().size;
            if (deviceSize.y > deviceSize.x && !isPlugPWR)
            {
                // Steps +x here, where the target half and DrawLine step -x.
                vn.x += deviceSize.x / 2;
                linePoints.Add(vn);
            }
            if (dp0.name.Contains("device_04_osn"))
            {
                float v = -0.15f;
                vn.y = dp0.transform.position.y - v;
            }
            else
            {
                // The rise is relative: a forward point at y 1.0 becomes 1.1.
                vn.y += 0.1f;
            }
            linePoints.Add(vn);
        }
        //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
        else if (dp0 != null && dp0 == da0 && dp0.name.Contains("device_periphery_Power"))
        {
            posOffx = posOffx1;
            vn.y += posOffy;
            linePoints.Add(vn);
        }
        if (da0 != null)
        {
            Transform trans0 = da0.transform;
            // Example: a cabinet at x 2 with right (1,0,0) and posOffx 0.25 gives 2.45.
            vn.x = (trans0.position + Vector3.forward * posOffz + trans0.right * posOffx).x + 0.2f;
            linePoints.Add(vn);
        }
        float topY = DrawHelper.Instance.lanLineTopPointY;
        DrawHelper.Instance.lanLineTopPointY = DrawHelper.Instance.leftPoint.position.y + 0.03f;
        topY = DrawHelper.Instance.lanLineTopPointY;
        vn.y = topY;
        linePoints.Add(vn);
        Vector3 temp1 = vn - Vector3.forward * backwardOffset;
        linePoints.Add(temp1);
        if (isExpendX) linePoints.Add(new Vector3(alignX, temp1.y, temp1.z));



        line.SetVertices(linePoints);



        linePoints.Clear();
        linePoints.Add(tranTo.position);
        vn = tranTo.position + tranTo.transform.forward * forwardOffset;
        linePoints.Add(vn);
        if (dp1 != null && da1 != dp1)
        {
            Vector3 deviceSize = dp1.GetComponent<BoxCollider>().size;
            if (deviceSize.y > deviceSize.x && !isPlugPWR)
            {
                vn.x -= deviceSize.x / 2;
                linePoints.Add(vn);
            }
            vn.y = dp1.transform.position.y;
            linePoints.Add(vn);
        }
        //如果连线在配电柜内，高度调低 避免连线在柜子皮肤背后
        else if (dp1 != null && dp1 == da1 && dp1.name.Contains("Power_Cabinet"))
        {
            posOffx = posOffx1;
            vn.y += posOffy;
            linePoints.Add(vn);
        }
        if (da1 != null)
        {
            Transform trans1 = da1.transform;
            vn.x = (trans1.position + Vector3.forward * posOffz + trans1.right * posOffx).x;
            linePoints.Add(vn);
        }
        vn.y = topY;
        linePoints.Add(vn);
        Vector3 temp0 = vn - Vector3.forward * backwardOffset;
        linePoints.Add(temp0);
        if (isExpendX) linePoints.Add(new Vector3(alignX, temp0.y, temp0.z));
        //画好这条线后反转图像 因为要按顺序优先
        linePoints.Reverse();
        line.SetVertices(linePoints);

        // DrawLine passes the PWRAC plug first, so this pair is recorded. The BatteryElectrode
        // joins the BatteryControl on dp0's parent only while DrawHelper.isUpdateLans is set, and
        // dp0 must then be non-null.
        if (tranFrom.GetComponent<PlugView>().pwrtype == PwrType.PWRAC)

        {
            BatteryElectrode batteryEle = new BatteryElectrode();
            batteryEle.batterys.Add(tranFrom);
            batteryEle.batterys.Add(tranTo);
            if (DrawHelper.Instance.isUpdateLans)
            {

                dp0.transform.parent.GetComponent<BatteryControl>().batteryEle.Add(batteryEle);

            }

        }



        // Sets PlugView.layout on both plugs so each points to the other.
        if (tranTo.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
        {
            tranTo.GetComponent<PlugView>().layout = tranFrom;
            tranFrom.GetComponent<PlugView>().layout = tranTo;

        }
    }


    /// <summary>
    /// Reached only when both devices share a parent. Each half gets a 0.03 forward step and, when
    /// there are cabinets and the plugs differ, one bend point in z.
    /// </summary>
    private void DrawAccumulatorLine(CurveLineRenderer line, Transform tranFrom, Transform tranTo, AttachBase dp0, AttachBase da0, AttachBase dp1, AttachBase da1)
    {
        line.enabled = true;
        line.ClearVertices();
        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(tranFrom.position);
        Vector3 vn = tranFrom.position + tranFrom.transform.forward * 0.03f;
        linePoints.Add(vn);
        if (da0 != null && tranFrom != tranTo)
        {
            // The height difference, source minus target, picks the bend. Below 0.8, including
            // when the source is the lower plug, the bend sits at the z midpoint. At 0.8 or more,
            // its z is (z0 + z1) / 1.87. Example: z 1.0 and 0.87 give 0.935 in the first case and
            // 1.0 in the second.
            if (tranFrom.position.y - tranTo.position.y < 0.8)

            {
                linePoints.Add(new Vector3(vn.x, vn.y, (tranFrom.position.z + tranTo.position.z) / 2));
            }
            else if (tranFrom.position.y - tranTo.position.y >= 0.8)
            {
                linePoints.Add(new Vector3(tranFrom.position.x, tranFrom.position.y, (tranFrom.position.z + tranTo.position.z) / 1.87f));
            }
        }
        vn.y = tranTo.position.z;
        line.SetVertices(linePoints);

        linePoints.Clear();
        linePoints.Add(tranTo.position);
        vn = tranTo.position + tranTo.transform.forward * 0.03f;
        linePoints.Add(vn);
        if (da1 != null && tranFrom != tranTo)
        {
            if (tranFrom.position.y - tranTo.position.y < 0.8)
            {
                // The target-half bend keeps the target's x and the forward step's y.
                linePoints.Add(new Vector3(tranTo.transform.position.x, vn.y, (tranFrom.position.z + tranTo.position.z) / 2));
            }
            else if (tranFrom.position.y - tranTo.position.y >= 0.8)
            {
                linePoints.Add(new Vector3(tranTo.position.x, tranTo.position.y, (tranFrom.position.z + tranTo.position.z) / 1.87f));
            }
        }

        vn.y = tranTo.position.z;
        linePoints.Reverse();
        line.SetVertices(linePoints);
        // The plug pair is recorded only while isUpdateLans holds, and dp0's parent must then
        // carry BatteryControl.
        BatteryElectrode batteryEle = new BatteryElectrode();
        batteryEle.batterys.Add(tranFrom);
        batteryEle.batterys.Add(tranTo);
        if (DrawHelper.Instance.isUpdateLans)
        {
            dp0.transform.parent.GetComponent<BatteryControl>().batteryEle.Add(batteryEle);
        }


    }

    /// <summary>
    /// Does nothing until tranPow is set. It then requires the switch's
    /// PowerSource.powerSourceCheck, the source's pwrOpen, isUnderVolt and learningPower all to be
    /// true.
    /// </summary>
    private void CheakIsUnderVolt()
    {
        if (tranPow != null)
        {
            if (tranPow.GetComponent<GetSwitch>().allSwicth.GetComponent<PowerSource>().powerSourceCheck && tranSou.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen && isUnderVolt && VRController.Instance.learningPower)
            {
                //电气欠压
                MySoundManager.Instance.accident = securityAccident.spark;
                // The key is the 欠压 prefix plus the source cabinet name, listed once. The sound
                // choice on MySoundManager is written on every frame the condition holds.
                if (!Accident.Instance.listAccident.Contains("欠压" + tranSou.parent.parent.name))
                {
                    Accident.Instance.listAccident.Add("欠压" + tranSou.parent.parent.name);
                    Accident.Instance.currBuild.Add(tranPow);
                    Accident.Instance.accident = "欠压";
                }

                // The spark is taken to be the plug's first child. With no children, one is
                // instantiated at the plug's origin and the sound plays; otherwise child 0 is
                // shown. A plug that already has some other child never gets a spark instantiated.
                if (tranSou.childCount == 0)
                {
                    Transform tran1 = Instantiate(spark);
                    tran1.parent = tranSou.transform;
                    tran1.localPosition = new Vector3(0, 0, 0);
                    MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);
                }
                else
                {
                    tranSou.GetChild(0).gameObject.SetActive(true);
                }
                // On the switch side, the first frame creates the spark without sound. Every later
                // frame with the condition still true plays the sound and shows child 0 again.
                if (tranPow.childCount == 0)
                {
                    Transform tran2 = Instantiate(spark);
                    tran2.parent = tranPow.transform;
                    tran2.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);

                    tranPow.GetChild(0).gameObject.SetActive(true);

                }

            }
            else if (tranSou.childCount != 0 && tranPow.childCount != 0)
            {
                // When the condition is off, both first children are hidden, but only when both
                // plugs have one.
                tranPow.GetChild(0).gameObject.SetActive(false);
                tranSou.GetChild(0).gameObject.SetActive(false);

            }
        }
    }
    /// <summary>
    /// DOTween turns the person 90 degrees about local X over 3 seconds. DestroyPerson runs 5
    /// seconds after the call, 2 seconds after the turn ends. Invoke finds it by its name string,
    /// so renaming the method would stop the call.
    /// </summary>
    private void FallDown()
    {
        DrawHelper.Instance.people.transform.DOLocalRotate(new Vector3(90, 0, 0), 3);
        Invoke("DestroyPerson", 5f);
    }
    /// <summary>
    /// Only hides the person, leaving it under personParent so the next shock takes the reuse path.
    /// </summary>
    private void DestroyPerson()
    {
        DrawHelper.Instance.people.gameObject.SetActive(false);
    }

}
