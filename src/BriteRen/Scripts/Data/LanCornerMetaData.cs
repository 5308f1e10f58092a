/*
 * Serializable record locating one port through the scene hierarchy: world map, area, building,
 * two room levels, cabinet, device, board slot and port. It can be copied in full with Clone or
 * reduced to the middle record with CloneToMiddleCorner. The title getters put the chosen parts
 * into a list and ConnectString joins them with underscores, skipping empty parts, so a missing
 * level never leaves a double or leading underscore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一级文件，记录信息
/// <para>不执行上传</para>
/// </summary>
[Serializable]
public class LanCornerMetaData
{
    public string sNumber;
    public string sceneId;
    public string levelName;
    /// <summary>
    /// 大场景编码
    /// </summary>
    public string WorldMapSN;
    /// <summary>
    /// 区域编码
    /// </summary>
    public string AreaMapSN;
    /// <summary>
    /// 建筑物编码
    /// </summary>
    public string BuildSN;
    /// <summary>
    /// 第一级房间编码
    /// </summary>
    public string RoomFirstSN;
    /// <summary>
    /// 第二级房间编码
    /// </summary>
    public string RoomSecondSN;
    /// <summary>
    /// 大场景名称
    /// </summary>
    public string WorldMapName;
    /// <summary>
    /// 区域名称
    /// </summary>
    public string AreaMapName;
    /// <summary>
    /// 建筑物名称
    /// </summary>
    public string BuildName;
    /// <summary>
    /// 第一级房间名称
    /// </summary>
    public string RoomFirstName;
    /// <summary>
    /// 第二级房间名称
    /// </summary>
    public string RoomSecondName;

    public string CabinetName;
    public string CabinetSN;
    public string DeviceName;
    public string DeviceSN;
    public string BoardSN;
    public int BoardSlotNumber;
    /// <summary>
    /// 设备类型：01交换机，02路由器，03安全，04 AP，05云Q，100其他
    /// </summary>
    public string DeviceType;
    /// <summary>
    /// 板卡类型：01业务板卡 02接口板卡
    /// </summary>
    public string BoardType;
    /// <summary>
    /// 端口名称
    /// </summary>
    public string PortName;
    /// <summary>
    /// XGE10GE1GE100M
    /// </summary>
    public string PortType;
    /// <summary>
    /// 物理链路编号
    /// </summary>
    public string llcSN = string.Empty;

    /// <summary>
    /// 克隆当前实例
    /// </summary>
    /// <returns></returns>
    public LanCornerMetaData Clone()
    {
        // Copies all 24 fields; since they are strings or an int, the copy shares nothing that can
        // change.
        return new LanCornerMetaData
        {
            sNumber = this.sNumber,
            sceneId = this.sceneId,
            levelName = this.levelName,
            WorldMapSN = this.WorldMapSN,
            AreaMapSN = this.AreaMapSN,
            BuildSN = this.BuildSN,
            RoomFirstSN = this.RoomFirstSN,
            RoomSecondSN = this.RoomSecondSN,
            CabinetName = this.CabinetName,
            CabinetSN = this.CabinetSN,
            DeviceName = this.DeviceName,
            DeviceSN = this.DeviceSN,
            BoardSN = this.BoardSN,
            BoardSlotNumber = this.BoardSlotNumber,
            DeviceType = this.DeviceType,
            BoardType = this.BoardType,
            PortName = this.PortName,
            PortType = this.PortType,
            WorldMapName = this.WorldMapName,
            AreaMapName = this.AreaMapName,
            BuildName = this.BuildName,
            RoomFirstName = this.RoomFirstName,
            RoomSecondName = this.RoomSecondName,
            llcSN = this.llcSN,
        };
    }

    /// <summary>
    /// 克隆为中文件
    /// </summary>
    /// <returns></returns>
    public LanMiddleCornerMetaData CloneToMiddleCorner()
    {
        // Keeps only the ids, scene, cabinet, device, type and port fields; the map, building,
        // room, board and link-number fields are dropped.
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
    /// 把给定的列表拼接成一个字符串
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    private string ConnectString(List<string> arr)
    {
        // Example: A, then an empty or null entry, then B gives A_B. A list of only empty entries
        // returns an empty string.
        string result = string.Empty;
        arr.ForEach(str =>
        {
            //排除空的
            if (!string.IsNullOrEmpty(str))
            {
                if (string.IsNullOrEmpty(result))
                {
                    result = str;
                }
                else
                {
                    result = result + "_" + str;
                }
            }
        });
        return result;
    }

    /// <summary>
    /// 获取揪头提示UI
    /// </summary>
    /// <returns></returns>
    public string GetSeqTitle()
    {
        List<string> arr = new List<string>();
        arr.Add(this.AreaMapName); arr.Add(this.BuildName);
        return this.ConnectString(arr);
    }

    /// <summary>
    /// 获取二级揪头
    /// </summary>
    /// <returns></returns>
    public string GetSubSeqTitle()
    {
        List<string> arr = new List<string>();
        arr.Add(this.BuildName); arr.Add(this.RoomFirstName); arr.Add(this.RoomSecondName);
        string result = this.ConnectString(arr);
        //判断是否有部位信息，无则展示大区域信息
        if (string.IsNullOrEmpty(result))
        {
            // Used when the building and both room names are empty. It then yields the area name
            // alone, or an empty string if that is empty too.
            result = this.GetSeqTitle();
        }
        return result;
    }

    /// <summary>
    /// 获取三级揪头
    /// </summary>
    /// <returns></returns>
    public string GetSubSubSeqTitle()
    {
        List<string> arr = new List<string>();
        // The slot entry is never empty, because it is the slot prefix followed by
        // BoardSlotNumber, so this title always has at least that part, even when the slot is 0.
        arr.Add(this.CabinetName); arr.Add(this.DeviceName); arr.Add("槽位" + this.BoardSlotNumber); arr.Add(this.PortName); arr.Add(this.PortType);
        return this.ConnectString(arr);
    }

    /// <summary>
    /// 获取通用的揪头
    /// </summary>
    /// <returns></returns>
    public string GetFullTitle()
    {
        List<string> arr = new List<string>();
        arr.Add(this.AreaMapName); arr.Add(this.BuildName); arr.Add(this.RoomFirstName); arr.Add(this.RoomSecondName);
        arr.Add(this.CabinetName); arr.Add(this.DeviceName); arr.Add("槽位" + this.BoardSlotNumber); arr.Add(this.PortName); arr.Add(this.PortType);
        return this.ConnectString(arr);
    }
}
