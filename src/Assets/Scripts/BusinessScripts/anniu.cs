/*
 * Drags an object up and down with the mouse: clicking a collider tagged anniu selects it, and
 * while the button is held, a ray hitting a collider tagged huadong moves the selection to the
 * height of the hit point.
 */
using UnityEngine;

public class anniu : MonoBehaviour
{
    public GameObject AnNiu;
    void Start()
    {

    }
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.CompareTag("anniu"))
                {
                    AnNiu = hit.collider.gameObject;
                }
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.CompareTag("huadong"))
                {
                    Vector3 point = hit.point;
                    // Only y changes; AnNiu must be picked or assigned before dragging, because it
                    // is dereferenced here.
                    AnNiu.transform.position = new Vector3(AnNiu.transform.position.x, point.y, AnNiu.transform.position.z);

                }
            }
        }
    }
}
