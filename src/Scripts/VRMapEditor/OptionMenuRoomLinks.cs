/*
 * Popup menu of room links. It fills its SimpleList with rooms and sizes itself to fit. When a
 * room is picked, it hides the popup, records that room as the current first-level room, saves,
 * and loads the room's level additively.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionMenuRoomLinks : MonoBehaviour
{
    public SimpleList list;

    public void SetDatas(List<IVo> vos)
    {
        list.SetDatas(vos);
        //调整布局
        var height = list.menusContainer.preferredHeight + 28;
        UIHelper.SetUIHeight(transform as RectTransform, height);
    }

    public void OnItemClicked(IVo vo)
    {
        Toaster.HideRoomLinkList();
        var item = vo as RoomItem;
        SingletonMonoBehaviour<VRController>.Instance.CurrScene3DType = item.type;
        SingletonMonoBehaviour<UIController>.Instance.AddMapTitleSub(UIBuildElement.BuildName + "/" + item.GetLabel());

        //切换前保存
        SingletonMonoBehaviour<VRController>.Instance.AutoSaveDatas();
        SingletonMonoBehaviour<VRController>.Instance.LoadLevelAddtive(item.levelName);
        // The chosen room becomes the first-level room; UIRoomItem later combines RoomFirstSN with
        // its own sn to build the second-level key.
        VRController.RoomFirstSN = item.sn;
        VRController.RoomFirstName = item.title;
        VRController.RoomFirstLevelName = item.levelName;
    }
}
