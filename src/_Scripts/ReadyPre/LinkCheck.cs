/*
 * Each frame, once both start and end plugs are set, follows the cabinet's cables to decide
 * whether they form a closed circuit and whether it is shorted. The walk hops from a plug to the
 * socket opposite it on its battery, then along a BatteryElectrode link to the plug at the link's
 * other end. Visited plugs are recorded so that a loop ends the search. A short on a closed
 * circuit starts or reactivates a fire effect and shows the water fog. Ten seconds later
 * DelBattery selects this object and calls VRController's DelCabinet.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Video;
public class LinkCheck : MonoBehaviour
{

    public List<BatteryElectrode> batteryEle;
    private int n;                          //电压计步器
    private bool isTrunOff;                 //是否断开
    private bool isShort;                   //是否短路
    private bool isBatteryShort;           //电芯是否短路
    private bool isfirst;                  //用于判断是否回到起点
    public Transform plugFirst;            //第一个插头
    public Transform plugSecond;              //第二个插头
    public Transform PlugEnd;                //结尾插头
    public Transform plugStart;           //起点插头
    public bool isPositive;               //直流正负
    public int voltage = 220;                 //交流电压
    public bool isCircuit;               //是否构成闭合回路
    public Transform fireOn;                   //火苗
    public Transform effect;                   //存放特效的父节点

    public Transform waterFog;
    /// <summary>
    /// The search loop in LinkCheak stops when it would revisit one of these, which ends walks that
    /// circle without reaching the end plug.
    /// </summary>
    List<Transform> passPlug = new List<Transform>(); //本轮走过的插头

    void Start()
    {
        // Start needs a BatteryControl on this object and an existing VRController instance.
        batteryEle = transform.GetComponent<BatteryControl>().batteryEle;
        waterFog = VRController.Instance.waterFog;
    }

    void Update()
    {


        // Until both plugs are assigned no check runs, and the flags from the last check stay as
        // they were.
        if (plugStart != null && PlugEnd != null)
        {
            LinkCheak();

        }
    }

    //闭合回路判断
    public void LinkCheak()
    {
        // The walk only ever sets flags to true, so they are cleared first.
        InitData();
        plugFirst = plugStart.GetComponent<BatteryEleOpp>().oppsiteBattery;
        // With a device (PWRT) end plug, a polarity mismatch between start and end counts as a
        // short. isfirst is set so that the first device socket met in CheakIsCircuit closes the
        // circuit instead of restarting the walk.
        if (PlugEnd.GetComponent<PlugView>().pwrtype == PwrType.PWRT)//如果链接的对象是设备
        {
            if (plugStart.GetComponent<BatteryEleOpp>().isPositive != PlugEnd.GetComponent<BatteryEleOpp>().isPositive)//判断AC电设备是否连接正常
            {
                isShort = true;
            }
            isfirst = true;
        }
        plugSecond = null;
        // A start socket whose opposite is the end plug itself closes the loop with nothing in
        // between, and this is treated as a direct short.
        if (plugFirst == PlugEnd)
        {
            isShort = true;
            isCircuit = true;

            // The accident is recorded once per object name, so repeated frames add no duplicates.
            if (!Accident.Instance.listAccident.Contains("短路" + transform.name))
            {
                Accident.Instance.listAccident.Add("短路" + transform.name);
                Accident.Instance.currBuild.Add(transform);
                Accident.Instance.accident = "短路";


            }
            // The fire is instantiated only the first time; later it is reactivated only if
            // hidden, so an active fire is not restarted and DelBattery is not rescheduled every
            // frame.
            if (effect.childCount == 0)
            {
                MySoundManager.Instance.accident = securityAccident.fireOn;
                MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);
                Transform fire = Instantiate(fireOn);
                fire.parent = effect.transform;
                waterFog.gameObject.SetActive(true);
                fire.localPosition = new Vector3(0, 0, 0);
                Invoke("DelBattery", 10);
            }
            else if (!effect.GetChild(0).gameObject.activeSelf)
            {
                MySoundManager.Instance.accident = securityAccident.fireOn;
                MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);
                effect.GetChild(0).gameObject.SetActive(true);
                waterFog.gameObject.SetActive(true);
                Invoke("DelBattery", 10);
            }

            // Returning skips the walk, since this case is already fully handled.
            return;
        }
        else
        {
            // Each pass records the current plug and advances one link. Example: the start's
            // opposite A links to B, and B's opposite is PlugEnd. Pass one adds A, then
            // CheakIsCircuit(B) moves to PlugEnd and marks the circuit closed and shorted.
            while (!isCircuit && !isTrunOff && !passPlug.Contains(plugFirst)) //走回走过的插头即绕圈，到不了结尾插头
            {
                passPlug.Add(plugFirst);
                AddLine();
            }
        }

        // Unlike the direct case above, this path plays no sound and records no accident.
        if (isShort && isCircuit)
        {
            if (effect.childCount == 0)
            {
                Transform fire = Instantiate(fireOn);
                fire.parent = effect.transform;
                fire.localPosition = new Vector3(0, 0, 0);
                waterFog.gameObject.SetActive(true);
                Invoke("DelBattery", 10);

            }
            else if (!effect.GetChild(0).gameObject.activeSelf)
            {
                
                effect.GetChild(0).gameObject.SetActive(true);
                waterFog.gameObject.SetActive(true);
                Invoke("DelBattery",10);
            }

        }

    }


    /// <summary>
    /// Runs via Invoke ten seconds after a fire starts. It makes this object DrawHelper's selected
    /// build before calling DelCabinet, then hides the fog.
    /// </summary>
    public void DelBattery()
    {
        DrawHelper.Instance.currBuildComSelected = transform.gameObject;
        VRController.Instance.DelCabinet();
        waterFog.gameObject.SetActive(false);


    }

    //线路查询
    public void AddLine()
    {
        // With fewer than two links no path can continue, so the circuit is treated as broken.
        if (batteryEle.Count <= 1)
        {
            isCircuit = false;
            isTrunOff = true;
        }
        else
        {

            // Links missing either end are removed; i steps back after each removal so the shifted
            // next entry is still checked.
            for (int i = 0; i < batteryEle.Count; i++)
            {
                if (batteryEle[i].batterys[0] == null)
                {
                    batteryEle.Remove(batteryEle[i]);
                    i--;
                }
                else if (batteryEle[i].batterys[1] == null)
                {
                    batteryEle.Remove(batteryEle[i]);
                    i--;
                }
            }
            // Takes the first link with plugFirst at either end and follows it to the other end.
            // If no link holds plugFirst, the last iteration marks the circuit broken.
            for (int i = 0; i < batteryEle.Count; i++)
            {
                if (plugFirst == batteryEle[i].batterys[0])
                {
                    CheakIsCircuit(batteryEle[i].batterys[1]);

                    break;
                }
                else if (plugFirst == batteryEle[i].batterys[1])
                {
                    CheakIsCircuit(batteryEle[i].batterys[0]);


                    break;
                }
                else if (i == batteryEle.Count - 1)
                {
                    isCircuit = false;
                    isTrunOff = true;

                }
            }
        }
    }

    private void CheakIsCircuit(Transform battery)
    {

        // A non-device end continues through its battery. Equal polarity across the link counts as
        // a short, and the walk moves on to the socket opposite.
        if (battery.GetComponent<PlugView>().pwrtype != PwrType.PWRT)
        {
            if (plugFirst.GetComponent<BatteryEleOpp>().isPositive == battery.GetComponent<BatteryEleOpp>().isPositive)
            {

                isShort = true;
            }
            plugFirst = battery.GetComponent<BatteryEleOpp>().oppsiteBattery;

            // Reaching the end plug this way sets both closed and short, so any closed
            // battery-only loop triggers the fire in LinkCheak.
            if (plugFirst == PlugEnd)
            {
                isCircuit = true;

                isShort = true;
                return;
            }
        }



        else
        {
            // For a device socket the rule flips: a link joining different polarities counts as a
            // short.
            if (plugFirst.GetComponent<BatteryEleOpp>().isPositive != battery.GetComponent<BatteryEleOpp>().isPositive)
            {

                isShort = true;
            }
            // The second device socket reached closes the circuit. On the first one, the walk
            // restarts from the socket opposite the end plug with passPlug cleared, so plugs from
            // the first leg don't halt the second.
            if (isfirst)
            {
                isCircuit = true;
                return;
            }
            isfirst = true;
            passPlug.Clear();
            plugFirst = PlugEnd.GetComponent<BatteryEleOpp>().oppsiteBattery;

        }
    }


    /// <summary>
    /// Called at the start of every LinkCheak so that results from the previous frame don't carry
    /// over.
    /// </summary>
    private void InitData()
    {
        n = 0;
        voltage = 0;
        isTrunOff = false;
        isShort = false;
        isBatteryShort = false;
        isfirst = false;
        isPositive = false;
        isCircuit = false;
        passPlug.Clear();

    }
}
