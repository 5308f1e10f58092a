/*
 * A draggable device that sits inside a cabinet. When a drag begins it hands its current parent to
 * DrawHelper. When moved, it tweens to the snap point that the parent's SetupRenderer computes
 * from its bounds. On focus it makes itself DrawHelper's board parent and work plane.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class DeviceView : AttachBase
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        if (DrawHelper.Instance)
        {
            // This tells DrawHelper which container the dragged device belongs to.
            DrawHelper.Instance.devicesParent = transform.parent;
        }
    }

    protected override void MoveIt()
    {
        base.MoveIt();

        // Snapping, the tween and the sound happen only when the parent has a SetupRenderer;
        // otherwise only the base move applies.
        var sr = transform.parent.GetComponent<SetupRenderer>(); //获取当前机柜对象，从中取出Align Normal Rotation
        if (sr)
        {
            var target = sr.GetTargetPoint(GetBounds(), transform, false);

            // Cable views are redrawn on every tween step so lines follow the moving device, but
            // RefreshView waits until the 0.5 s move has finished.
            transform.DOMove(target, 0.5f, false).OnUpdate(
                () =>
                {
                    VRController.Instance.UpdateLanViews();
                }
            ).OnComplete(
            () =>
            {
                RefreshView();
            });
            MySoundManager.Instance.PlaySound(MySoundManager.Instance.deviceIn);
        }
    }

    public override void InitView()
    {
        base.InitView();

        // The list is cleared before it is refilled from the prefab's plug list, so calling
        // InitView again does not duplicate plugs.
        listPlugs.Clear();
        listPlugs.AddRange(GetComponent<DeviceItemView_prefab>().pvs);
        listPlugs.ForEach(
            (PlugView plug) =>
            {
                plug.data.parentSN = sNumber;

                // If several plugs are PWR, the last one in the list becomes powerPlug.
                if (plug.data.lanType == LanType.PWR)
                {
                    powerPlug = plug;
                }
            }
        );
    }

    public override void OnFocused()
    {
        base.OnFocused();
        if (VRController.Instance)
        {
            VRController.Instance.CurrDeviceChildKeyWord = GetComponent<DeviceItemView_prefab>().data.childKeyWord;
            UIController.Instance.ShowDevicesPanelWith(2);
            DrawHelper.Instance.boardsParent = transform; //给DevicePart指定父节点
            DrawHelper.Instance.SetWorkPlaneTo(GetComponent<SetupRenderer>());
        }
    }
}
