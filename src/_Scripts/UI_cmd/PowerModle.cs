/*
 * Toggles a power mode from a button: each call flips the flag, writes it to the controller's
 * learningPower, swaps which of the two images is enabled, and updates the button's description
 * text.
 */
using UnityEngine;

public class PowerModle : MonoBehaviour {
    public UnityEngine.UI.Image powerM;
    public UnityEngine.UI.Image noPowerM;
    /// <summary>
    /// Starts true, so the first call switches to the no-power state.
    /// </summary>
    private bool power = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void ChangePowerModle()
    {
        power = !power;
        if (power)
        {
            SingletonMonoBehaviour<VRController>.Instance.learningPower = true;
            powerM.enabled = true;
            noPowerM.enabled = false;
            GetComponent<ButtonDecs>().buttonDecs = "电源模式";
            // Also rewrites the tooltip label directly, so a tooltip that is already open shows
            // the new text without another pointer enter; this object needs a ShowBtnDecs
            // component.
            GetComponent<ShowBtnDecs>().btnDecs.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = transform.GetComponent<ButtonDecs>().buttonDecs; 
        }
        else 
        {
            SingletonMonoBehaviour<VRController>.Instance.learningPower = false;
            powerM.enabled = false;
            noPowerM.enabled = true;
            GetComponent<ButtonDecs>().buttonDecs = "非电源模式";
            GetComponent<ShowBtnDecs>().btnDecs.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = transform.GetComponent<ButtonDecs>().buttonDecs; 
        }
    }
}
