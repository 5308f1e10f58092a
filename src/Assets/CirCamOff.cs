/*
 * Switches a camera and this UI object off or on together, and clears or restores the parent
 * Canvas's worldCamera.
 */
using UnityEngine;

public class CirCamOff : MonoBehaviour {

    public Transform cam;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CamOff()
    {
        cam.gameObject.SetActive(false);
        transform.parent.GetComponent<Canvas>().worldCamera = null;
        gameObject.SetActive(false);
    }

    public void CamOn()
    {
        // If the camera is already active, CamOn does nothing.
        if (!cam.gameObject.activeSelf)
        {
            cam.gameObject.SetActive(true);
            transform.parent.GetComponent<Canvas>().worldCamera = cam.GetComponent<Camera>();
            gameObject.SetActive(true);
        }
    } 

   
}
