/*
 * Drives a power cabinet's switch handle, indicator lights and short-circuit fire. Each frame
 * Update sets the lights from pwrOpen and calls FireOn. Once the cabinet is on and isShort has
 * been set by PowerSource, FireOn logs a short-circuit accident and shows fire and water fog. Ten
 * seconds later DelDevice removes the cabinet.
 */
using DG.Tweening;
using UnityEngine;

public class PowerSourceControl : MonoBehaviour
{
    public bool isClose;
    public bool pwrOpen;
    public Transform powerSourceOpen;
    public bool isShort;
    public Transform fireOn;
    public Transform effectFireParent;
    public Transform waterFog;  //模拟喷水
    // Use this for initialization
    void Start() {
        // The water fog object is taken from VRController.Instance at start.
        waterFog = VRController.Instance.waterFog;
    }

    // Update is called once per frame
    void Update() {
        if (pwrOpen)
        {
            GetComponent<pilotLightControl>().LightNormal();
        }
        else
        {
            GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().lt);
        }

        FireOn();
    }
    /// <summary>
    /// 电源柜短路起火
    /// </summary>
    public void FireOn() //放在电源柜门上， 变压器和电池柜下火冒上来
    {
        if (pwrOpen && isShort)
        {
            if (!Accident.Instance.listAccident.Contains("短路" + transform.parent.name))
            {
                Accident.Instance.listAccident.Add("短路" + transform.parent.name);
                Accident.Instance.currBuild.Add(transform);
                Accident.Instance.accident = "短路";
            }
            
            // The fire object is created once and reused. A missing child spawns it, and an
            // inactive one is reactivated. An active one means the fire is already burning, so the
            // sound and the DelDevice timer are not repeated.
            if (effectFireParent.childCount == 0)
            {
                //火光噼里啪啦的声音
                MySoundManager.Instance.accident = securityAccident.fireOn;
                MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);
                Transform fireOnClone = GameObject.Instantiate(fireOn);
                fireOnClone.parent = effectFireParent;
                fireOnClone.localPosition = new Vector3(0, 0, 0);
                //开始播放喷水动画
                waterFog.gameObject.SetActive(true);
                Invoke("DelDevice", 10);
            }
            else if (!effectFireParent.GetChild(0).gameObject.activeSelf)
            {
                MySoundManager.Instance.accident = securityAccident.fireOn;
                MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);
                effectFireParent.GetChild(0).gameObject.SetActive(true);
                waterFog.gameObject.SetActive(true);
                Invoke("DelDevice", 10);
            }
        }
    }
    public void DelDevice()
    {
        // Selecting the cabinet first lets DelCabinet act on it; isShort is cleared afterwards so
        // FireOn stops.
        DrawHelper.Instance.currBuildComSelected = transform.parent.gameObject;
        VRController.Instance.DelCabinet();
        waterFog.gameObject.SetActive(false);
        isShort = false;
    }
    public void OpenOrClosePowerSorce()
    {
        // isClose true means this call switches off with the handle at 0; false means it switches
        // on with the handle at 58 degrees around Z.
        if (isClose)
        {
            powerSourceOpen.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.7f);
            pwrOpen = false;
        }
        else
        {
            powerSourceOpen.transform.DOLocalRotate(new Vector3(0, 0, 58), 0.7f);
            pwrOpen = true;
        }
        isClose = !isClose;
    }
}
