/*
 * Serializable sub-menu entry from Menu_*.json holding a scene title, sign colour and icon, scene
 * number and level data. Through IVo it returns the title as the label, an empty thumbnail path
 * and null for the prefab and the sprite.
 */
using System;

/// <summary>
/// Menu_*.json中subMenus
/// </summary>
[Serializable]
public class SubMenu : IVo
{
    public string title;    //场景名称
    public AreaIconColorType iconColor; //标牌颜色
    [UnityEngine.HideInInspector]
    public AreaIconType iconType;    //标牌Icon类型
    public string sn;       //场景编号
    public string levelName = string.Empty;
    public string levelThumbPath = string.Empty;

    public string GetLabel()
    {
        return this.title;
    }

    public string GetThumb()
    {
        return string.Empty;
    }

    public UnityEngine.GameObject GetPrefab()
    {
        return null;
    }

    public UnityEngine.Sprite GetThumbSprite()
    {
        return null;
    }
}
