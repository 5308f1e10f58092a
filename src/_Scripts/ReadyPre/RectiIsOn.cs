/*
 * Each frame mirrors the rectifier module's isOpen and drives this object's pilotLightControl. All
 * lights in its lt go green while the module is open and are switched off otherwise, with the
 * calls repeated every frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class RectiIsOn : MonoBehaviour
{
    public PowerOpen power;                                          //整流模块
    public bool isOpen;
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (power.isOpen)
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
