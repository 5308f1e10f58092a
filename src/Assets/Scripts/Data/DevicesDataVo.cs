/*
 * Serializable snapshot of one scene level: its name, the location serial numbers read from
 * VRController, and an AttachData for each placed component, sorted into lists by ComType. It also
 * collects copies of every plug that is plugged in. InitData rebuilds the whole snapshot from a
 * list of AttachBase, feeding each one through LinkDataToArray. LinkDataToArray can also be called
 * alone to append one more component to the current lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DevicesDataVo : IVo
{
    public string levelName;
    public List<AttachData> cabinets = new List<AttachData>();
    public List<AttachData> devices = new List<AttachData>();
    public List<AttachData> boards = new List<AttachData>();
    public List<AttachData> power = new List<AttachData>();
    public List<AttachData> PWR = new List<AttachData>();
    public List<PlugData> plugs = new List<PlugData>();
    /// <summary>
    /// Starts at -1; InitData does not set it.
    /// </summary>
    public int devicesId = -1;
    public string worldMapSN;
    public string areaMapSN;
    public string buildSN;
    public string roomFirstSN;
    public string roomSecondSN;
    public bool flag;
    #region IVO
    public string GetLabel()
    {
        return levelName;
    }

    public string GetThumb()
    {
        return null;
    }
    #endregion
    /// <summary>
    /// The lists are created fresh here, so calling InitData again replaces the earlier contents
    /// instead of adding to them. The location serials are read at call time, so they reflect
    /// whatever VRController holds at that moment.
    /// </summary>
    public void InitData(List<AttachBase> abs, string theLevelName)
    {
        levelName = theLevelName;
        worldMapSN = VRController.WorldMapSN;
        areaMapSN = VRController.AreaMapSN;
        buildSN = VRController.BuildSN;
        roomFirstSN = VRController.RoomFirstSN;
        roomSecondSN = VRController.RoomSecondSN;
        cabinets = new List<AttachData>();
        devices = new List<AttachData>();
        boards = new List<AttachData>();
        power = new List<AttachData>();
        PWR = new List<AttachData>();
        plugs = new List<PlugData>();
        foreach (AttachBase ab in abs)
        {
            LinkDataToArray(ab);
        }
    }
    /// <summary>
    /// Routing by type: Cam and Device both go to devices. A type that matches none of the six
    /// branches is left out of every list, but its plugs are still collected below.
    /// </summary>
    public void LinkDataToArray(AttachBase ab)
    {
        AttachData data = new AttachData();
        data.InitData(ab, this);
        if (data.type == ComType.Cabinet)
        {
            cabinets.Add(data);
        }
        else if (data.type == ComType.Device)
        {
            devices.Add(data);
        }
        else if (data.type == ComType.Cam)
        {
            devices.Add(data);
        }
        else if (data.type == ComType.Board)
        {
            boards.Add(data);
        }
        else if (data.type == ComType.Power)
        {
            power.Add(data);
        }
        else if (data.type == ComType.PWR)
        {
            PWR.Add(data);
        }

        // A plug is kept when either plugIn or isPlugin is true. Clone stores a separate copy, so
        // later changes to the live plug's data do not alter this snapshot.
        ab.listPlugs.ForEach(plug =>
        {
            if (plug.plugIn || plug.isPlugin)
            {
                plugs.Add(plug.data.Clone());
            }
        });
    }


    #region IVO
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
