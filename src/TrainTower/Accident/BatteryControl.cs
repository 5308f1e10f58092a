/*
 * Computes a battery-chain voltage by walking from plugStart to PlugEnd. Each entry in batteryEle
 * is a wire that lists plug transforms, and each plug's BatteryEleOpp names the opposite terminal
 * of its own battery. CheckBattery resets all state and then calls AddVol repeatedly. AddVol
 * crosses a wire through CheakIsFull, then crosses a battery through AddBattery, which counts n.
 * Voltage ends as n * 2. It stays 0 if the walk loops, dead-ends after its one restart, or reaches
 * PlugEnd after a wire joined two terminals of the same polarity. Update prunes wires through
 * CheckLine whenever a removed lan is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class BatteryControl : MonoBehaviour
{
    public List<BatteryElectrode> batteryEle;
    /// <summary>
    /// Counts the batteries crossed so far; each restart sets it back to 0.
    /// </summary>
    private int n;
    /// <summary>
    /// Set by a second dead-end; it stops the walk and forces voltage to 0.
    /// </summary>
    private bool isTrunOff;
    private bool isShort;
    /// <summary>
    /// Latches once any crossed wire joins terminals of equal polarity; isShort is set from it only
    /// when the walk reaches PlugEnd.
    /// </summary>
    private bool isBatteryShort;
    /// <summary>
    /// Records whether the single restart from plugStart's opposite terminal has already been used.
    /// </summary>
    private bool isfirst;
    /// <summary>
    /// Plugs the walk has already stood on; standing on one again ends the loop.
    /// </summary>
    private List<Transform> passPlug = new List<Transform>(); //走过的插头
    public Transform plugFirst;
    public Transform plugSecond;
    public Transform PlugEnd;
    public Transform plugStart;
    /// <summary>
    /// Set from plugStart's polarity at the start and inverted by the restarts in CheakIsFull and
    /// CheakIsLine.
    /// </summary>
    public bool isPositive;
    /// <summary>
    /// 电压
    /// </summary>
    public int voltage = 220;

    #region UnityLifeCycle
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while a removed lan is pending; CheckLine clears it once it finds the matching
        // plug.
        if (VRController.Instance.removeLanData != null)
        {
            CheckLine();
        }
    }

    #endregion

    #region Update
    /// <summary>
    /// Highlights the first child of each LanView whose c1Meta serial number equals batterySN.
    /// </summary>
    public void checkLineRight(string batterySN)
    {
        VRController.Instance.listLanView.ForEach(delegate(LanView ele)
        {
            if (ele.GetComponent<LanView>().data.c1Meta.sNumber == batterySN)
            {
                HighLightRenderer.ChangeColorTo(HighLightRenderer.Instance.colorLanHigh, ele.transform.GetChild(0).gameObject);
            }
        });
    }

    /// <summary>
    /// 检查线路
    /// </summary>
    public void CheckBattery()
    {
        // Must run first, or n and every flag would carry over from the previous check.
        InitData();
        plugFirst = plugStart;
        plugSecond = null;
        if (batteryEle.Count > 0)
        {
            for (int i = 0; i < batteryEle.Count; i++)
            {
                // plugStart lies on some wire, so the walk begins at plugStart itself.
                if (plugFirst == batteryEle[i].batterys[0] || plugFirst == batteryEle[i].batterys[1])
                {
                    if (plugFirst.GetComponent<BatteryEleOpp>().isPositive)
                    {
                        isPositive = false;
                    }//电压左加右减
                    else
                    {
                        isPositive = true;
                    }
                    break;
                }
                else if (i == batteryEle.Count - 1)
                {
                    // plugStart is on no wire, so its own battery counts as n = 1 and the walk
                    // jumps to its opposite terminal; if that terminal is PlugEnd, the voltage is
                    // 2 at once.
                    n++;
                    plugFirst = plugStart.GetComponent<BatteryEleOpp>().oppsiteBattery;
                    if (plugStart.GetComponent<BatteryEleOpp>().isPositive)
                    {
                        isPositive = true;
                    }//第一次电压计算可能左右颠倒了
                    else
                    {
                        isPositive = false;
                    }
                    if (plugFirst == PlugEnd)
                    {
                        voltage = n * 2;
                    }
                }
            }
            // A non-zero value here can only come from the single-battery shortcut above, which
            // already settles the result.
            if (voltage != 0)
            {
                return;
            }
            // Each pass moves plugFirst across one wire and one battery; the plugSecond test stops
            // the loop once a wire lands directly on PlugEnd.
            while (plugSecond != PlugEnd && plugFirst != PlugEnd && !isTrunOff && !isShort && !passPlug.Contains(plugFirst)) //走回走过的插头即绕圈，到不了结尾，电压为0
            {
                passPlug.Add(plugFirst);
                AddVol();
            }
            // A second dead-end cancels any count that was already reached.
            if (isTrunOff)
            {
                voltage = 0;
            }
        }
        else if (batteryEle.Count == 0)
        {
            // With no wires, only the two terminals of one battery (a shared parent) read 2.
            if (plugStart.parent == PlugEnd.parent)
            {
                voltage = 2;
            }
            else
            {
                voltage = 0;
            }
        }
    }


    /// <summary>
    /// Looks at only the first two plugs of each wire; if plugFirst is on no wire, the first miss
    /// restarts from plugStart's opposite terminal with n = 0, and a second miss sets isTrunOff.
    /// </summary>
    public void AddVol()
    {
        for (int i = 0; i < batteryEle.Count; i++)
        {
            if (plugFirst == batteryEle[i].batterys[0])
            {
                CheakIsFull(batteryEle[i].batterys[1]);
                break;
            }
            if (plugFirst == batteryEle[i].batterys[1])
            {
                CheakIsFull(batteryEle[i].batterys[0]);

                break;
            }
            else if (i == batteryEle.Count - 1)
            {
                n = 0;
                if (isfirst)
                {
                    n = 0;
                    isTrunOff = true;
                    return;
                }
                else
                {
                    isfirst = true;
                    n = 0;
                    plugFirst = plugStart.GetComponent<BatteryEleOpp>().oppsiteBattery;
                }
            }
        }
    }

    /// <summary>
    /// 检查工具线路端口是否有连接
    /// </summary>
    /// <param name="battery"></param>
    void CheakIsFull(Transform battery)
    {
        // A far end of type PWRT counts as a dead end: it triggers the restart, or isTrunOff if
        // the restart was already used.
        if (battery.GetComponent<PlugView>().pwrtype != PwrType.PWRT)
        {
            plugSecond = battery.transform;// 检查线路端口是否连接另一个端口了   

            // A wire that joins plus to plus or minus to minus latches isBatteryShort, which takes
            // effect only when PlugEnd is reached.
            if (plugFirst.GetComponent<BatteryEleOpp>().isPositive == plugSecond.GetComponent<BatteryEleOpp>().isPositive)
            {
                isBatteryShort = true;
            }//检查铜线联系对调是否短路
            // Reaching PlugEnd across a wire ends the walk; the batteries counted so far give n *
            // 2 unless a short was latched.
            if (plugSecond == PlugEnd)
            {
                if (CheakIsShort())
                {
                    return;
                }
                else
                {
                    voltage = n * 2;
                    return;
                }

            }
            else
            {
                // Crosses the battery that plugSecond belongs to and continues from its other
                // terminal.
                plugFirst = plugSecond.GetComponent<BatteryEleOpp>().oppsiteBattery;
                AddBattery();
            }
        }
        else
        {
            if (isfirst)
            {
                n = 0;
                isTrunOff = true;
                return;
            }
            else
            {
                isfirst = true;
                n = 0;
                plugFirst = plugStart.GetComponent<BatteryEleOpp>().oppsiteBattery;
                // The restart starts on the far side of plugStart's battery; AddBattery then
                // counts that battery, so n becomes 1.
                isPositive = !isPositive;
                AddBattery();
            }
        }
    }
    /// <summary>
    /// 追加电压计算
    /// </summary>
    void AddBattery()
    {
        // Each call counts one crossed battery; for example, if plugStart is wired to battery B
        // and B's opposite terminal is PlugEnd, then n = 1 and the voltage is 2.
        n++;
        if (plugFirst == PlugEnd)
        {
            voltage = n * 2;//计算电压
            return;
        }
        // Checks that the new plugFirst sits on some wire before the next AddVol pass.
        CheakIsLine();
    }

    //检查端口是否在线路中
    void CheakIsLine()
    {
        for (int i = 0; i < batteryEle.Count; i++)
        {
            // Contains matches plugFirst at any position in the wire's list.
            if (batteryEle[i].batterys.Contains(plugFirst))
            {
                break;
            }

            else if (i == batteryEle.Count - 1)
            {
                if (isfirst)
                {
                    n = 0;
                    isTrunOff = true;
                    return;
                }
                else
                {
                    isfirst = true;
                    n = 0;
                    plugFirst = plugStart.GetComponent<BatteryEleOpp>().oppsiteBattery;
                    isPositive = !isPositive;
                    // If the restart lands directly on PlugEnd, plugStart's battery alone gives n
                    // = 1 and a voltage of 2.
                    if (plugFirst == PlugEnd)
                    {
                        n++;
                        voltage = n * 2;//计算电压
                        return;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Turns a latched polarity mismatch into isShort with n = 0; voltage stays at the 0 that
    /// InitData set.
    /// </summary>
    bool CheakIsShort()
    {
        if (isBatteryShort)
        {
            n = 0;
            isShort = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitData()
    {
        n = 0;
        voltage = 0;
        isTrunOff = false;
        isShort = false;
        isBatteryShort = false;
        isfirst = false;
        isPositive = false;
        passPlug.Clear();
    }

    /// <summary>
    /// 连线连接
    /// </summary>
    public void CheckLine()
    {
        // Iterates over a ToList copy so entries can be removed from batteryEle mid-loop. Wires
        // with fewer than two plugs are dropped first, which keeps the [0] and [1] accesses below
        // in range.
        batteryEle.ToList().ForEach(delegate (BatteryElectrode ele)
        {
            if (ele.batterys.Count <= 1)
            {
                batteryEle.Remove(ele);

            }
        }
        );

        batteryEle.ToList().ForEach(delegate (BatteryElectrode ele)
        {
            for (int i = 0; i < ele.batterys.Count; i++)
            {
                if (VRController.Instance.removeLanData != null)
                {
                    // The Unity object check skips plugs that are unassigned or destroyed.
                    if (ele.batterys[i])
                    {
                        if (ele.batterys[i].GetComponent<PlugView>().data.sNumber== VRController.Instance.removeLanData.c1Meta.sNumber)
                        {
                            print("Remove");
                            // Drops the whole wire, unlinks the layout of both its ends, and
                            // clears the pending removal, so the check in the enclosing condition
                            // stops matching for later plugs.
                            batteryEle.Remove(ele);
                            ele.batterys[0].GetComponent<PlugView>().layout = null;
                            ele.batterys[1].GetComponent<PlugView>().layout = null;
                            VRController.Instance.removeLanData = null;
                        }
                    }
                }
            }
        }
        );
    }
}


/// <summary>
/// One wire between plugs; AddVol and CheakIsFull read only its first two entries, as its two ends.
/// </summary>
[System.Serializable]
public class BatteryElectrode
{
    public List<Transform> batterys = new List<Transform>();
}
#endregion
