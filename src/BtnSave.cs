/*
 * Lets the save button re-enable itself five seconds after it was disabled, and shows btn only
 * while the button is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSave : MonoBehaviour {
    public GameObject btn;
    private float time;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (transform.GetComponent<Button>().enabled == false)
        {
            time += Time.deltaTime;
            if (time > 5)
            {
                ContrlSave(true);
                time = 0;
            }
        }
	}

    /// <summary>
    /// Passing false disables the button and shows btn, which starts the five-second timer in
    /// Update.
    /// </summary>
    public void ContrlSave(bool isOpen)
    {
        transform.GetComponent<Button>().enabled = isOpen;
        btn.SetActive(!isOpen);
    }
}
