/*
 * Same deselect-on-click logic as GroundClick, but it calls ShowDevicesPanelWith with only the
 * index. Blocked rooms get -1, and a release within 5 pixels clears the selection, shows 0 and
 * resets the work plane.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GroundPlane : MonoBehaviour, IPointerDownHandler, IPointerUpHandler 
{
    private Vector2 lastPoint;

    void Update()
    {
    }
    # region IPointerDownHandler, IPointerUpHandler

    public void OnPointerDown(PointerEventData eventData)
    {
        lastPoint = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!DrawHelper.CanDevicesPutInCurrRoom)
        {
            SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(-1);
            return;
        }
        // Only releases less than 5 pixels from the press count as a click, so drag gestures are
        // left alone.
        if (Vector2.Distance(eventData.position, lastPoint) < 5f)
        {
            SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = null;
            SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(0);
            SingletonMonoBehaviour<DrawHelper>.Instance.ResetWorkPlaneToGround();
        }
    }

    #endregion

}
