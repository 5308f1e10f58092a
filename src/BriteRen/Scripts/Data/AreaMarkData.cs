using System;
using UnityEngine;

/// <summary>
/// Area Mark data
/// </summary>
[Serializable]
public class AreaMarkData : SubMenu
{
    public Vector3 pos;

    public string GetSN()
    {
        // Returns the sn inherited from SubMenu.
        return this.sn;
    }
}
