using UnityEngine;

public class CloseFileView : MonoBehaviour {
    public Transform cam;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Hides the camera object and clears Accident's open flag together.
    /// </summary>
    public void CloseFieldofView()
    {
        cam.gameObject.SetActive(false);
        Accident.Instance.isOpen = false;
    }
}
