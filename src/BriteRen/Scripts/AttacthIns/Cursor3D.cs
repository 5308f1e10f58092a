/*
 * Placement preview that stays parked far off-screen until it is following and holds a collider.
 * Each frame it then hands its child and collider to DrawHelper: Power types use grid movement of
 * the first child with zero offset, while ins, Cam and PWR use DragIns. Other types first reset
 * the base grid to the origin and then use grid movement. SetChild installs the previewed object,
 * and the tray lookups mirror AttachBase but search under the first child.
 */
using UnityEngine;

public class Cursor3D : MonoBehaviour, ITray
{
    [HideInInspector]
    public bool Follow;
    public Collider col;
    public ComType type;
    public ComCategory category;
    public GameObject accumulator;
    public bool cabinetNeedSnap;
    // 托盘，后面会用到
    private Transform tray;

    [HideInInspector]
    public BoxCollider colTray;

    void Awake()
    {
        // Parks the cursor 5,000,000 units behind the origin on z so it is out of sight until it
        // follows the pointer.
        this.transform.position = Vector3.forward * -5000000;
    }

    void Update()
    {
        if (Follow && col != null)
        {
            if (type == ComType.Power)
            {
                SingletonMonoBehaviour<DrawHelper>.Instance.MoveOnWorldGrid(this.transform.GetChild(0), this.transform, new Vector3(0, 0, 0), col, true, false, type, category, cabinetNeedSnap);
            }
            else if (type == ComType.ins||type==ComType.Cam || type == ComType.PWR)
            {
                SingletonMonoBehaviour<DrawHelper>.Instance.DragIns(this.transform, col,false ,type, category);
            }
            else {
                SingletonMonoBehaviour<DrawHelper>.Instance.baseGrid.transform.position = new Vector3(0, 0, 0);
                SingletonMonoBehaviour<DrawHelper>.Instance.MoveOnWorldGrid(this.transform.GetChild(0), this.transform, Vector3.zero, col, true, false, type, category, cabinetNeedSnap);

            }
        }
        else
        {
            // Parks the cursor again every frame in which Follow is off or no collider is set.
            this.transform.position = Vector3.forward * -5000000;
        }
    }

    void MoveOnGridPwr(Transform tran)
    {
    }

    public Bounds GetBounds()
    {
        return this.col.bounds;
    }

    public Transform GetDevice()
    {
        GetTray();
        return this.transform.GetChild(0);
    }

    /// <summary>
    /// 设置虚拟游标的子游标
    /// </summary>
    /// <param name="go"></param>
    public void SetChild(GameObject go)
    {
        // Destroys the previous preview and clears the collider before the new object is selected,
        // parented at the local origin and used for its BoxCollider.
        this.ClearChilds();
        SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = go;
        go.transform.SetParent(this.transform);
        this.col = go.GetComponent<BoxCollider>();
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// 清除子游标
    /// </summary>
    public void ClearChilds()
    {
        // After this, col is null, so Update keeps the cursor parked until SetChild supplies a new
        // collider.
        CGTools.DestroyAllChildren(this.transform);
        this.col = null;
    }


    /// <summary>
    /// 获取托盘
    /// </summary>
    /// <returns></returns>
    public Transform GetTray()
    {
        // The tray is cached once found under the first child, and its collider is fetched only
        // once.
        if(this.tray == null)
            this.tray = this.transform.GetChild(0).FindChild("0036_Tray");
        if (this.tray != null && this.colTray == null) {
            this.colTray = this.tray.GetComponent<BoxCollider>();
        }
        return this.tray;
    }

    /// <summary>
    /// 获取托盘的bound
    /// </summary>
    /// <returns></returns>
    public Bounds GetTrayBounds()
    {
        GetTray();
        return this.colTray.bounds;
    }

}
