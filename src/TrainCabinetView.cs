/*
 * On focus, opens device panel 1 and makes this object's SetupRenderer the drawing work plane and
 * its transform the devices parent.
 */
using UnityEngine;

public class TrainCabinetView : AttachBase {

    public TrainDoor door;

    public override void OnFocused()
    {
        base.OnFocused();
        UIController.Instance.ShowDevicesPanelWith(1);
        DrawHelper.Instance.SetWorkPlaneTo(GetComponent<SetupRenderer>());
        DrawHelper.Instance.devicesParent = transform;

    }

    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

}
