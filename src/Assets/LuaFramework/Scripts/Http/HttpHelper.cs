/*
 * Wraps the project's REST endpoints as Unity coroutines that send a request and hand a parsed
 * reply to the caller's callback. Init stores an AppCfg, and every request builds its address
 * through GetFullUrl, which reads that config, so Init has to run first. Each public method builds
 * a WWWForm for a POST or a query string for a GET, then yields the WWW until the download
 * finishes. It then passes the WWW to the HandAsynData overload that matches the callback's type.
 * That overload turns the response body into the matching reply class with JsonUtility, or gives
 * the callback null when the request failed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 网络请求辅助类
/// 发送数据
/// 回调函数
/// </summary>

public class HttpHelper : SingletonMonoBehaviour<HttpHelper>
{


    /// <summary>
    /// Server settings read by GetFullUrl. The field is null until Init is called, so a request
    /// started before Init throws a NullReferenceException inside GetFullUrl.
    /// </summary>
    AppCfg _cfg;

    #region URL 相关
    
    /// <summary>
    /// 获取主界面菜单请求URL
    /// </summary>
    public const string URL_GetHomeMenu = "/restliteapi/HomeMenu/GetHomeMenu.action";

    /// <summary>
    /// 清空主界面菜单请求URL
    /// </summary>
    public const string URL_ClearHomeMenu = "/restliteapi/HomeMenu/ClearHomeMenus.action";

    /// <summary>
    /// 添加主界面菜单请求URL
    /// </summary>
    public const string URL_AddHomeMenu = "/restliteapi/HomeMenu/AddOrUpdateHomeMenu.action";
    /// <summary>
    /// 添加主界面地图数据
    /// </summary>
    public const string URL_AddOrUpdateHomeMapData = "/restliteapi/HomeMap/AddOrUpdateHomeMapData.action";

    /// <summary>
    /// Relative path posted by DeleteHomeMap with id, userId and projectId; like every path here,
    /// it is joined to server and port by GetFullUrl.
    /// </summary>
    public const string URL_DeleteHomeMap = "/restliteapi/HomeMap/DeleteHomeMap.action";

    /// <summary>
    /// 获取AR、街景的列表
    /// </summary>
    public const string URL_GetHomeMapList = "/restliteapi/HomeMap/GetHomeMapList.action";

    /// <summary>
    /// 删除所有主界面地图数据
    /// </summary>
    public const string URL_DeleteHomeMaps = "/restliteapi/HomeMap/DeleteHomeMaps.action";


    /// <summary>
    /// 添加链接数据
    /// </summary>
    public const string URL_AddOrUpdateConnection = "/restliteapi/connection/AddOrUpdateConnection.action";


    /// <summary>
    /// Path for removing one connection, posted with id, userId and projectId.
    /// </summary>
    public const string URL_DeleteConnection = "/restliteapi/connection/DeleteConnection.action";
    /// <summary>
    /// Path for removing a batch of connections whose ids arrive as one string under the json form
    /// field.
    /// </summary>
    public const string URL_DeleteConnectionByIds = "/restliteapi/connection/DeleteConnectionByIds.action";

    /// <summary>
    /// 获取所有 的链接数据
    /// </summary>
    public const string URL_GetConnectionList = "/restliteapi/connection/GetConnectionList.action";



    /// <summary>
    /// 添加场景设备数据
    /// </summary>
    public const string URL_AddOrUpdateSceneDevices = "/restliteapi/SceneDevice/AddOrUpdateSceneDevices.action";


    /// <summary>
    /// 删除场景设备数据
    /// </summary>
    public const string URL_DeleteSceneDevices = "/restliteapi/SceneDevice/DeleteSceneDevices.action";
    /// <summary>
    /// Posted by DeleteSceneDevice with only userId and projectId and no device id, unlike the
    /// plural path above, which also takes an id.
    /// </summary>
    public const string URL_DeleteSceneDevice = "/restliteapi/SceneDevice/DeleteSceneDevice.action";


    /// <summary>
    /// URL_DeleteSceneDevicesByIds
    /// </summary>
    public const string URL_DeleteSceneDevicesByIds = "/restliteapi/SceneDevice/DeleteSceneDevicesByIds.action";


    /// <summary>
    /// 获取所有 的场景设备数据
    /// </summary>
    public const string URL_GetSceneDeviceList = "/restliteapi/SceneDevice/GetSceneDeviceList.action";


    /// <summary>
    /// 获取用户
    /// </summary>
    public const string URL_GetCommonUser = "/restliteapi/CommonUser/GetCommonUser.action";

    /// <summary>
    /// 删除一个用户
    /// </summary>
    public const string URL_DeleteCommonUser = "/restliteapi/CommonUser/DeleteCommonUser";

    /// <summary>
    /// 添加或者更新一个用户
    /// </summary>
    public const string URL_AddOrUpdateCommonUser = "/restliteapi/CommonUser/AddOrUpdateCommonUser";

    #endregion


    /// <summary>
    /// Has to run before any request coroutine starts, because GetFullUrl dereferences the stored
    /// config.
    /// </summary>
    public void Init(AppCfg appCfg)
    {
        _cfg = appCfg;
    }

    /// <summary>
    /// Joins Server, a colon, Port and the relative path with no separator checks. For example,
    /// Server S and Port P with URL_GetHomeMenu give S:P/restliteapi/HomeMenu/GetHomeMenu.action,
    /// so Server carries the scheme and host with no trailing slash.
    /// </summary>
    public string GetFullUrl(string url)
    {
        return _cfg.Server + ":" + _cfg.Port + url;
    }

    /// <summary>
    /// Shared completion step for requests that reply with the plain HttpResult. When
    /// GameObjectEx.HasError reports the WWW failed, the callback gets null. Otherwise the body
    /// text is parsed by JsonUtility, which fills public fields whose names match the JSON keys.
    /// Both branches call the callback once, so callers treat null as failure.
    /// </summary>
    void HandAsynData(WWW www, UnityAction<HttpResult> callback)
    {
        HttpResult result = null;
        if (GameObjectEx.HasError(www))
        {
            callback(result);
        }
        else
        {
            result = JsonUtility.FromJson<HttpResult>(www.text);
            callback(result);
        }
    }

    /// <summary>
    /// Same pattern as the HttpResult overload. C# chooses the overload from the callback's
    /// declared type, so each reply class needs its own overload here.
    /// </summary>
    void HandAsynData(WWW www, UnityAction<HttpRequest_MenuData> callback)
    {
        HttpRequest_MenuData result = null;
        if (GameObjectEx.HasError(www))
        {
            callback(result);
        }
        else
        {
            result = JsonUtility.FromJson<HttpRequest_MenuData>(www.text);
            callback(result);
        }
    }

    /// <summary>
    /// Used by GetHomeMapList; on failure the callback receives null for the whole reply, not an
    /// empty list.
    /// </summary>
    void HandAsynData(WWW www, UnityAction<HttpResult_HomeMap> callback)
    {
        HttpResult_HomeMap result = null;
        if (GameObjectEx.HasError(www))
        {
            callback(result);
        }
        else
        {
            result = JsonUtility.FromJson<HttpResult_HomeMap>(www.text);
            callback(result);
        }
    }
        
    /// <summary>
    /// Used by GetSceneDeviceList, with the same null-on-failure rule.
    /// </summary>
    void HandAsynData(WWW www, UnityAction<HttpResult_SceneDevices> callback)
    {
        HttpResult_SceneDevices result = null;
        if (GameObjectEx.HasError(www))
        {
            callback(result);
        }
        else
        {
            result = JsonUtility.FromJson<HttpResult_SceneDevices>(www.text);
            callback(result);
        }
    }

    /// <summary>
    /// Used by GetCommonUser, with the same null-on-failure rule.
    /// </summary>
    void HandAsynData(WWW www, UnityAction<HttpResult_CommonUser> callback)
    {
        HttpResult_CommonUser result = null;
        if (GameObjectEx.HasError(www))
        {
            callback(result);
        }
        else
        {
            result = JsonUtility.FromJson<HttpResult_CommonUser>(www.text);
            callback(result);
        }
    }
        
    /// <summary>
    /// Used by GetConnectionList, with the same null-on-failure rule.
    /// </summary>
    void HandAsynData(WWW www, UnityAction<HttpResult_Connection> callback)
    {
        HttpResult_Connection result = null;
        if (GameObjectEx.HasError(www))
        {
            callback(result);
        }
        else
        {
            result = JsonUtility.FromJson<HttpResult_Connection>(www.text);
            callback(result);
        }
    }

    /// <summary>
    /// 清除主界面所有菜单
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator ClearHomeMenu(UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        // A placeholder field gives the form a body, so the request still goes out as a POST; this
        // field is the only data sent.
        form.AddField("temp", "temp");
        // A WWW built with a WWWForm sends a POST, and the download starts as soon as it is
        // constructed.
        var www = new WWW(GetFullUrl(URL_ClearHomeMenu), form);
        // Yielding the WWW suspends the coroutine until the response arrives. The caller has to
        // start this method with StartCoroutine for anything to be sent.
        yield return www;
        HandAsynData(www, callback);
    }

    /// <summary>
    /// 添加主界面菜单
    /// </summary>
    /// <param name="id"></param>
    /// <param name="metadata"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator AddHomeMenu(int id,string metadata, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        // AddField's int overload sends id as its decimal text.
        form.AddField("id", id);
        form.AddField("metadata", metadata);
        var www = new WWW(GetFullUrl(URL_AddHomeMenu), form);
        yield return www;
        HandAsynData(www, callback);
    }

    //获取菜单信息
    public IEnumerator GetHomeMenu(UnityAction<HttpRequest_MenuData> callback)
    {
        string path = GetFullUrl(URL_GetHomeMenu);
        // A WWW built without a form issues a GET to the bare path.
        var www = new WWW(path);
        yield return www;
        HandAsynData(www, callback);
    }

    //添加主界面地图数据
    public IEnumerator AddOrUpdateHomeMapData(int id, string userId, string projectId, string jsonData, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("userId",userId);
        form.AddField("projectId", projectId);
        // jsonData is posted unchanged as one text field; this class does no serialization of its
        // own.
        form.AddField("jsonData", jsonData);
        var www = new WWW(GetFullUrl(URL_AddOrUpdateHomeMapData), form);
        yield return www;
        HandAsynData(www, callback);
    }

    //删除主界面地图数据
    public IEnumerator DeleteHomeMap(int id, string userId, string projectId, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("userId", userId);
        form.AddField("projectId", projectId);
        var www = new WWW(GetFullUrl(URL_DeleteHomeMap), form);
        yield return www;
        HandAsynData(www, callback);
    }

    //清除所有主界面地图数据
    public IEnumerator DeleteHomeMaps(string userId, string projectId, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", userId);
        form.AddField("projectId", projectId);
        var www = new WWW(GetFullUrl(URL_DeleteHomeMaps),form);
        yield return www;
        HandAsynData(www, callback);
    }

    //获取所有主界面地图
    public IEnumerator GetHomeMapList(string userId, string projectId, UnityAction<HttpResult_HomeMap> callback)
    {
        // Filters are added as query parameters. pageIndex 1 with pageSize 1000000 asks for the
        // whole list in a single page rather than paging through it.
        string url = GetFullUrl(URL_GetHomeMapList)+"?userId="+userId+"&projectId="+projectId+"&pageIndex=1&pageSize=1000000";
        var www = new WWW(url);
        yield return www;
        HandAsynData(www, callback);
    }


    /// <summary>
    /// 添加或者更新连接数据
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="projectId"></param>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    public IEnumerator AddOrUpdateConnection(int id, string userId, string projectId, string jsonData, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("userId", userId);
        form.AddField("projectId", projectId);
        form.AddField("jsonData", jsonData);
        var www = new WWW(GetFullUrl(URL_AddOrUpdateConnection), form);
        yield return www;
        HandAsynData(www, callback);
    }

    public IEnumerator DeleteConnection(int id, string userId, string projectId, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("userId", userId);
        form.AddField("projectId", projectId);
        var www = new WWW(GetFullUrl(URL_DeleteConnection), form);
        yield return www;
        HandAsynData(www, callback);
    }

    public IEnumerator DeleteConnectionByIds(string ids, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        // The ids argument is posted unchanged under the field name json, so the caller has to
        // serialize the id list beforehand in the form the server reads.
        form.AddField("json", ids);
        var www = new WWW(GetFullUrl(URL_DeleteConnectionByIds), form);
        yield return www;
        HandAsynData(www, callback);
    }

    public IEnumerator GetConnectionList(string userId, string projectId, UnityAction<HttpResult_Connection> callback)
    {
        // Same single-page query as GetHomeMapList, filtered by user and project.
        string url = GetFullUrl(URL_GetConnectionList) + "?userId=" + userId + "&projectId=" + projectId + "&pageIndex=1&pageSize=1000000";
        var www = new WWW(url);
        yield return www;
        HandAsynData(www, callback);
    }

    /// <summary>
    /// 添加或者更新场景设备
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="projectId"></param>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    public IEnumerator AddOrUpdateSceneDevices(int id,string userId, string projectId, string jsonData, UnityAction<HttpResult> callback)
    {
        // Refuses to write devices for a user other than the one last stored in
        // MessageHelper.lastUid. On a mismatch it logs both ids, calls the callback with null
        // right away, and ends the coroutine without sending anything. The caller therefore sees
        // the same null it would get from a network failure.
        if (MessageHelper.lastUid != userId)
        {
            Debug.Log(string.Format("userID:{0},lastUid:{1}",userId,MessageHelper.lastUid));
            Debug.Log("userID出错了");
            callback(null);
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("userId", userId);
        form.AddField("projectId", projectId);
        form.AddField("jsonData", jsonData);
        var www = new WWW(GetFullUrl(URL_AddOrUpdateSceneDevices), form);
        yield return www;
        HandAsynData(www, callback);
    }
    /// <summary>
    /// Posts id, userId and projectId to the plural delete path.
    /// </summary>
    public IEnumerator DeleteSceneDevices(int id, string userId, string projectId, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("userId", userId);
        form.AddField("projectId", projectId);
        string path = GetFullUrl(URL_DeleteSceneDevices);
        var www = new WWW(path, form);
        yield return www;
        HandAsynData(www, callback);
    }

    public IEnumerator DeleteSceneDevice( string userId, string projectId, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", userId);
        form.AddField("projectId", projectId);
        string path = GetFullUrl(URL_DeleteSceneDevice);
        var www = new WWW(path, form);
        yield return www;
        HandAsynData(www, callback);
    }

    
    /// <summary>
    /// Batch removal of devices; ids goes out under the json field, as in DeleteConnectionByIds.
    /// </summary>
    public IEnumerator DeleteSceneDevicesByIds(string ids, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("json", ids);
        string path = GetFullUrl(URL_DeleteSceneDevicesByIds);
        var www = new WWW(path, form);
        yield return www;
        HandAsynData(www, callback);
    }

    /// <summary>
    /// 获取场景设备
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="projectId"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator GetSceneDeviceList(string userId, string projectId, UnityAction<HttpResult_SceneDevices> callback)
    {
        string url = GetFullUrl(URL_GetSceneDeviceList) + "?userId=" + userId + "&projectId=" + projectId + "&pageIndex=1&pageSize=1000000";
        // Logs the full GET address, query included, before the request starts.
        Debug.Log(url);
        var www = new WWW(url);
        yield return www;
        HandAsynData(www, callback);
    }


    /// <summary>
    /// 获取用户
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator GetCommonUser(string userId, UnityAction<HttpResult_CommonUser> callback)
    {
        // Filters by userId only and uses the same large pageSize to fetch every match in one
        // reply.
        string url = GetFullUrl(URL_GetCommonUser) + "?userId=" + userId + "&pageIndex=1&pageSize=1000000";
        var www = new WWW(url);
        yield return www;
        HandAsynData(www, callback);
    }

    /// <summary>
    /// 添加或者更新用户
    /// </summary>
    /// <param name="id"></param>
    /// <param name="user_id"></param>
    /// <param name="user_name"></param>
    /// <param name="user_password"></param>
    /// <param name="user_type"></param>
    /// <param name="user_online"></param>
    /// <param name="user_projectid"></param>
    /// <param name="reserve1"></param>
    /// <param name="reserve2"></param>
    /// <param name="reserve3"></param>
    /// <param name="reserve4"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator AddOrUpdateCommonUser(int id,string user_id,string user_name,string user_password,int user_type,string user_online,int user_projectid,int reserve1,int reserve2,string reserve3,string reserve4, UnityAction<HttpResult> callback)
    {
        // Posts eleven fields in parameter order. The int arguments go through AddField's int
        // overload and the rest are sent as text.
        WWWForm form = new WWWForm();
        form.AddField("id",id);
        form.AddField("user_id",user_id);
        form.AddField("user_name",user_name);
        form.AddField("user_password",user_password);
        form.AddField("user_type",user_type);
        form.AddField("user_online",user_online);
        form.AddField("user_projectid", user_projectid);
        form.AddField("reserve1",reserve1);
        form.AddField("reserve2",reserve2);
        form.AddField("reserve3",reserve3);
        form.AddField("reserve4",reserve4);
        var www = new WWW(GetFullUrl(URL_AddOrUpdateCommonUser),form);
        yield return www;
        HandAsynData(www, callback);
    }

    /// <summary>
    /// 删除一个用户
    /// </summary>
    /// <param name="id"></param>
    /// <param name="userId"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator DeleteCommonUser(int id, string userId, UnityAction<HttpResult> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id",id);
        form.AddField("userId",userId);
        // Posts only id and userId to the user delete path.
        var www = new WWW(GetFullUrl(URL_DeleteCommonUser),form);
        yield return www;
        HandAsynData(www, callback);
    }
}
