/*
 * Base class that counts a press and release as a click only when the pointer moved less than 10
 * screen pixels in between, so drags are ignored. Subclasses that override the pointer methods
 * must call base to keep this.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreciseClickMonoBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    Vector2 lastPoint;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        lastPoint = eventData.position;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (Vector2.Distance(eventData.position, lastPoint) < 10)
        {
            OnPreciseClickHandler(eventData);
        }
    }

    protected virtual void OnPreciseClickHandler(PointerEventData eventData)
    {

    }
}
