/*
 * On Start, parses MenuConfig.txt as JSON into homeMenusCfg, then exposes its menus and background
 * map names. SaveHomeMenu pushes the whole configuration back to the server through HttpHelper
 * coroutines. The getters read homeMenusCfg directly, so before Start they see only inspector
 * values.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 动态菜单项加载
/// </summary>
public class MenusConfig : MonoBehaviour
{
    public HomeMenusCfg homeMenusCfg;
    JsonData jsonData = new JsonData();

    /// <summary>
    /// Passed as the id to AddHomeMenu; nothing in this class changes it from -1.
    /// </summary>
    int MenuId = -1;

    // Use this for initialization
    void Start()
    {
        var cfg = DataHelper.ReadDoc("MenuConfig.txt");
        homeMenusCfg = JsonMapper.ToObject<HomeMenusCfg>(cfg);
    }

    /// <summary>
    /// 获取所有Menu
    /// </summary>
    /// <returns>The menus.</returns>
    public List<Menu> GetMenus()
    {
        return homeMenusCfg.menus;
    }

    /// <summary>
    /// 获取指定下标的背景图
    /// </summary>
    /// <returns>The map background at.</returns>
    /// <param name="index">Index.</param>
    public string GetMapBackgroundAt(int index)
    {
        // Indexes the list directly, so an index outside 0 to Count-1 throws
        // ArgumentOutOfRangeException.
        return homeMenusCfg.maps[index];
    }

    public List<string> GetMapBackgrounds()
    {
        return homeMenusCfg.maps;
    }

    /// <summary>
    /// 保存HomeMenu到服务器
    /// </summary>
    public void SaveHomeMenu()
    {
        var str = JsonUtility.ToJson(homeMenusCfg);
        //先清理原有的HomeMenu，清理完成后再添加，免得清理把刚添加的删掉
        this.StartCoroutine(
            SingletonMonoBehaviour<HttpHelper>.Instance.ClearHomeMenu(
                (HttpResult cleared) => this.StartCoroutine(
            SingletonMonoBehaviour<HttpHelper>.Instance.AddHomeMenu(MenuId, str,
                (HttpResult result) =>
                {
                    // The add runs inside the clear callback, so it waits for the clear whatever
                    // its result. Only a successful add shows the toast, and a failed add gives no
                    // message.
                    if (result != null && result.IsOK())
                    {
                        Toaster.Toast("HomeMenu 保存成功！");
                    }
                }))));
    }

    /// <summary>
    /// 清理原有的HomeMenu数据
    /// </summary>
    public void ClearHomeMenu()
    {
        this.StartCoroutine(
            SingletonMonoBehaviour<HttpHelper>.Instance.ClearHomeMenu(
                (HttpResult result) =>
                {
                    if (result != null && result.IsOK())
                    {
                    }
                }));
    }

    public static string configFileName = "HomeMenuCfg";
}

/// <summary>
/// Serializable so JsonUtility and the inspector can handle it; maps holds the background entries
/// that GetMapBackgroundAt indexes.
/// </summary>
[System.Serializable]
public class HomeMenusCfg
{
    public List<Menu> menus;
    public List<string> maps;
}
