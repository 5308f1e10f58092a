/*
 * Toggles the Animator on the great-grandparent between Open and Close each time the left mouse
 * button is released over this collider.
 */
using UnityEngine;
public class TrainDoor : MonoBehaviour{
    private Animator ani;
    /// <summary>
    /// Starts true, so the first click plays Open.
    /// </summary>
    private bool close = true;

    void Start()
    {
        ani = transform.parent.parent.parent.GetComponent<Animator>();
    }

    public void OpenOrCloseDoor()
    {
        if (close)
        {
            ani.SetBool("Open", true);
            ani.SetBool("Close", false);
        }
        else
        {
            ani.SetBool("Close", true);
            ani.SetBool("Open", false);
        }
        close = !close;
    }

    public void OnMouseOver()
    {
        if (Input.GetMouseButtonUp(0))
        {
            OpenOrCloseDoor();
        }
    }
}
