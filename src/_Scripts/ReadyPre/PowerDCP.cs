/*
 * Each frame copies isOpen from the PowerDC component on power, so this object follows that DC
 * switch's on or off state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class PowerDCP : MonoBehaviour
{
    public Transform power; //直流点                                     
    public bool isOpen; 
    void Start()
    {

    }
    void Update()
    {

        if (power.GetComponent<PowerDC>().isOpen)
        {

            isOpen = true;
        }
        else
        {
            isOpen = false;
        }

    }
}
