/*
 * Models the main unit's DC switch and the voltage it supplies. Each frame, with the switch
 * closed, vol is 48 when the rectifier on powerSource is open; otherwise it is volBat when
 * isBattery holds, and otherwise 0. When OpenOrClosePower closes the switch, CheckBattery walks
 * the cable chain between pairs of powDC sockets in the same cabinet. It counts batteries, stores
 * a voltage per socket in voltages and in each socket's Voltages component, and GetVol then
 * derives isBattery and volBat from that array.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerDC : MonoBehaviour
{
    public float rotateXOpen;
    public float rotateYOpen;
    public float rotateZOpen;

    [Space(3)]
    public float rotateXClose;
    public float rotateYClose;
    public float rotateZClose;

    public Transform openorCloseMachine;
    public bool close;                  //总机AC电开关
    public GameObject powerSource;      //总机AC电
    public Transform spark;             //总机直流开关火花
    public bool isOpen;                 //总机直流开关是否打开
    public int vol;                     //总机输出电压
    public int volBat;                  //电池组输出电压

    /// <summary>
    /// Sized to four in Start; only powDC sockets with index below 4 get a slot.
    /// </summary>
    private int[] voltages;              //储存电池
    public bool isBattery;                //判断是否直流开关打开
    public List<BatteryElectrode> batteryEle = new List<BatteryElectrode>();    //遍历电池CYS列队
    public List<PlugView> powDC;            //遍历电池CYS列队
    public List<MyCurveRenderer> line = new List<MyCurveRenderer>();         //储存Battery线 
    public List<MyCurveRenderer> lineDev = new List<MyCurveRenderer>();      //储存Dev线

    public Transform plugStart;            //遍历直流开始插座
    public Transform plugEnd;              //遍历直流结束插座
    public Transform plugFirst;            //第一个插头
    public Transform plugSecond;              //第二个插头

    /// <summary>
    /// Counts batteries crossed on the current walk; at the end plug voltage becomes n * 2.
    /// </summary>
    private int n = 0;                       //电压计步器
    private int voltage = 0;                 //电压
    private bool isTrunOff = false;                //是否断开
    private bool isShort = false;                  //是否短路
    private bool isBatteryShort = false;           //电芯是否短路
    public bool isDeviceShort = false;             //设备是否短路
    public Transform fireOn;                   //火苗
    public Transform effect;                   //存放特效的父节点
    private bool isfirst = false;                  //用于判断是否回到起点

    void Start()
    {
        // CheckBattery and GetVol index this array, so they must not run before Start.
        voltages = new int[4];
        line = powerSource.GetComponent<DevecesLine>().line;//遍历连接Battery所有CYS [0]:背面电源     [1]:模拟DC     [2]:BAD      [3]:工作站
        lineDev = powerSource.GetComponent<DevecesLine>().lineDev;//遍历连接Device所有CYS              

    }
    void Update()
    {
        // Both powered branches need close, and the rectifier takes priority. Example: rectifier
        // off, isBattery true, volBat 6 gives vol 6. The fallback also clears volBat.
        if (powerSource)
        {

            if (powerSource.GetComponent<GetRectiSwitch>().isOpen && close)
            {
                vol = 48;
                isOpen = true;
            }
            else if (isBattery && close)//如果有电源或电池，并且直流开关闭合
            {
                vol = volBat;
                isOpen = true;
            }
            else
            {

                isOpen = false;
                vol = 0;
                volBat = 0;
            }
        }
    }

    //更改电压
    public void GetVol()
    {
        //查询当前是否有电池
        for (int i = 0; i < voltages.Length; i++)
        {
            if (voltages[i] != 0)
            {
                isBattery = true;
                break;
            }
            else if (i == voltages.Length - 1)
            {
                isBattery = false;
            }

        }
        //检测电压
        if (powerSource.GetComponent<GetRectiSwitch>().isOpen)
        {
            vol = 48;
        }
        else
        {
            for (int i = 0; i < voltages.Length; i++)
            {
                if (voltages[i] >= volBat)
                    volBat = voltages[i];

            }

        }


    }

    //eleFFC等欠压警报
    public void UnderVoltage()
    {


    }

    /// <summary>
    /// Hides the first child under both ends, c1 and c2, of every battery line; an end with no
    /// child is skipped.
    /// </summary>
    public void CloseSpark()
    {
        for (int i = 0; i < line.Count; i++)
        {
            if (line[i].GetComponent<LanView>().c1.transform.childCount != 0)//关闭所有线上火花
            {
                line[i].GetComponent<LanView>().c1.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < line.Count; i++)
        {
            if (line[i].GetComponent<LanView>().c2.transform.childCount != 0)//关闭所有线上火花
            {
                line[i].GetComponent<LanView>().c2.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When close is false the switch is being closed: the open-angle pose is applied, and the
    /// battery scan and voltage update run before close flips to true.
    /// </summary>
    public void OpenOrClosePower()
    {
        if (close)
        {
            openorCloseMachine.localRotation = Quaternion.Euler(rotateXClose, rotateYClose, rotateZClose);

        }
        else
        {
            openorCloseMachine.localRotation = Quaternion.Euler(rotateXOpen, rotateYOpen, rotateZOpen);
            CheckBattery();
            GetVol();
        }
        close = !close;
    }

    //电池查询
    public void CheckBattery()
    {
        //DCBAT变量归位
        InitData();
        // Cleared first so that sockets no longer wired report zero.
        System.Array.Clear(voltages, 0, voltages.Length);
        // For each socket j with a plug, looks for a later socket i whose plug shares the same
        // grandparent, that is, the same cabinet. That pair bounds the walk, and the result goes
        // into slot j.
        for (int j = 0; j < powDC.Count; j++)
        {
            if (powDC[j].layout != null)
            {
                for (int i = j + 1; i < powDC.Count; i++)
                {

                    if (powDC[i].layout != null &&
                        powDC[j].layout.parent.parent == powDC[i].layout.parent.parent)

                    {
                        // Flags are reset per candidate pair so that a broken earlier pair doesn't
                        // block the next.
                        isTrunOff = false;
                        isShort = false;


                        batteryEle = powDC[i].layout.parent.parent.GetComponent<BatteryControl>().batteryEle;//遍历电池CYS



                        plugStart = powDC[j].layout;            //遍历直流开始插座//到电池外侧的插孔
                        plugEnd = powDC[i].layout;              //遍历直流结束插座//到电池外侧的插孔
                        plugFirst = plugStart;                 //最先开始的插座
                        plugSecond = null;


                        // Each AddVol advances one link; the loop stops at the end plug, a break
                        // or a short. Example: start links to B, B's opposite C links to the end
                        // plug. That gives n = 1 and voltage 2.
                        while (plugSecond != plugEnd && plugFirst != plugEnd && !isTrunOff && !isShort)
                        {

                            AddVol();
                        }

                        // A broken chain zeroes voltage and tries the next candidate i. A finished
                        // or shorted one ends the search.
                        if (isTrunOff)
                        {
                            voltage = 0;
                        }
                        else
                        {

                            break;
                        }
                    }
                }
                // A short ends the whole scan: later sockets keep the zero from Array.Clear, and
                // their Voltages components are left unchanged.
                n = 0;
                if (isShort == true)
                {
                    // Only the first four sockets are stored; later ones are walked but their
                    // results are not kept.
                    if (j < 4)
                    {
                        voltages[j] = 0;
                        powDC[j].GetComponent<Voltages>().vol = 0;
                    }


                    break;
                }
                if (isTrunOff)
                {
                    if (j < 4)
                    {
                        voltages[j] = 0;
                        powDC[j].GetComponent<Voltages>().vol = 0;
                    }
                }
                else
                {
                    if (j < 4)
                    {
                        voltages[j] = voltage;
                        powDC[j].GetComponent<Voltages>().vol = voltage;
                    }
                }
            }
            else
            {
                if (j < 4)
                {
                    voltages[j] = 0;
                    powDC[j].GetComponent<Voltages>().vol = 0;
                }
            }
        }
    }

    //电池查询
    public void CheckBattery(PlugView pow)
    {
        //DCBAT变量归位
        InitData();
        // Same walk as the parameterless overload but for one socket, and other slots are not
        // cleared first.
        if (pow.layout != null)
        {
            // Locates pow in powDC; partners are searched only among later sockets, so a socket
            // with no later partner reports zero.
            int k = -1;
            for (int i = 0; i < powDC.Count; i++)
            {
                if (pow == powDC[i])
                {
                    k = i;
                    break;
                }
            }
            for (int i = k + 1; i < powDC.Count; i++)
            {

                if (powDC[i].layout != null &&
                     powDC[k].layout.parent.parent == powDC[i].layout.parent.parent)
                {

                    isTrunOff = false;
                    isShort = false;


                    batteryEle = powDC[i].layout.parent.parent.GetComponent<BatteryControl>().batteryEle;//遍历电池CYS



                    plugStart = powDC[k].layout;            //遍历直流开始插座//到电池外侧的插孔
                    plugEnd = powDC[i].layout;              //遍历直流结束插座//到电池外侧的插孔
                    plugFirst = plugStart;                 //最先开始的插座
                    plugSecond = null;


                    while (plugSecond != plugEnd && plugFirst != plugEnd && !isTrunOff && !isShort)
                    {

                        AddVol();
                    }

                    if (isTrunOff == true)
                    {
                        voltage = 0;
                    }
                    else
                    {

                        break;
                    }
                }
            }
            n = 0;
            if (isShort == true)
            {
                if (k < 4)
                {
                    voltages[k] = 0;
                    powDC[k].GetComponent<Voltages>().vol = 0;
                }
                // On a short, the slot and the component are zeroed and the method returns.
                return;
            }
            if (isTrunOff == true)
            {
                if (k < 4)
                {
                    voltages[k] = 0;
                    powDC[k].GetComponent<Voltages>().vol = 0;
                }
            }
            else
            {
                if (k < 4)
                {
                    voltages[k] = voltage;
                    powDC[k].GetComponent<Voltages>().vol = voltage;
                }
            }
        }
    }
    /// <summary>
    /// Returns 48 while the rectifier is open; otherwise returns what CheckBattery last stored on
    /// that socket's Voltages component.
    /// </summary>
    public int GetVol(Transform pow)
    {

        if (powerSource.GetComponent<GetRectiSwitch>().isOpen)
        {
            return 48;

        }

        return pow.GetComponent<Voltages>().vol;
    }

    //检验设备类是否正常接线
    private void CheckDeviceLineRight()
    {
        // Sets isDeviceShort when a cable runs from a PWRT plug to a PWRD plug with a different
        // title while another cable lands on the same device parent. The flag is only ever set
        // here, never cleared.
        for (int i = 0; i < lineDev.Count; i++)
        {
            if (lineDev.Count != 0)
            {
                for (int j = 0; j < lineDev.Count; j++)
                {
                    if (
                         lineDev[i].tranPower.GetComponent<PlugView>().pwrtype == PwrType.PWRT &&
                         lineDev[i].tranDevices.GetComponent<PlugView>().pwrtype == PwrType.PWRD &&
                        lineDev[i].tranPower.GetComponent<PlugView>().data.title !=
                         lineDev[i].tranDevices.GetComponent<PlugView>().data.title &&//插孔头相同的会短路:)
                         lineDev[i].tranDevices.parent == lineDev[j].tranDevices.parent &&
                         lineDev[i] != lineDev[j])//不与自己作比较
                    {
                        isDeviceShort = true;
                    }
                }
            }
        }
    }

    public void DelDevices()
    {
        VRController.Instance.DelCabinet();
    }

    //电池遍历方法
    private void AddVol()
    {
        // Hands the other end of the first link holding plugFirst to CheakIsFull; if no link holds
        // it, the last iteration zeroes n and marks the chain broken.
        if (batteryEle.Count > 0)
        {
            for (int i = 0; i < batteryEle.Count; i++)
            {
                if (plugFirst == batteryEle[i].batterys[0])
                {
                    CheakIsFull(batteryEle[i].batterys[1]);

                    break;
                }
                else if (plugFirst == batteryEle[i].batterys[1])
                {

                    CheakIsFull(batteryEle[i].batterys[0]);

                    break;
                }
                else if (i == batteryEle.Count - 1)
                {
                    n = 0;
                    isTrunOff = true;

                }
            }
        }

    }
    private void CheakIsFull(Transform battery)
    {

        //船形插头的连接
        if (battery.GetComponent<PlugView>().pwrtype != PwrType.PWRT)
        {

            plugSecond = battery.transform;
            if (plugFirst.GetComponent<BatteryEleOpp>().isPositive == plugSecond.GetComponent<BatteryEleOpp>().isPositive)
            {

                isBatteryShort = true;
            }
            // Landing on the end plug finishes the walk; otherwise the walk jumps to the socket
            // opposite and counts one battery.
            if (plugSecond == plugEnd)
            {
                //遍历到终点
                if (CheakIsShort())
                    return;
                voltage = n * 2;       //电压等于节点2倍
            }
            else//没有遍历到终点
            {

                plugFirst = plugSecond.GetComponent<BatteryEleOpp>().oppsiteBattery;
                AddBattery();
            }
        }
        //出口插座的连接
        else
        {
            // An outlet end is allowed only on the first step, from plugStart; meeting one later
            // breaks the chain.
            if (plugFirst != plugStart)
            {
                n = 0;
                isTrunOff = true;
                return;
            }
            plugFirst = plugFirst.GetComponent<BatteryEleOpp>().oppsiteBattery;
            AddBattery();
        }

    }
    /// <summary>
    /// Counts one battery per hop and checks that the new plug still belongs to a link. At the end
    /// plug it sets voltage to two per battery unless a short is found. Example: n going from 2 to
    /// 3 on reaching plugEnd gives voltage 6.
    /// </summary>
    private void AddBattery()
    {
        n++;//电压计步器正向移动
        CheakIsLine();
        if (plugFirst == plugEnd)
        {
            //遍历到终点
            if (CheakIsShort())
                return;
            voltage = n * 2;       //电压等于节点2倍

        }
    }
    //判断是否短路
    private bool CheakIsShort()
    {
        // A short is either end plug disagreeing in polarity with the layout plug it sits on, or a
        // battery short seen on the way. n is zeroed and voltage is not assigned.
        if (plugStart.GetComponent<PlugView>().layout.GetComponent<BatteryEleOpp>().isPositive != plugStart.GetComponent<BatteryEleOpp>().isPositive ||
            plugEnd.GetComponent<PlugView>().layout.GetComponent<BatteryEleOpp>().isPositive != plugEnd.GetComponent<BatteryEleOpp>().isPositive ||
            isBatteryShort == true)
        {
            n = 0;
            isShort = true;
            return true;
        }
        return false;
    }
    //判断是否为线路一部分
    private void CheakIsLine()
    {
        // Marks the chain broken when the new plugFirst belongs to no link, so no cable continues
        // from it.
        for (int i = 0; i < batteryEle.Count; i++)
        {
            if (batteryEle[i].batterys.Contains(plugFirst))
            {
                break;
            }
            else if (i == batteryEle.Count - 1)
            {
                n = 0;
                isTrunOff = true;
            }
        }
    }

    /// <summary>
    /// 参数初始化
    /// </summary>
    private void InitData()
    {
        // Resets walk state before a scan; isDeviceShort is not touched.
        n = 0;
        voltage = 0;
        isTrunOff = false;
        isShort = false;
        isfirst = false;
        isBatteryShort = false;
    }



}
