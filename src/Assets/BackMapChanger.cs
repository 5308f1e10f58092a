/*
 * Holds an index and accepts pointer clicks, but the click handler is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BackMapChanger : MonoBehaviour,IPointerClickHandler
{
    public int index;

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
