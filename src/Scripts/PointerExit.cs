/*
 * Sets the Image sprite on this object to IconOn while the pointer is over it and to IconOff when
 * it leaves. It needs an Image component and an EventSystem in the scene to receive these events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointerExit : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    public Sprite IconOn;
    public Sprite IconOff;

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.GetComponent<Image>().sprite = IconOn;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.GetComponent<Image>().sprite = IconOff;
    }
}
