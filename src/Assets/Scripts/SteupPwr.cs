using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passed to DrawHelper.setWorkPlanePwr by PowerView when the power device gains focus.
/// </summary>
public class SteupPwr : MonoBehaviour
{
    public Transform[] setUpPoints;
    public int setUpDevicesNum;
    public int setUpDevicesUpNum;
    public List<GameObject> setUpDevicesUp = new List<GameObject>();
    public List<GameObject> setUpDevicesDown = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// 查看已经安装的设备
    /// </summary>
    public void CheckSetDeviceAmount()
    {
    }
}
