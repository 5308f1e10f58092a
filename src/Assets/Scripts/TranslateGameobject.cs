/*
 * Implements a three-axis move gizmo. This script sits on each handle named X, Y or Z; its
 * siblings are the three handles and its grandparent is the object being moved. A left click,
 * while UIController.isCurrentOnUI() returns true, raycasts up to 1000 units, remembers the handle
 * hit and highlights it yellow. While the button is held, only the instance whose own transform is
 * that handle moves the grandparent along its axis. Releasing restores the default colours and
 * ends the drag.
 */
using UnityEngine;

/// <summary>
/// 控制设备的移动
/// </summary>
public class TranslateGameobject : MonoBehaviour
{
    RaycastHit hit;
    GameObject moveTranslate;
    public void Update()
    {
        OnMouseButtonDown();
    }
    public void OnMouseButtonDown()
    {
        if (Input.GetMouseButtonDown(0) && UIController.isCurrentOnUI())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000f))
            {
                CameraFollow.Instance.mPanelIsOpen = false;
                // Children 0, 1 and 2 are coloured as the Y, X and Z handles, with defaults green,
                // red and blue; the hit handle turns yellow.
                if (hit.collider.gameObject.name == "Y")
                {
                    CameraFollow.Instance.isDrag = true;
                    moveTranslate = hit.collider.gameObject;
                    hit.collider.transform.parent.GetChild(0).GetComponent<MeshRenderer>().materials[0].color = Color.yellow;
                    hit.collider.transform.parent.GetChild(1).GetComponent<MeshRenderer>().materials[0].color = Color.red;
                    hit.collider.transform.parent.GetChild(2).GetComponent<MeshRenderer>().materials[0].color = Color.blue;
                }
                else if (hit.collider.gameObject.name == "Z")
                {
                    moveTranslate = hit.collider.gameObject;
                    CameraFollow.Instance.isDrag = true;
                    hit.collider.transform.parent.GetChild(2).GetComponent<MeshRenderer>().materials[0].color = Color.yellow;
                    hit.collider.transform.parent.GetChild(1).GetComponent<MeshRenderer>().materials[0].color = Color.red;
                    hit.collider.transform.parent.GetChild(0).GetComponent<MeshRenderer>().materials[0].color = Color.green;
                }
                else if (hit.collider.gameObject.name == "X")
                {
                    moveTranslate = hit.collider.gameObject;
                    CameraFollow.Instance.isDrag = true;
                    hit.collider.transform.parent.GetChild(1).GetComponent<MeshRenderer>().materials[0].color = Color.yellow;
                    hit.collider.transform.parent.GetChild(0).GetComponent<MeshRenderer>().materials[0].color = Color.green;
                    hit.collider.transform.parent.GetChild(2).GetComponent<MeshRenderer>().materials[0].color = Color.blue;
                }
            }
        }
        if (Input.GetMouseButton(0) && UIController.isCurrentOnUI())
        {
            // Mouse axis deltas are scaled by 0.1, and the Lerp with 0.3 applies 30 percent of
            // that step. For example, a Mouse Y of 2 moves the object 2 × 0.1 × 0.3 = 0.06 units
            // up in one frame.
            float mouseX = Input.GetAxis("Mouse X") * 0.1f;
            float mouseY = Input.GetAxis("Mouse Y") * 0.1f;
            // No handle is grabbed, so nothing moves.
            if (moveTranslate == null)
            {
                return;
            }
            if (moveTranslate.transform == transform && transform.name == "Y")
            {
                CameraFollow.Instance.mPanelIsOpen = true;
                transform.parent.parent.position = Vector3.Lerp(transform.parent.parent.position, transform.parent.parent.position + Vector3.up * mouseY, 0.3f);
            }
            if (moveTranslate.transform == transform && transform.name == "Z")
            {
                CameraFollow.Instance.mPanelIsOpen = true;
                // Acos of the dot of two unit vectors is the angle between them. If the camera
                // faces more than 90 degrees away from world right, positive mouse X moves toward
                // +Z; otherwise it moves toward -Z.
                if (Mathf.Acos(Vector3.Dot(Camera.main.transform.forward, Vector3.right)) * Mathf.Rad2Deg > 90)
                {
                    transform.parent.parent.position = Vector3.Lerp(transform.parent.parent.position, transform.parent.parent.position + Vector3.forward * mouseX, 0.3f);
                }
                else
                {
                    transform.parent.parent.position = Vector3.Lerp(transform.parent.parent.position, transform.parent.parent.position - Vector3.forward * mouseX, 0.3f);
                }
            }
            if (moveTranslate.transform == transform && transform.name == "X")
            {
                CameraFollow.Instance.mPanelIsOpen = true;
                // Likewise, positive mouse X moves toward +X while the camera faces within 90
                // degrees of world forward, and toward -X otherwise.
                if (Mathf.Acos(Vector3.Dot(Camera.main.transform.forward, Vector3.forward)) * Mathf.Rad2Deg < 90)
                {
                    transform.parent.parent.position = Vector3.Lerp(transform.parent.parent.position, transform.parent.parent.position + Vector3.right * mouseX, 0.3f);
                }
                else
                {
                    transform.parent.parent.position = Vector3.Lerp(transform.parent.parent.position, transform.parent.parent.position - Vector3.right * mouseX, 0.3f);
                }
            }

        }
        else if (Input.GetMouseButtonUp(0))
        {
            // On release the grab and CameraFollow's drag flag are cleared, and the three handles
            // get their default colours back.
            moveTranslate = null;
            CameraFollow.Instance.isDrag = false;
            transform.parent.GetChild(0).GetComponent<MeshRenderer>().materials[0].color = Color.green;
            transform.parent.GetChild(1).GetComponent<MeshRenderer>().materials[0].color = Color.red;
            transform.parent.GetChild(2).GetComponent<MeshRenderer>().materials[0].color = Color.blue;
        }
    }
}
