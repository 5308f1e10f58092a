/*
 * RoomItem is a serializable room record (title, sn, type, scene, level name) used as an IVo entry
 * in room lists. UIRoomItem is a clickable room object in a loaded scene. On Start it sets
 * VRController's current 3D type. On a left click it saves, loads the room's level additively, and
 * records the room as the second-level room in VRController.
 */
using System;
using DG.Tweening;
using HighlightingSystem;
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class RoomItem : IVo
{
    public string title;
    public string sn;

    public BuildItemType type;
    public MapScene scene;
    public string levelName;

    public string GetLabel()
    {
        return title;
    }

    public string GetThumb()
    {
        return string.Empty;
    }

    public GameObject GetPrefab()
    {
        return null;
    }
    public Sprite GetThumbSprite()
    {
        return null;
    }
}

public class UIRoomItem : PreciseClickMonoBehaviour, IVo
{
    public BuildItemType currType = BuildItemType.RoofTop;
    public RoomItem data;

    void Start()
    {
        // Applied only when a VRController instance exists.
        if (SingletonMonoBehaviour<VRController>.Instance != null)
            SingletonMonoBehaviour<VRController>.Instance.CurrScene3DType = currType;
    }
    public string GetLabel()
    {
        return data.title;
    }

    public GameObject GetPrefab()
    {
        return null;
    }

    public string GetThumb()
    {
        return null;
    }

    public Sprite GetThumbSprite()
    {
        return null;
    }
    protected override void OnPreciseClickHandler(PointerEventData eventData)
    {
        base.OnPreciseClickHandler(eventData);
        if (!eventData.IsMouseRightButton())
        {
            // A room with no sn shows a toast and stops, since the sn is needed for the
            // second-level key below.
            if (string.IsNullOrEmpty(data.sn))
            {
                Toaster.Toast("该房间没有SN,请初始化");
                return;
            }
            SingletonMonoBehaviour<VRController>.Instance.CurrScene3DType = data.type;
            SingletonMonoBehaviour<UIController>.Instance.AddMapTitleSub(GetLabel());


            //在切换前保存下数据
            SingletonMonoBehaviour<VRController>.Instance.AutoSaveDatas();

            SingletonMonoBehaviour<VRController>.Instance.LoadLevelAddtive(data.levelName);

            // The second-level key is CGTools.Str2Md5 of the first-level room SN joined with this
            // room's sn, so it depends on which first-level room was entered.
            VRController.RoomSecondSN = CGTools.Str2Md5(VRController.RoomFirstSN + data.sn);
            VRController.RoomSecondName = data.title;
            SingletonMonoBehaviour<VRController>.Instance.currMapScene = data.scene;
            VRController.RoomSecondLevelName = data.levelName;
            VRController.IsInRelativeChildRoom = true;
        }
    }
}
