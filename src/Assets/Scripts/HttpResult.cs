/*
 * Holds the serializable reply classes that HttpHelper fills from response JSON with JsonUtility,
 * so each public field name has to match a key in the server's reply. Each wrapper has Data,
 * TotalCount and Code, and its IsOK compares Code with HttpResult.ResultOK: Code 100 gives true
 * and any other value gives false. The wrappers differ only in Data's type: an int, one menu
 * record, or a list of map, device, user or connection records.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

/// <summary>
/// 网络请求 回调 结果
/// </summary>
[Serializable]
public class HttpResult
{
    /// <summary>
    /// Success code that every IsOK in this file compares against.
    /// </summary>
    public const int ResultOK = 100;
    /// <summary>
    /// 数据
    /// </summary>
    public int Data;
    /// <summary>
    /// 数据总数
    /// </summary>
    public int TotalCount;
    /// <summary>
    /// 返回码
    /// </summary>
    public int Code;

    public bool IsOK()
    {
        return Code == ResultOK;
    }
}

/// <summary>
/// 主界面菜单请求
/// </summary>
[Serializable]
public class HttpRequest_MenuData
{
    /// <summary>
    /// A single record rather than a list, unlike the map, device, user and connection wrappers.
    /// </summary>
    public HRMenuData Data;
    public int TotalCount;
    public int Code;

    public bool IsOK()
    {
        return Code == HttpResult.ResultOK;
    }
}

/// <summary>
/// 主界面菜单
/// </summary>
[Serializable]
public class HRMenuData
{
    public int MenuId;
    public string MetaData;
}

/// <summary>
///AR、街景 请求的 result
/// </summary>
[Serializable]
public class HttpResult_HomeMap
{
    public List<HRHomeMapData> Data;
    public int TotalCount;
    /// <summary>
    /// 返回码
    /// </summary>
    public int Code;

    public bool IsOK()
    {
        return Code == HttpResult.ResultOK;
    }
}

/// <summary>
/// 主界面地图
/// </summary>
[Serializable]
public class HRHomeMapData
{
    public int MapId;
    public string MetaData;
    public string UserId;
    public string ProjectId;
}
/// <summary>
/// 获取的设备备
/// </summary>
[Serializable]
public class HttpResult_SceneDevices
{
    public List<HRSceneDevices> Data;
    public int TotalCount;
    public int Code;

    public bool IsOK()
    {
        return Code == HttpResult.ResultOK;
    }
}
/// <summary>
/// Serializable lets JsonUtility fill the elements of HttpResult_SceneDevices.Data.
/// </summary>
[Serializable]
public class HRSceneDevices
{
    public int DeviceId;
    public string MetaData;
    public string ProjectId;
}

[Serializable]
public class HttpResult_CommonUser
{
    public List<HRCommonUser> Data;
    public int TotalCount;
    public int Code;

    public bool IsOK()
    {
        return Code == HttpResult.ResultOK;
    }
}
/// <summary>
/// 暂时用不着这么多变量
/// </summary>
[Serializable]
public class HRCommonUser
{
    /// <summary>
    /// Field names keep the server's snake_case keys because JsonUtility matches names exactly.
    /// </summary>
    public int id;
    public string user_id;
    public string user_name;
    public string user_password;
    public int user_type;
    public bool user_online;
    public string user_projectid;
    public int reserve1;
    public int reserve2;
    public string reserve3;
    public string reserve4;
}
[Serializable]
public class HttpResult_Connection
{
    public List<HRConnection> Data;
    public int TotalCount;
    public int Code;

    public bool IsOK()
    {
        return Code == HttpResult.ResultOK;
    }
}

[Serializable]
public class HRConnection
{
    public int ConnectionId;
    public string MetaData;
    public string ProjectId;
}
