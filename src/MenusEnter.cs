/*
 * Plays the parent's open and close animation as the pointer enters and leaves this UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenusEnter : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public Animator ani;
    public void OnPointerEnter(PointerEventData eventData)
    {
        ani.SetBool("open", true);
        ani.SetBool("close", false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ani.SetBool("open", false);
        ani.SetBool("close", true);
    }


    // Use this for initialization
    void Start () {
        // Replaces any assigned ani with the parent's Animator before any hover events arrive.
        ani = transform.parent.GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
