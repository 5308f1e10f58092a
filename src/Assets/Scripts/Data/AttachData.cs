/*
 * Serializable snapshot of one placed component in a scene, built from a live AttachBase by
 * InitData. It copies the component's kind, prefab, world-space pose, serial numbers, slot, title,
 * device type, ip, stored numbers and point name. When the source is a pole, it also copies the
 * pole's aim and power values. The IVo members give prefabName as the label and null for the
 * thumbnail and prefab.
 */
using System;
using UnityEngine;


/// <summary>
/// 挂载信息
/// </summary>
[Serializable]
public class AttachData : IVo
{
    public string title;
    public string deviceName;
    public string deviceType;
    public string devCate;
    /// <summary>
    /// Defaults to empty rather than null; GetLabel returns this value.
    /// </summary>
    public string prefabName = string.Empty;
    public string sNumber = string.Empty;

    public int layoutNumber;

    /// <summary>
    /// Stays empty when the source's transform parent carries no AttachBase, so an empty value
    /// marks a component without an attach parent.
    /// </summary>
    public string parentSN;
    /// <summary>
    /// Position and euler are world-space values read from the transform, not local ones.
    /// </summary>
    public Vector3 position;
    public Vector3 euler;

    public ComType type;
    public ComCategory category;
    //poleData
    public bool isPole;
    public float yaw;
    public float pitch;
    public float power;

    #region IVO
    public string GetLabel()
    {
        return prefabName;
    }

    public string GetThumb()
    {
        return null;
    }
    #endregion

    //存储电话号码是否联通
    public string callNumber;
    public string saveNumber1;
    public string saveNumber2;
    public string saveNumber3;
    public string saveNumber4;
    public string saveNumber5;
    public string saveNumber6;
    public string saveNumber7;

    public string pointName;

    public string ip;

    /// <summary>
    /// The source must have a transform parent and a DeviceItemView_prefab on the same object,
    /// because both are read without a null check.
    /// </summary>
    public void InitData(AttachBase source, DevicesDataVo room)
    {
        parentSN = string.Empty;
        var parent = source.transform.parent.GetComponent<AttachBase>();
        // A missing Unity component converts to false here, which leaves parentSN empty.
        if (parent)
        {
            parentSN = parent.sNumber;
        }
        type = source.attachType;
        category = source.category;
        prefabName = source.prefabName;
        position = source.transform.position;
        euler = source.transform.eulerAngles;
        sNumber = source.sNumber;

        layoutNumber = source.slotNumber;
        title = source.title;
        // deviceName takes the title too, so the two fields always match after InitData.
        deviceName = source.title;
        var deviceItem = source.GetComponent<DeviceItemView_prefab>();
        deviceType = deviceItem.data.DeviceType;
        ip = source.ip;
        if(source.isPole)
        {
            isPole = true;
            yaw = deviceItem.pole.yaw;
            pitch = deviceItem.pole.pitch;
            power = deviceItem.pole.power;
        }
        callNumber = source.callNumber;
        saveNumber1 = source.saveNumber1;
        saveNumber2 = source.saveNumber2;
        saveNumber3 = source.saveNumber3;
        saveNumber4 = source.saveNumber4;
        saveNumber5 = source.saveNumber5;
        saveNumber6 = source.saveNumber6;
        saveNumber7 = source.saveNumber7;
        pointName = source.pointName;
    }
    #region IVO

    public GameObject GetPrefab()
    {
        return null;
    }

    public Sprite GetThumbSprite()
    {
        return null;
    }
    #endregion
}
