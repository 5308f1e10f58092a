/*
 * Serializable message pairing an id with device data, tagged deviceInfo.
 */
using System;

/// <summary>
/// 交换机信息
/// </summary>
[Serializable]
public class DevicInfo
{
    public int id;
    public DevicesDataVo metaData;
    public string dataType = "deviceInfo";
}
