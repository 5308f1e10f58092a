/*
 * Shows a hover tip for a UI object. It uses the explicit label when one is set, otherwise the
 * label of an IVo component on the same object, and hides the tip when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UITipHost : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string label = string.Empty;
    [HideInInspector]
    public bool tipEnable = true;

    void Start()
    {
        // Hidden in the Inspector and forced to true at start; setting it false at runtime
        // suppresses tips.
        tipEnable = true;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!tipEnable)
        {
            return;
        }
        // A non-empty label wins; with neither a label nor an IVo component, no tip is shown.
        if (!string.IsNullOrEmpty(label))
        {

            Toaster.Tip(eventData, label, null);
        }
        else
        {
            var v = gameObject.GetComponent<IVo>();
            if (v != null)
            {
                Toaster.Tip(eventData, v.GetLabel(), null);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Toaster.TipOff();
    }
}
