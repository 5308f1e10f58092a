/*
 * Models a power switch whose state, together with correct UPS cabling, drives a UPS alarm light.
 * OpenOrClosePower re-checks the cabling through CheckUPSLineRight, sets upsCheck and turns the
 * switch between the open and close Euler angles. Update colours every ltAlarmUPS renderer red
 * only when upsLine, upsCheck and the UPSCheck of the UPSControl on child 7 of UPS are all true,
 * and grey otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class UPSPower : MonoBehaviour
{

    public float rotateXOpen;
    public float rotateYOpen;
    public float rotateZOpen;
    [Space(3)]
    public float rotateXClose;

    public float rotateYClose;
    public float rotateZClose;
    bool close;
    public bool upsLine;
    public bool upsCheck;
    public List<Transform> powerPort;
    public List<Transform> powerUPS;
    public Transform UPS;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Because && short-circuits, UPS is read only when upsLine is true, and CheckUPSLineRight
        // sets UPS together with that flag.
        if (upsLine && upsCheck && UPS.GetChild(7).GetComponent<UPSControl>().UPSCheck)
        {

            GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmUPS, Color.red);
        }
        else
        {
            GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmUPS, Color.grey);
        }
    }

    public void OpenOrClosePower()
    {
        if (close)
        {
            CheckUPSLineRight();
            upsCheck = false;
            transform.rotation = Quaternion.Euler(rotateXClose, rotateYClose, rotateZClose);
        }
        else
        {
            CheckUPSLineRight();
            upsCheck = true;
            transform.rotation = Quaternion.Euler(rotateXOpen, rotateYOpen, rotateZOpen);
        }
        close = !close;
    }

    //检查ups线是否连接正确
    private void CheckUPSLineRight()
    {
        for (int i = 0; i < powerPort.Count; i++)
        {
            if (powerPort[i].transform.parent.parent == transform.parent)
            {
                if (powerUPS[i].transform.parent.parent == powerUPS[0].transform.parent.parent)
                {
                    if (powerPort.Count == 2 && powerUPS.Count == 2)
                    {
                        upsLine = true;
                        UPS = powerUPS[0].transform.parent.parent;
                    }
                }
                else
                {
                    upsLine = false;
                    break;
                }
            }
            else
            {
                upsLine = false;
                break;
            }
        }
    }
}
