using UnityEngine;
using VRStandardAssets.Utils;

public class TrainCabinetView : AttachBase {

    public TrainDoor door;

    public override void OnFocused()
    {
        base.OnFocused();
        UIController.Instance.ShowDevicesPanelWith(DevicesType.TrainCabinet);
        DrawHelper.Instance.SetWorkPlaneTo(GetComponent<SetupRenderer>());
        DrawHelper.Instance.devicesParent = transform;

    }

    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

}
