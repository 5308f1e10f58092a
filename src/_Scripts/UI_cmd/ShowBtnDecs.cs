/*
 * Shows a single tooltip for buttons under this object, filled from the ButtonDecs component of
 * whatever the pointer enters.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowBtnDecs : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Transform btnDecs;
    public bool isShow;
	// Use this for initialization
	void Start () {
        // Hidden at start, so the tooltip appears only on hover.
        btnDecs.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnPointerEnter(PointerEventData eventData)
    {
        // pointerEnter is the exact object hit, so entering a child that has no ButtonDecs hides
        // the tooltip.
        if (eventData.pointerEnter.transform.GetComponent<ButtonDecs>() != null)
        {
            btnDecs.gameObject.SetActive(true);
            // The tooltip is placed at the world position of the ButtonDecs pos anchor.
            btnDecs.transform.position = eventData.pointerEnter.transform.GetComponent<ButtonDecs>().pos.position;
            btnDecs.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = eventData.pointerEnter.transform.GetComponent<ButtonDecs>().buttonDecs;
        }
        else
        {
            btnDecs.gameObject.SetActive(false);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        btnDecs.gameObject.SetActive(false);
    }
}
