/*
 * Each frame, casts a ray from the mouse into the scene. When the ray hits an object carrying
 * PlugView, a text label with that PlugView's title is shown next to the cursor; any other hit, or
 * no hit, hides the label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShowPortTitle : MonoBehaviour
{
    public Transform portTitle;
    // Use this for initialization
    void Start()
    {
        portTitle.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit info;
        if (Physics.Raycast(ray, out info))
        {
            if (info.collider.gameObject.GetComponent<PlugView>() != null)
            {
                portTitle.gameObject.SetActive(true);
                // Mouse position is in screen pixels, so the label sits 5 pixels right of and 10
                // pixels above the cursor.
                portTitle.transform.position = Input.mousePosition + new Vector3(5, 10, 0);
                portTitle.GetComponent<Text>().text = info.collider.gameObject.GetComponent<PlugView>().data.title;
            }
            else
            {
                portTitle.gameObject.SetActive(false);
            }
        }
        else
        {
            portTitle.gameObject.SetActive(false);
        }
    }
}
