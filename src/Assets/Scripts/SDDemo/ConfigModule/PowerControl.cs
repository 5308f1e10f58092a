/*
 * Sets two red alarm lamp groups on the sibling pilotLightControl from the devices held by
 * DrawHelper. OpenOrClosePilotLight checks the UPS and the power source cabinet independently. A
 * group lights only when its device exists, the device reports that it can run or is open, and the
 * matching light flag here is true; in every other case the group is turned off. upsOpen and
 * pwrSourceOpen record whether each group ended up lit.
 */
using UnityEngine;

public class PowerControl : MonoBehaviour
{
    public bool upsOpen;  //ups是否打开
    public bool pwrSourceOpen;   //电源柜是否打开
    /// <summary>
    /// lightUPS and lightPowerSource decide whether a device that can run gets its alarm lamps lit,
    /// and each call overwrites upsOpen and pwrSourceOpen from them.
    /// </summary>
    public bool lightUPS;   //灯
    public bool lightPowerSource;
    public bool ACbattery;
    public bool accumulatorLine;  //蓄电池线路
    public bool rectifierModuleDC;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 打开或关闭指示灯
    /// </summary>
    public void OpenOrClosePilotLight()
    {
        // Requires a DrawHelper instance to exist, since Instance is dereferenced without a check.
        if (SingletonMonoBehaviour<DrawHelper>.Instance.ups != null)   //核心绘制脚本,前提是ups不为空
        {
            if (SingletonMonoBehaviour<DrawHelper>.Instance.ups.GetComponent<UPSControl>().UPSCheck) //当UPS可以运行的时候
            {
                if (!lightUPS) //报警开关
                {
                    upsOpen = false;
                    GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().ltAlarmUPS);    //报警量
                }
                else
                {
                    upsOpen = true;
                    GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmUPS, Color.red);  //报警颜色为红色
                }
            }
            else  //UPS不可运行
            {
                upsOpen = false;
                GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().ltAlarmUPS);
            }
        }
        else  //当UPS为空的时候
        {
            upsOpen = false;    //UPS关闭
            GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().ltAlarmUPS);
        }

        // The power source block runs regardless of the UPS result. For example, a missing UPS
        // with an open cabinet and lightPowerSource true leaves the UPS lamps off and the cabinet
        // lamps red.
        if (SingletonMonoBehaviour<DrawHelper>.Instance.powerSource != null) //当电源不为空
        {
            if (SingletonMonoBehaviour<DrawHelper>.Instance.powerSource.GetComponent<PowerSourceControl>().pwrOpen) //当打开电源柜时
            {
                if (lightPowerSource) //灯光开启
                {
                    pwrSourceOpen = true;   //电源柜打开
                    GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmPowerSource, Color.red);
                }
                else
                {
                    pwrSourceOpen = false;
                    GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().ltAlarmPowerSource);
                }
            }
            else
            {
                pwrSourceOpen = false;
                GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().ltAlarmPowerSource);

            }
        }
        else
        {
            pwrSourceOpen = false;
            GetComponent<pilotLightControl>().PowerOff(GetComponent<pilotLightControl>().ltAlarmPowerSource);
        }
    }

    private void CheckLineRight()
    {
       
    }

}
