/*
 * Holds inspector-assigned prefab lists and scene objects for other scripts to read and has no
 * logic of its own. LanguageController walks its objects list to check each item's description
 * file.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 用来影响设备库的积累
/// </summary>
public class DevicesConfig : MonoBehaviour
{    /// <summary>
     /// 脚本画的图为  1001  1002  1003  1004  1005   0003  0002
     /// </summary>
    public List<PlugMap> plugMaps;
    public GameObject logo;
    public GameObject pwrJtF;
    public GameObject pwrJtB;
    public Material matLight;
    public List<GameObject> objects;
    //1001 机柜
    [Space(12)]
    public List<DeviceItemView_prefab> cabinets;
    public List<DeviceItemView_prefab> devices;
    public List<DeviceItemView_prefab> boards;
    //电源控制柜里的电源
    public List<DeviceItemView_prefab> power;
    public List<DeviceItemView_prefab> powerCabinet;
    public List<DeviceItemView_prefab> ins;

    // Use this for initialization
    void Start()
    {

    }
}
/// <summary>
/// Serializable so each plug mapping can be edited inline in the plugMaps list, pairing a title and
/// LanType with two prefabs.
/// </summary>
[System.Serializable]
public class PlugMap
{
    public string title;
    public LanType type;
    public GameObject prefabJt;
    public GameObject prefabPt;
}
