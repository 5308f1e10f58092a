/*
 * Serializable reduced port record carrying the cabinet, device and port identity, with a clone
 * and a single underscore-joined title.
 */
using System;

/// <summary>
/// 中文件
/// <para>记录icon点击获取后的中文件信息</para>
/// </summary>
[Serializable]
public class LanMiddleCornerMetaData
{
    public string sNumber = string.Empty;
    public string sceneId = string.Empty;

    ///RCMS传送过来的数据
    public string CabinetName;
    public string CabinetSN;
    public string DeviceName;
    public string DeviceSN;
    public string DeviceType;
    public string PortName;
    public string PortType;

    /// <summary>
    /// 克隆当前实例
    /// </summary>
    /// <returns></returns>
    public LanMiddleCornerMetaData Clone()
    {
        return new LanMiddleCornerMetaData
        {
            sNumber = this.sNumber,
            sceneId = this.sceneId,
            CabinetName = this.CabinetName,
            CabinetSN = this.CabinetSN,
            DeviceName = this.DeviceName,
            DeviceSN = this.DeviceSN,
            DeviceType = this.DeviceType,
            PortName = this.PortName,
            PortType = this.PortType
        };
    }

    /// <summary>
    /// 获取三级揪头
    /// </summary>
    /// <returns></returns>
    public string GetSubSubSeqTitle()
    {
        string result = string.Empty;

        System.Collections.Generic.List<string> arr = new System.Collections.Generic.List<string>();
        // Cabinet and device names are added only when non-empty, but PortName is always added.
        // Cabinet C1 with device SW and port P3 gives C1_SW_P3, while C1 with an empty port gives
        // C1_.
        if (!string.IsNullOrEmpty(this.CabinetName))
        {
            arr.Add(this.CabinetName);
        }
        if (!string.IsNullOrEmpty(this.DeviceName))
        {
            arr.Add(this.DeviceName);
        }
        arr.Add(this.PortName);
        int index = 0;
        // The first entry is taken as is and each later one is prefixed with an underscore.
        arr.ForEach(str =>
        {
            if (index == 0)
            {
                result = str;
            }
            else
            {
                result = result + "_" + str;
            }
            index++;
        });
        return result;
    }
}
