/*
 * Each frame, recomputes isOpen from the curve lines on this device. Null entries are dropped from
 * the list. Every remaining line then overwrites isOpen with the state of the PowerAC breaker
 * reached through its power end, so the last line decides the result. With no lines, isOpen stays
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeviceAC : MonoBehaviour
{

    public bool isOpen;
    public bool isOn;
    public List<MyCurveRenderer> curveLines = new List<MyCurveRenderer>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        OpenAC();

    }
    private void OpenAC()
    {

        isOpen = false;
        for (int i = 0; i < curveLines.Count; i++)
        {
            if (curveLines[i] == null)
            {
                // Removing shifts later entries down; stepping i back keeps the next one from
                // being skipped.
                curveLines.Remove(curveLines[i]);
                i--;
                continue;
            }
            if (curveLines.Count > 0)
            {
                if (curveLines[i].tranPower.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().isOpen)
                {
                    isOpen = true;
                }
                else
                {
                    isOpen = false;
                }
            }
        }

    }

}
