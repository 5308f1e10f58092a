/*
 * Toggles a UPS switch and shows its state on pilot lights. OpenOrCloseUps alternates between
 * turning UPSOpen to 52° about local Y (UPSCheck true) and back to zero (UPSCheck false) over 0.7
 * s. Update colours lt[1] green while UPSCheck is true and greys every lt renderer otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class UPSControl : MonoBehaviour
{

    public bool UPSCheck;
    bool close;
    public GameObject UPSOpen;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (UPSCheck)
        {
            GetComponent<pilotLightControl>().LightNormal();
        }
        else
        {
            GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().lt);
        }
    }

    /// <summary>
    /// 开关ups的开关
    /// </summary>
    public void OpenOrCloseUps()
    {
        // close starts false, so the first call opens the switch.
        if (close)
        {
            UPSOpen.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.7f);
            UPSCheck = false;
        }
        else
        {
            UPSOpen.transform.DOLocalRotate(new Vector3(0, 52, 0), 0.7f);
            UPSCheck = true;
        }
        close = !close;
    }
}
