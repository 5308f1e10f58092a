/*
 * Each frame copies the isOpen state of the PowerAC on switchAC into isOpen, which clampmeter
 * reads. Every lt renderer is coloured green while it is open and grey otherwise.
 */
using UnityEngine;

public class lightAC : MonoBehaviour
{

    public bool isOpen;
    public GameObject switchAC;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (switchAC.GetComponent<PowerAC>().isOpen)
        {
            isOpen = true;
            GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().lt, Color.green);
        }
        else
        {
            isOpen = false;
            GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().lt);
        }
    }
}
