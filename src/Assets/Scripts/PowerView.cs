/*
 * Power-device view that registers itself with DrawHelper as the current power parent. While
 * dragged it registers its parent; when focused it registers itself and loads its SteupPwr setup
 * points onto the work plane. InitView refreshes the plug list from the prefab.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 动力
/// </summary>
public class PowerView : AttachBase
{

    #region ATTACH

    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);
        if (DrawHelper.Instance)
        {
            DrawHelper.Instance.powerParent = transform.parent;
        }
    }

    protected override void MoveIt() {
        base.MoveIt();
    }

    #endregion

    #region << PUBLIC METHOD >>

    public override void InitView()
    {
        base.InitView();
        listPlugs.Clear();
        // Every plug is stamped with this device's serial; if several are PWR type, the last one
        // becomes powerPlug.
        listPlugs.AddRange(GetComponent<DeviceItemView_prefab>().pvs);
        listPlugs.ForEach(plug =>
        {
            plug.data.parentSN = sNumber;
            if (plug.data.lanType == LanType.PWR)
            {
                this.powerPlug = plug;
            }
        });
    }

    #endregion

    #region << 设备聚焦时触发 >>

    public override void OnFocused()
    {
        base.OnFocused();
        if(VRController.Instance)
        {
            //加载所有设备到施工平面
            DrawHelper.Instance.powerParent = transform;
            DrawHelper.Instance.setWorkPlanePwr(GetComponent<SteupPwr>());
        }
    }
    #endregion
}
