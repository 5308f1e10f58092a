/*
 * Declares contracts only: switching a highlight on and off, item renderers that hold an IVo, a
 * list click callback, tray transform and bounds, and IVo display data.
 */
using UnityEngine;

public interface IHighLight
{
    void LighterOn();
    void LighterOff();
}

public interface IItemRenderer
{
    void SetData(IVo vo);
    IVo GetData();
}

interface IMyList
{
    void OnItemClicked(IVo vo);
}

public interface ITray
{
    Transform GetTray();
    Bounds GetTrayBounds();
}

public interface IVo
{
    string GetLabel();
    string GetThumb();
    GameObject GetPrefab();
    Sprite GetThumbSprite();
}
