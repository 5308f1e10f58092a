/*
 * A slot that installs a device prefab when left-clicked. InstallPrefab creates the instance
 * through DrawHelper, parents it at this slot's origin and copies the prefab data's metadata onto
 * it. UpdateStatus then sets isSetup from the child count, hides the slot's collider, mesh and
 * tip, and caches the PlugViews below it. UpdateLanView and HeighLights read those cached plugs by
 * title: ANT0 and PORT0 map to lan1, and PORT1 maps to lan2. The lan methods only see a new device
 * after UpdateStatus has run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// 标识可以安装到此标签
/// </summary>
public class InstallPoint : PreciseClickMonoBehaviour
{
    /// <summary>
    /// When set, this object is passed to the installed device as its externLinkTarget.
    /// </summary>
    [Tooltip("如果填了externLinkObject，lan1、lan2会被忽略")]
    public Transform externLinkObject;
    [Space(12)]
    public GameObject lan1;
    public GameObject lan2;

    /// <summary>
    /// The prefab must carry a DeviceItemView_prefab; InstallPrefab reads its data with no null
    /// check.
    /// </summary>
    public GameObject prefab;
    [Space(12)]
    public string tipInfo = "点击安装";
    public bool tipEnable = true;
    public BoxCollider boxCol;
    public MeshRenderer meshRd;

    /// <summary>
    /// After Awake, only UpdateStatus changes this flag.
    /// </summary>
    private bool isSetup = false;
    private UITipHost tip;

    /// <summary>
    /// UpdateStatus rebuilds this list, and it stays empty while nothing is installed.
    /// </summary>
    public List<PlugView> plugs=new List<PlugView>();

    private void Awake()
    {
        isSetup = false;
    }

    private void Start()
    {
        // Start replaces any inspector-assigned collider and renderer with this object's own
        // components, and UpdateStatus uses them without null checks.
        boxCol = GetComponent<BoxCollider>();
        meshRd = GetComponent<MeshRenderer>();
        tip = GetComponent<UITipHost>();
        ClearLans();
    }

    protected override void OnPreciseClickHandler(PointerEventData eventData)
    {
        base.OnPreciseClickHandler(eventData);

        // Right clicks are ignored. UpdateStatus runs even when InstallPrefab returns null, and
        // then it just re-reads the current state.
        if (!eventData.IsMouseRightButton())
        {
            InstallPrefab();
            UpdateStatus();
        }
    }

    void ClearLans()
    {
        if (VRController.Instance != null && VRController.Instance.isTestPole) //如果是测试线杆界面就不删现有的线，因为这个方法也在外部调用
        {
            return;
        }

        if (lan1 != null)
        {
            lan1.SetActive(false);
        }

        if (lan2 != null)
        {
            lan2.SetActive(false);
        }
    }

    void SetLanVisible(GameObject lan)
    {
        if (lan != null)
        {
            lan.SetActive(true);
        }
    }

    public void UpdateLanView()
    {
        // Both cables are hidden first, so a plug that has been pulled out loses its cable; each
        // plugged-in plug then re-shows its own. Example: with PORT0 and PORT1 plugged in, lan1
        // and lan2 both show; with only ANT0, only lan1 shows. Other titles are ignored.
        ClearLans();
        if (isSetup)
        {
            plugs.ForEach((PlugView ele) =>
            {
                if (ele.plugIn)
                {
                    if (ele.data.title == "ANT0")
                    {
                        SetLanVisible(lan1);

                    }
                    else if (ele.data.title == "PORT0")
                    {
                        SetLanVisible(lan1);
                    }
                    else if (ele.data.title == "PORT1")
                    {

                        SetLanVisible(lan2);
                    }

                }
            });
        }
    }


    public void HeighLights(LanData landata)
    {
        if (isSetup)
        {
            // Entries are appended to DrawHelper's shared highlight list, which is not cleared
            // here.
            List<GameObject> hls = DrawHelper.Instance.otherHightLightsONed;

            plugs.ForEach((PlugView ele) =>
            {
               
                // A plug counts only if it is plugged in and is an endpoint of the given cable.
                if (ele.plugIn && landata.ContainsCorner(ele))
                {
                    if (ele.data.title == "ANT0")
                    {
                        hls.Add(lan1);
                    }
                    else if (ele.data.title == "PORT0")
                    {
                        hls.Add(lan1);
                    }
                    else if (ele.data.title == "PORT1")
                    {
                        hls.Add(lan2);
                    }
                }
            });
        }
    }

    public void UpdateStatus()
    {
        // Any child counts as installed, not only a device placed by InstallPrefab.
        isSetup = transform.childCount > 0; //临时方案，逻辑不严格
        // Once occupied, the slot stops taking clicks and stops showing its tip.
        boxCol.enabled = !isSetup;
        meshRd.enabled = !isSetup;
        tipEnable = !isSetup;
        if (tip)
        {
            tip.tipEnable = !isSetup;
        }

        plugs.Clear();
        if (isSetup)
        {
            // This collects active PlugViews on this object and all of its descendants.
            plugs.AddRange(gameObject.GetComponentsInChildren<PlugView>());
        }
    }

    public GameObject InstallPrefab()
    {
        if (DrawHelper.Instance == null)
        {
            return null;
        }
        
        if (isSetup) //如果机柜已经被装过了则再不允许装了
        {
            return null;
        }
       
        var devicePart = prefab.GetComponent<DeviceItemView_prefab>();

        // The prefab's DeviceItemView_prefab is used here only to read metadata; the instance
        // returned by AddBuildCom is configured below.
        var instance = DrawHelper.Instance.AddBuildCom(prefab, devicePart.data.type);

        if (externLinkObject != null)
        {
            instance.GetComponent<DeviceItemView_prefab>().externLinkTarget= externLinkObject.gameObject;
        }
            
        // The label, title, type, category and snap flag come from the prefab's data, not from the
        // instance's.
        var attachBase = instance.GetComponent<AttachBase>();
        attachBase.InitSN();
        attachBase.InitView();
        attachBase.ReTitle(devicePart.data.title); //添加线的时候generatePart手动去掉了number,这里要补加number， 都是名字的格式记录的话就不会(只兼容了tag模式)
        attachBase.label = devicePart.data.GetLabel();
        attachBase.prefabName = prefab.name;
        attachBase.attachType = devicePart.data.type;
        attachBase.category = devicePart.data.category;
        attachBase.cabinetNeedSnap = devicePart.data.cabinetNeedSnap;
        
        // The local transform is reset so the device sits exactly on the slot's origin and
        // orientation, at unit scale.
        instance.transform.SetParent(transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;

        VRController.DevicesChanged = true;

        return instance;
    }

    private void Update()
    {
    }
}
