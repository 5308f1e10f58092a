/*
 * Every frame, sets this object's Text to a charge-mode label and sets the power cabinet's
 * RectifierModule.eleIn flag. Both come from the rectifier switch and from the power source's isDc
 * and isBattery flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class EleIn : MonoBehaviour
{
    public Transform powercabinet;
    public Transform rectifier;
    public Transform powerSourceOpen;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Needs both isDc and isBattery. An open rectifier gives the first label and eleIn true; a
        // closed one gives the second label and eleIn false. Otherwise the text is cleared and
        // eleIn keeps its last value.
        if (rectifier.GetComponent<GetRectiSwitch>().isOpen && powerSourceOpen.GetComponent<PowerSource>().isDc && powerSourceOpen.GetComponent<PowerSource>().isBattery )
        {
            GetComponent<Text>().text = "自动/浮充";
            powercabinet.GetComponent<RectifierModule>().eleIn = true;
        }
        else if (!rectifier.GetComponent<GetRectiSwitch>().isOpen && powerSourceOpen.GetComponent<PowerSource>().isDc && powerSourceOpen.GetComponent<PowerSource>().isBattery)
        {
            GetComponent<Text>().text = "放电";
            powercabinet.GetComponent<RectifierModule>().eleIn = false;
        }

        else
        {
            GetComponent<Text>().text = string.Empty;
        }
    }
}
