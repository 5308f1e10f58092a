/*
 * Shows the shared LanguagePoint tooltip with value at point while the pointer is over this
 * element. It hides the tooltip on exit and when this component is disabled. SetData supplies
 * both; until point is set, hovering shows nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowLanguagePoint : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string value;
    public Transform point;
    public void SetData(string tempValue, Transform tempTran)
    {
        value = tempValue;
        point = tempTran;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (point == null)
        {
            return;
        }
        // point is checked first because opening moves the tooltip to the anchor's position.
        SingletonMonoBehaviour<LanguagePoint>.Instance.OpenOrClosePage(true, value, point);

    }
    public void OnPointerExit(PointerEventData eventData)
    {
        SingletonMonoBehaviour<LanguagePoint>.Instance.OpenOrClosePage();
    }
    protected void OnDisable()
    {
        //LanguagePoint先于本项被禁用时(如卸载场景、隐藏面板)，Instance已为空
        if (SingletonMonoBehaviour<LanguagePoint>.Instance != null)
        {
            SingletonMonoBehaviour<LanguagePoint>.Instance.OpenOrClosePage();
        }
    }
    // Use this for initialization
    void Start()
    {

    }

}
