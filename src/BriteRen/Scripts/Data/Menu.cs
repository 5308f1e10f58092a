/*
 * Serializable menu entry read from Menu_*.json. Through IVo it offers its title as the label, an
 * empty thumbnail path and no prefab or sprite, and it holds the sub-menu entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu_*.json
/// </summary>
[Serializable]
public class Menu : IVo
{
    public string title;
    public string iconName;
    public AreaIconType subMenuIconType;
    public List<SubMenu> subMenus;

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

    public Sprite GetThumbSprite()
    {
        return null;
    }
}
