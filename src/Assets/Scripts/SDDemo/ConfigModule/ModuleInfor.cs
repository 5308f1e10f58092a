/*
 * Copies switch states into two status labels every frame. The AC label reads on when either
 * PowerAC switch is open, and the DC label follows the PowerOpen switch regardless of AC.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModuleInfor : MonoBehaviour
{

    public Text dc;
    public Text ac;
    public Transform powersourceOpen;
    public Transform powerOpen;
    public Transform dcOpen;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        GetAC();
    }

    public void GetAC()
    {
        if (powersourceOpen.GetComponent<PowerAC>().isOpen || powerOpen.GetComponent<PowerAC>().isOpen)
        {
            ac.text = "交流开";
            // The DC check is identical in both AC branches, so the DC label never depends on the
            // AC state.
            if (dcOpen.GetComponent<PowerOpen>().isOpen)
            {
                dc.text = "直流开";
            }
            else
            {
                dc.text = "直流关";
            }
        }
        else
        {
            ac.text = "交流关";
            if (dcOpen.GetComponent<PowerOpen>().isOpen)
            {
                dc.text = "直流开";
            }
            else
            {
                dc.text = "直流关";
            }
        }
    }
}
