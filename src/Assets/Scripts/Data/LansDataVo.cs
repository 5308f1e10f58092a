/*
 * Serializable container for every cable link. InitData records VRController's dataNum along with
 * the links, and GetLabel returns the softWare string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LansDataVo : IVo
{
    public string softWare = "zalvabex.cmms v 0.01";
    public int dataNum = -1;
    public List<LanData> lans = new List<LanData>();
    /// <summary>
    /// lans becomes a new list holding the same LanData references as source, so later changes to
    /// source's list do not affect it.
    /// </summary>
    public void InitData(List<LanData> source)
    {
        dataNum = VRController.Instance.dataNum;
        lans = new List<LanData>();
        lans.AddRange(source);
    }
    #region IVO
    public string GetLabel()
    {
        return softWare;
    }

    public string GetThumb()
    {
        return null;
    }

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
