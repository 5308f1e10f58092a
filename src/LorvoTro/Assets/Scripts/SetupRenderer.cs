/*
 * Describes a mounting surface by three corner transforms and snaps placed objects onto it.
 * RefreshPlaneData derives the plane, centre and width from the corners. CalcPos builds evenly
 * spaced horizontal slot centres for an object's width and picks the one nearest the pointer. The
 * GetTargetPoint and GetYIfDirection methods turn that align point into a snapped position.
 * CalcSlotNumber and CalcMetroSlot read the cached alignHs and alignVs lists to turn a position
 * into a slot index, so those lists must first have been built for the current object.
 */
using System.Collections.Generic;
using UnityEngine;

#region 设置渲染

[RequireComponent(typeof(BoxCollider))]
/************************************
 * 安放物站在地上的放置类型
 ************************************/
public class SetupRenderer : MonoBehaviour {

    public Transform leftTop;
    public Transform leftBottom;
    public Transform rightTop;
    public Transform alignPt;

    [Space(12)]
    public float forwardOffset = 0.1f;
    public SetupDirection direction = SetupDirection.V;

    public bool isMult;
    public List<Transform> specifyAlignPoints;

    Plane _plane;
    Vector3 _planeInPoint;

    Vector3 _center;
    /// <summary>
    /// 面宽度
    /// </summary>
    float width;
    /// <summary>
    /// Number of horizontal slots alignHs was last built for. The initial -5 makes the first
    /// CalcPos build the list, and RefreshPlaneData resets it to 0 so the next CalcPos rebuilds it.
    /// </summary>
    int ratio = -5;
    /// <summary>
    /// 安装水平对齐位置
    /// </summary>
    public List<Vector3> alignHs = new List<Vector3>(); // Alignment of the points

    Vector3 _alighPoint;

    /// <summary>
    /// 安装平面垂直对齐位置
    /// </summary>
    public List<float> alignVs = new List<float>();
    public List<Vector3> setPos = new List<Vector3>();
    [HideInInspector]
    public int slotNumber;
    /// <summary>
    /// Grid index found by the last CalcMetroSlot; it is kept apart from slotNumber, which that
    /// method sets to a marker's point value.
    /// </summary>
    public int slotNumberResult;

    void Start() {
        _plane = new Plane();
        RefreshPlaneData();
    }

    public bool IsValid() {
        return leftTop != null && leftBottom != null &&  rightTop != null;
    }

    public void RefreshPlaneData() {
        if(IsValid()) {
            ratio = 0;
            // The plane passes through the midpoint of the leftBottom–rightTop diagonal, moved
            // forwardOffset along the object's forward axis, and its normal points along -forward.
            _center = leftBottom.position + (rightTop.position - leftBottom.position) / 2f;
            _planeInPoint = _center + transform.forward * forwardOffset;
            _plane.SetNormalAndPosition(-transform.forward, _planeInPoint);
            width = Vector3.Distance(leftTop.position, rightTop.position);
        }
    }

    public Plane ThePlane {
        get {
            // Each read of this property rebuilds the plane and also clears the cached slot count.
            RefreshPlaneData();
            return _plane;
        }
    }

    public Vector3 planePoint {
        get {
            return _planeInPoint;
        }
    }

    /// <summary>
    /// 通过参考物 计算设备位置的对齐点 CalcPos
    /// </summary>
    /// <param name="b">放置物</param>
    /// <param name="nearPoint">当前轨迹强点</param>
    public void CalcPos(Bounds b, Vector3 nearPoint) {

        // There is at least one slot even when the object is wider than the surface; for a width
        // of 1.2 and an object 0.4 wide, counts is 3.
        int counts = Mathf.Max(1, Mathf.FloorToInt(width / b.size.x));

        _alighPoint = nearPoint;
        if(counts != ratio) {
            ratio = counts;
            alignHs.Clear();
            // The step is half a slot, so the odd multiples give slot centres: with 3 slots, j
            // runs 1, 3, 5 and the points sit at 1/6, 3/6 and 5/6 of the leftTop–rightTop edge.
            Vector3 dInterval = (rightTop.position - leftTop.position) / counts / 2f;

            for(int i = 2 * counts, j = 1; j < i; j+=2) {
                Vector3 target = leftTop.position + dInterval * j;
                alignHs.Add(target);
            }
        }

        float preDist = 10000;
        for(int i = 0; i < alignHs.Count; i++) {
            Vector3 target = alignHs[i];
            float dist = Vector3.Distance(target, nearPoint);
            if(dist < preDist) {
                preDist = dist;
                _alighPoint = target;
            }
        }
    }

    /// <summary>
    /// Returns the align point chosen by the last CalcPos, optionally pushed forwardOffset along
    /// forward; before any CalcPos it is the zero vector.
    /// </summary>
    public Vector3 GetAlignPoint(bool addOffset = false) {
        _center = leftBottom.position + (rightTop.position - leftBottom.position) / 2f;
        Vector3 target = _alighPoint;
        if(addOffset) {
            target += transform.forward * forwardOffset;
        }
        return target;
    }

    public Vector3 GetHorizontalMiddle() {
        return leftTop.position + (rightTop.position - leftTop.position)/ 2f;
    }

    public Vector3 GetTargetPoint(Bounds b, Transform tran, bool addOffset = false) {
        Vector3 alignedPoint = GetAlignPoint(addOffset);
        Vector3 target = tran.position;
        target.x = alignedPoint.x;
        target.z = alignedPoint.z;
        // Keeps y between the bottom edge and the top edge minus the object's height: with bottom
        // 0, top 2 and height 0.5, y lands in 0..1.5.
        target.y = Mathf.Clamp(target.y, leftBottom.position.y, leftTop.position.y - b.size.y);
        return target;
    }

    public Vector3 GetTargetPoint(Bounds b, Vector3 nearPoint, bool addOffset = false) {
        Vector3 alignedPoint = GetAlignPoint(true);
        nearPoint.x = alignedPoint.x;
        nearPoint.z = alignedPoint.z;
        // The near point is treated as the object's centre, so half its height is subtracted
        // before the same clamp; here the forward offset is always applied.
        nearPoint.y = nearPoint.y - b.size.y / 2f;
        nearPoint.y = Mathf.Clamp(nearPoint.y, leftBottom.position.y, leftTop.position.y - b.size.y);

        return nearPoint;
    }

    void CalcAlignYs(Bounds b) {
        float topY = this.leftTop.position.y;
        float bottomY = this.leftBottom.position.y;
        // wid is negative when leftTop is above leftBottom, so the rows step downward from the
        // top.
        float wid = bottomY - topY;
        float counts = Mathf.Floor(Mathf.Abs(wid) / b.size.y);
        this.alignVs.Clear();
        // Rows end at bottomY, and none sits at topY: top 2, bottom 0 and height 0.5 give counts 4
        // and rows 1.5, 1.0, 0.5 and 0.0. An object taller than the surface gives no rows.
        for(int i = 1; i <= counts; i++) {
            float value = topY + wid * i / counts;
            this.alignVs.Add(value);
        }
    }

    public float GetYIfDirectionV(Bounds b, Vector3 targetPoint) {
        if(direction == SetupDirection.V) {
            CalcAlignYs(b);
            float dist = 1000;
            // If alignVs is empty the loop never runs, and 3000 is returned as it stands.
            float value = 3000;

            foreach(float v in alignVs) {
                float d = Mathf.Abs(v - targetPoint.y);
                if(d < dist) {
                    value = v;
                    dist = d;
                }
            }
            return value;
        }
        return targetPoint.y;
    }

    /// <summary>
    /// On horizontal surfaces with isMult, y snaps to the nearest row, taken from
    /// specifyAlignPoints when any are set and from CalcAlignYs otherwise. Without isMult the
    /// object is centred vertically; bottom 0, top 2 and height 0.4 give 1 - 0.2 = 0.8. Other
    /// directions return y unchanged.
    /// </summary>
    public float GetYIfDirectionH(Bounds b, Vector3 targetPoint) {
        if (direction == SetupDirection.H) {
            if (isMult) {
                float dist = 1000;
                float yValue = 3000;
                if(specifyAlignPoints.Count>0) {
                    alignVs.Clear();
                    specifyAlignPoints.ForEach(ele=> {
                        alignVs.Add(ele.position.y);
                    });
                } else {
                    CalcAlignYs(b);
                }
                foreach (float v in alignVs) {
                    float d = Mathf.Abs(v - targetPoint.y);
                    if (d < dist) {
                        yValue = v;
                        dist = d;
                    }
                }
                return yValue;
            } else {
                return leftBottom.position.y + (leftTop.position.y - leftBottom.position.y)/2 - b.size.y/2;
            }
        } 
        return targetPoint.y;
    }

    /// <summary>
    /// 根据实际位置判断设备编号
    /// </summary>
    /// <param name="position"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public int CalcMetroSlot(Vector3 position, Bounds b) {
        int posS = 0;

        float dist = 1000;
        // alignHs is not rebuilt here, so the column is chosen among the centres left by the last
        // CalcPos.
        if (direction == SetupDirection.H) {            
            for (int i = 0; i < this.alignHs.Count; i++) {
                float d = Vector3.Distance(this.alignHs[i], position);
                if (d < dist) {
                    dist = d;
                    posS = i;
                }
            }

            int posOfV = 0;
            if (isMult) {
                dist = 1000;
                CalcAlignYs(b);
                for (int i = 0; i < this.alignVs.Count; i++) {
                    float h = Mathf.Abs(this.alignVs[i] - position.y);
                    if (h < dist) {
                        dist = h;
                        posOfV = i;
                    }
                }
                // Row-major index: with 3 columns, row 1 and column 2 give 1 * 3 + 2 = 5.
                posS = posOfV * this.alignHs.Count + posS;
            }
        } else {
            dist = 1000;
            // In the vertical branch alignVs is used as it was last built, without calling
            // CalcAlignYs.
            for (int j = 0; j < this.alignVs.Count; j++) {
                float h = Mathf.Abs(this.alignVs[j] - position.y);
                if(h < dist) {
                    dist = h;
                    posS = j;
                }
            }

            if(isMult) {
                dist = 1000;
                int p = 0;
                for (int i=0; i < this.alignHs.Count; i++) {
                    float d = Vector3.Distance(alignHs[i], position);
                    if(d < dist) {
                        dist = d;
                        p = i;
                    }
                }
                // Column-major index: the column times the row count, plus the row.
                posS = p * this.alignVs.Count + posS;
            }
        }

        this.slotNumberResult = posS;
        int metroChoiceSlotPoints = 0;
        // Checks the first five children of child 5, and each must carry a Point. The last marker
        // within 0.02 of the position gives the slot, and 0 is returned when none is that close.
        for(int i = 0; i <= 4; i++) {
            if (Vector3.Distance(position, this.transform.GetChild(5).GetChild(i).position) <= 0.02f) {
                metroChoiceSlotPoints = this.transform.GetChild(5).GetChild(i).GetComponent<Point>().point;
                print(posS);
            }
        }

        slotNumber = metroChoiceSlotPoints;

        return  metroChoiceSlotPoints;
    }

    /// <summary>
    /// 根据实际位置判断端口编号
    /// </summary>
    /// <param name="position"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public int CalcSlotNumber(Vector3 position, Bounds b) {
        // Runs the same nearest-column and nearest-row search as CalcMetroSlot, but the grid index
        // itself becomes slotNumber and the return value.
        int posS = 0;

        float dist = 1000;
        if (direction == SetupDirection.H) {            
            for (int i = 0; i < this.alignHs.Count; i++) {
                float d = Vector3.Distance(this.alignHs[i], position);
                if (d < dist) {
                    dist = d;
                    posS = i;
                }
            }

            int posOfV = 0;
            if (isMult) {
                dist = 1000;
                CalcAlignYs(b);
                for (int i = 0; i < this.alignVs.Count; i++) {
                    float h = Mathf.Abs(this.alignVs[i] - position.y);
                    if (h < dist) {
                        dist = h;
                        posOfV = i;
                    }
                }
                posS = posOfV * this.alignHs.Count + posS;
            }
        } else {
            dist = 1000;
            for (int j = 0; j < this.alignVs.Count; j++) {
                float h = Mathf.Abs(this.alignVs[j] - position.y);
                if(h < dist) {
                    dist = h;
                    posS = j;
                }
            }

            if(isMult) {
                dist = 1000;
                int p = 0;
                for (int i=0; i < this.alignHs.Count; i++) {
                    float d = Vector3.Distance(alignHs[i], position);
                    if(d < dist) {
                        dist = d;
                        p = i;
                    }
                }
                posS = p * this.alignVs.Count + posS;
            }
        }

        slotNumber = posS;

        return posS;
    }
}
#endregion
