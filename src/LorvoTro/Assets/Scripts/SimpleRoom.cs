/*
 * Sets up one room scene and serves it to the rest of the program. Start registers the room's
 * reference points, link limit and fog with DrawHelper and VRController. A coroutine then switches
 * into room mode, centres the view, loads devices and generates link views, in that order and
 * after short delays. Later calls project GPS and pole devices onto the room's link segments, keep
 * one signal-range marker per pole, and forward link refresh and highlight requests to the room's
 * InstallPoints; the last three do so only when the room uses Center alignment.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
#region 机房数据
/// <summary>
/// 管理机房入口
/// </summary>
public class SimpleRoom : MonoBehaviour {

    public Transform leftPoint;
    public Transform rightPoint;
    /// <summary>
    /// 当前机房扩展方向 (画新机房用)
    /// </summary>
    public Transform leftForwardPoint;

    /// <summary>
    /// 是否存在画线时的线框参考
    /// </summary>
    public bool isLineFramesExist = true;


    [Space(12)]
    public BoxCollider col; // 机房的整体区域
    public GameObject areaValid;
    public bool canDevicesPutInThisRoom = true;

    public Transform externalLanWin;

    [Space]
    public bool isLinkLimit;
    
    [Space(20)]
    public LanViewAlignType alignType = LanViewAlignType.Center;

    public Transform centerPoint;

    public List<Segment> antLanSegs;
    public List<Segment> portLanSegs;
    public List<InstallPoint> ips;

    [Space(12)]
    public Transform singleRangeParent;//UUIC基测单个信号

    [Space(12)]
    public ParabolicPointer navPointer;
    public Animator navMesh;

    public Transform waterFog;

    /// <summary>
    /// Makes this the current room and publishes its link limit. When
    /// VRController.IsInRelativeChildRoom is set, the limit is forced on and the forced value is
    /// also stored back in isLinkLimit.
    /// </summary>
    void SetLinkLimitStatus() {
        SingletonMonoBehaviour<DrawHelper>.Instance.CurrRoom = this;

        // 相对机房嵌套需要 强制 设置为true
        if (VRController.IsInRelativeChildRoom) {
            isLinkLimit = true;
        }

        VRController.IsLinkLimit = isLinkLimit;
    }

    void Start() {
        // Without a DrawHelper instance, the start scene is loaded and the rest of Start is
        // skipped.
        if (SingletonMonoBehaviour<DrawHelper>.Instance == null) {
            SceneManager.LoadScene("Start");
            return;
        }

        // Collects every active InstallPoint in the scene, not only those under this room.
        ips = new List<InstallPoint>(FindObjectsOfType<InstallPoint>());

        SetLinkLimitStatus();

        if (areaValid == null) {
            DebugPanel.LogInfo("areaValid 不能为空");
        } else {
            if( areaValid.GetComponent<Collider>() ==null) {
                DebugPanel.LogInfo("areaValid 没有加碰撞体");
            } else {
                areaValid.layer = GameObjectEx.GetLayerNumber(SingletonMonoBehaviour<DrawHelper>.Instance.layerAreaValid);
            }
        }

        SingletonMonoBehaviour<VRController>.Instance.waterFog = waterFog;

        DrawHelper.CanDevicesPutInCurrRoom = this.canDevicesPutInThisRoom;
        SingletonMonoBehaviour<DrawHelper>.Instance.leftPoint = leftPoint;
        SingletonMonoBehaviour<DrawHelper>.Instance.rightPoint = rightPoint;
        SingletonMonoBehaviour<DrawHelper>.Instance.leftForwardPoint = leftForwardPoint;
        SingletonMonoBehaviour<DrawHelper>.Instance.externalLanWin = externalLanWin;

        // The reference markers are hidden once their transforms are registered; their positions
        // are still read afterwards, for example for lanLineTopPointY just below.
        leftPoint.gameObject.SetActive(false);
        rightPoint.gameObject.SetActive(false);

        if(leftForwardPoint) {
            leftForwardPoint.gameObject.SetActive(false);
        }
        
        SingletonMonoBehaviour<DrawHelper>.Instance.lanLineTopPointY = leftPoint.position.y + 0.03f;
        
        // When the scene carries no line frames, a parent is created under the room and handed to
        // VRController before DrawHelper draws the frames.
        if(!isLineFramesExist) {
            GameObject parent = new GameObject();
            parent.name = "lineFrameParent";
            parent.transform.SetParent(transform);
            parent.transform.position = Vector3.zero;
            parent.transform.rotation = Quaternion.identity;

            SingletonMonoBehaviour<VRController>.Instance.lineFrameParent = parent.transform;
            SingletonMonoBehaviour<DrawHelper>.Instance.DrawLineFrames();
        }

        StartCoroutine(FocusMe());
    }

    /// <summary>
    /// Clears the left and right points registered in Start; the other references registered there
    /// are left as they are.
    /// </summary>
    void OnDisable() {
        if (SingletonMonoBehaviour<DrawHelper>.Instance) {
            SingletonMonoBehaviour<DrawHelper>.Instance.leftPoint = null;
            SingletonMonoBehaviour<DrawHelper>.Instance.rightPoint = null;
        }
    }
    
    /// <summary>
    /// Fixed delays order the steps: the link limit is applied again after 0.1 s, the view is
    /// centred on col's bounds, devices load 0.6 s later, and link views are generated 0.3 s after
    /// that. Mode switching and panel setup happen only on arrival from the 3D scene map.
    /// </summary>
    IEnumerator FocusMe() {
        yield return new WaitForSeconds(0.1f);
        if (SingletonMonoBehaviour<VRController>.Instance.currMapMode == MapMode.Scene3D) {
            SingletonMonoBehaviour<VRController>.Instance.currMapMode = MapMode.Room;
            VRController.RoomFirstSN = VRController.AreaMapSN;

            SingletonMonoBehaviour<UIController>.Instance.ShowToolsControls(true);
            SingletonMonoBehaviour<UIController>.Instance.ShowPanelLans(true);
            SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(-1);
        }
        SetLinkLimitStatus();
        yield return new WaitForSeconds(0.1f);
        SingletonMonoBehaviour<VRController>.Instance.CenterToRoom(col.bounds, 0.5f);
        yield return new WaitForSeconds(0.6f);
        SingletonMonoBehaviour<VRController>.Instance.LoadDevices();
        yield return new WaitForSeconds(0.3f);
        SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView();
    }

    /// <summary>
    /// Poles are measured against portLanSegs and other devices against antLanSegs; each segment
    /// caches its projected point and its distance for this device's position.
    /// </summary>
    public void CalcProjectPosition(CabinetView ca) {
        List<Segment> segs = this.antLanSegs;
        if (ca.isPole) {
            segs = this.portLanSegs;
        }

        segs.ForEach(ele=> {
            ele.Calc(ca.transform.position);
        });

        var sortSegs = segs.OrderBy(seg => { return seg.distPoint; });
    }

    public void UpdateLanViews(List<LanData> listLans, List<PlugView> tPlugs) {
        if (alignType != LanViewAlignType.Center) {
            return;
        }

        var plugs = new List<PlugView>();
        // A plug that matches several links is added once per link, so CreateJTs runs for it that
        // many times.
        listLans.ForEach(lan => {
            var t = tPlugs.FindAll(plug => {
                return plug.data.sNumber == lan.c1Number || plug.data.sNumber == lan.c2Number;
            });
            plugs.AddRange(t);
        });

        plugs.ForEach(plug => {
            VRController.CreateJTs(plug, null);
        });
        // Warns when links exist but none of their end numbers match any of the given plugs.
        if (listLans.Count > 0 && plugs.Count == 0) {
            Debug.LogWarning("没有找到端口来安装接头,端口应该在场景机房里！");
        }
        this.UpdateLanViews();
    }

    public void UpdateLanViews() {
        if (alignType != LanViewAlignType.Center) {
            return;
        }

        ips.ForEach(ele=> {
            ele.UpdateLanView();
        });
    }
    /// <summary>
    /// change attached range when equipment posistion changed
    /// </summary>
    public void UpdateSignalRange() {
        // 给每个射频天线 一个发射范围
        if (singleRangeParent != null && alignType == LanViewAlignType.Center) {
            var poles = SingletonMonoBehaviour<VRController>.Instance.listCabinet.FindAll(ele=> {
                return ele.isPole;
            });


            // 长度先处理一致
            int dir = poles.Count - singleRangeParent.childCount;
            // dir is the number of markers to add when positive or to remove when negative; new
            // markers start inactive.
            if (dir > 0) {
                for (int i = 0; i < dir; i++) {
                    GameObject prefab = GameObject.Instantiate(SingletonMonoBehaviour<VRController>.Instance.signalRangePrefab);

                    prefab.transform.SetParent(singleRangeParent);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.rotation = Quaternion.identity;

                    prefab.gameObject.SetActive(false);
                }
            } else if (dir < 0) {
                dir = Mathf.Abs(dir);
                // Removes the first |dir| children, from index dir-1 down to 0.
                for (int i = dir - 1; i >= 0; i--) {
                    Transform child = singleRangeParent.GetChild(i);
                    CGTools.Destroy(child);
                }
            }

            dir = singleRangeParent.childCount;
            if (dir != poles.Count) {
                Debug.LogError("SimpleRoom里，长度不一致！");
            }

            // Marker i follows pole i: it is shown only when power exceeds 10, rotated to the
            // pole's yaw and scaled by power / 100, so power 150 gives scale 1.5.
            for (int i = 0; i < dir; i++) {
                Transform child = singleRangeParent.GetChild(i);
                AttachBase poleAttach = poles[i];
                var pole = poleAttach.GetComponent<DeviceItemView_prefab>().pole;
                child.gameObject.SetActive(pole.power > 10);
                if (child.gameObject.activeSelf) {
                    child.transform.localEulerAngles = new Vector3(0, pole.yaw, 0);
                    child.transform.localScale = Vector3.one * pole.power / 100;
                }
            }

            return;
        }
    }

    /// <summary>
    /// Forwards the highlight to every InstallPoint, and only in Center alignment.
    /// </summary>
    public void HighLights(LanData landata) {
        if(alignType != LanViewAlignType.Center) {
            return;
        }
        ips.ForEach(ele => {
            ele.HeighLights(landata);
        });
    }
}
#endregion
