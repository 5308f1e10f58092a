/*
 * Models a clickable power switch whose parent carries either a DC UnderVoltageDev or a DeviceAC.
 * A click runs a fixed chain: check for a short, find the DC supply from the wires, decide whether
 * power is available (open), copy that into the device's power plug, and only then toggle isOn.
 * The toggle swaps the texture and emission and drives pilot lights, sounds and the parent's
 * flags. Each frame, Update can force isOn back to false when the supply behind the wires is off.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class PowerSwitch : MonoBehaviour, IPointerDownHandler,IPointerClickHandler
{
    public Texture imgOn;
    public Texture imgOff;
    /// <summary>
    /// Recomputed by CheckOpen on each click and copied into the plug by CheckPower. It tells
    /// whether power is available, not whether the switch is on.
    /// </summary>
    public bool open = false;//false 电源关闭，true 电源打开，初始化未关闭；在BatteryEleOpp中获取放电的开路状态
    public bool isOn = false;
    public MeshRenderer rd;
    /// <summary>
    /// Each click replaces this with the parent's lineD list, so both names then refer to one list.
    /// Before the first click it holds whatever the Inspector set.
    /// </summary>
    public List<MyCurveRenderer> line;
    /// <summary>
    /// Parent of the DC supply reached through a negative-terminal wire. It is null outside
    /// learning-power mode or with fewer than two wires.
    /// </summary>
    public Transform pwrOpen;
    public bool isShort = false;
    // Use this for initialization
    void Start()
    {
        transform.parent.GetComponent<HighlightableObject>().enabled = false;
        rd = GetComponent<MeshRenderer>();
        if (!isOn)
        {
            // sharedMaterial affects every renderer that uses this material.
            rd.sharedMaterial.SetTexture("_MainTex", imgOff);
        }

        rd.sharedMaterial.SetColor("_EmissionColor", Color.black);
    }

    private void CheckDevShort()
    {
        // Without an UnderVoltageDev, isShort keeps its previous value.
        if (transform.parent.GetComponent<UnderVoltageDev>() != null)
        {
            isShort = transform.parent.GetComponent<UnderVoltageDev>().CheckLineRight();
        }
    }
    void Update()
    {
        // This only ever clears isOn. It does not touch the texture, lights or sounds that a click
        // sets.
        CheckOrUpdateLight();
    }
    /// <summary>
    /// 检查电灯电源开关的状态，决定要不要亮
    /// </summary>
    void CheckOrUpdateLight()
    {
        //直流
        if (transform.parent.GetComponent<UnderVoltageDev>() != null)
        {
            //如果连接线的数量大于等于2 正极到开关，开关到负极
            if (transform.parent.GetComponent<UnderVoltageDev>().lineD.Count >=2 )
            {
                for (int i = 0; i < line.Count; i++)
                {
                    // A wire whose end is not a positive battery terminal is taken to lead to a
                    // PowerDC on its parent, and a closed supply turns the switch off. The line
                    // field mirrors lineD only after a click.
                    if (line[i].tranPower.GetComponent<BatteryEleOpp>().isPositive == false)
                    {
                        if (line[i].tranPower.parent.GetComponent<PowerDC>().isOpen == false)
                        {
                            isOn = false;
                        }

                    }

                }
            }
        }
        else if (transform.parent.GetComponent<DeviceAC>()!= null)
        {
            if (transform.parent.GetComponent<DeviceAC>().curveLines.Count >0)
            {
                for (int i = 0; i < transform.parent.GetComponent<DeviceAC>().curveLines.Count; i++)
                {
                    // Any wire whose PowerAC, reached through lightAC.switchAC, is closed turns
                    // isOn off.
                    if (transform.parent.GetComponent<DeviceAC>().curveLines[i].tranPower.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().isOpen ==false)
                    {
                        isOn = false; 
                    }
                }
            }
        }
    }

    private void GetLineOpen()
    {
        if (line!=null)
        {
            // This runs once per wire. When isOn is true in learning-power mode, each
            // negative-terminal wire sets open and the parent's isOpen from its supply. When isOn
            // is false, every pass clears the parent's isOpen.
            for (int i = 0; i < line.Count; i++)
            {
                if (isOn)
                {
                    if (VRController.Instance.learningPower)
                    {
                        if (line[i].tranPower.GetComponent<BatteryEleOpp>().isPositive == false && line.Count >= 2)
                        {
                            if (line[i].tranPower.parent.GetComponent<PowerDC>().isOpen == true)
                            {
                                open = true;
                                transform.parent.GetComponent<UnderVoltageDev>().isOpen = true; 
                            }
                            else
                            {
                                open = false;
                                transform.parent.GetComponent<UnderVoltageDev>().isOpen = false;
                                Toaster.Toast("请打开电源开关");
                            }

                        } 
                    }
                }
                else
                {
                    transform.parent.GetComponent<UnderVoltageDev>().isOpen = false;
                }
            }
        }
    }
    private void GetLinePwrOpen()
    {
        if (transform.parent.GetComponent<UnderVoltageDev>() != null)
        {
            line = transform.parent.GetComponent<UnderVoltageDev>().lineD;
            pwrOpen = null;
            // If several negative-terminal wires exist, the last one in the list decides pwrOpen.
            for (int i = 0; i < line.Count; i++)
            {
                if (VRController.Instance.learningPower)
                {
                    if (line[i].tranPower.GetComponent<BatteryEleOpp>().isPositive == false && line.Count >= 2)
                    {
                        pwrOpen = line[i].tranPower.parent;
                    }
                }
            }
        }
    }
    private void CheckOpen()
    {
        // In learning-power mode the DC and AC tests both run, and each failing test shows its own
        // toast. For DC, power counts as available only when the supply's vol is above zero.
        if (VRController.Instance.learningPower)
        {
            if (transform.parent.GetComponent<UnderVoltageDev>() != null)
            {
                if (pwrOpen != null && pwrOpen.GetComponent<PowerDC>().vol > 0)
                {

  
                    open = true;
                }
                else
                {
                    open = false;

                    Toaster.Toast("请打开电源开关");
                }
            }
            if (transform.parent.GetComponent<DeviceAC>() != null)
            {
                if (transform.parent.GetComponent<DeviceAC>().isOpen==true)
                {
                  
                    open = true;
                }
                else
                {
                    open = false;

                    Toaster.Toast("请打开电源开关");
                }
            }

        }
       else
        {
            // Outside learning-power mode only wiring counts: two DC wires or one AC wire is
            // enough, whatever the supply's state.
            if (transform.parent.GetComponent<UnderVoltageDev>() != null)
            {
                //如果连接线的数量大于等于2 正极到开关，开关到负极
                if (transform.parent.GetComponent<UnderVoltageDev>().lineD.Count >= 2)
                {
                    open = true;
                }
                else
                {
                    open = false;
                }
            }
            else if (transform.parent.GetComponent<DeviceAC>() != null)
            {
                if (transform.parent.GetComponent<DeviceAC>().curveLines.Count >= 1)
                {
                    open = true;
                }
                else
                {
                    open = false;
                }
            }
        }
    }

    /// <summary>
    /// The event data is never read, so passing null sends this use through the full click path.
    /// </summary>
    public void StartUsing(GameObject currentUsingObject)
    {
        OnPointerClick(null);
    }

    /// <summary>
    /// Acts only when the parent DeviceView has a powerPlug, and then plugIn simply mirrors open.
    /// </summary>
    public void CheckPower()
    {
        if (open)
        {
            var poleView = GetComponentInParent<DeviceView>();
            if (poleView != null && poleView.powerPlug != null)
            {
                poleView.powerPlug.plugIn = true;
            }
        }
        else
        {
            var poleView = GetComponentInParent<DeviceView>();
            if (poleView != null && poleView.powerPlug != null)
            {
                poleView.powerPlug.plugIn = false;

            }
        }
    }

    /// <summary>
    /// 点击按钮--开关；流程：获取射线--判定是否连线了--改贴图--开光
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        transform.parent.GetComponent<HighlightableObject>().enabled = false;
        var poleView = GetComponentInParent<DeviceView>();
        //如果接入短路导线  则无法启动
        CheckDevShort();
        // A shorted device returns silently, before the plug state or isOn can change.
        if (isShort) return;


        // The order matters: pwrOpen feeds CheckOpen, whose result CheckPower writes into the plug
        // that the next check reads.
        GetLinePwrOpen();
        CheckOpen();
        CheckPower();
        // This guard also blocks switching off while power is unavailable. A device without a
        // powerPlug toggles regardless of open.
        if (poleView != null && poleView.powerPlug != null && poleView.powerPlug.plugIn == false)
        {
            if (VRController.Instance.learningPower)
            {
                Toaster.Toast("请插上电源线并且打开电源开关");
            }
            else
            {
                Toaster.Toast("请插上电源线");
            }

            return;
        }

        isOn = !isOn;

        var t = isOn ? imgOn : imgOff;
        var col = isOn ? Color.white : Color.black;

        // rd.material gives this renderer its own material instance, so only this switch changes
        // look.
        rd.material.SetTexture("_MainTex", t);
        CGTools.ChangeMatEmission(rd, col);
        
        GetLineOpen();

        // 电灯管控
        DeviceView deviceView = transform.GetComponentInParent<DeviceView>();
        if (deviceView)
        {
            // 找到电灯
            List<PilotLightView> list = new List<PilotLightView>(deviceView.GetComponentsInChildren<PilotLightView>());
            list.ForEach(pl => {
                if (isOn)
                {
                    // 打开电灯
                    pl.PowerOn();
                }
                else
                {
                    // 关闭电灯
                    pl.PowerOff(true);
                }
            });
        }


        MySoundManager.Instance.PlaySound(MySoundManager.Instance.powerClip);

        if (poleView != null)
        {
            poleView.powerIsOn = isOn;
        }
        // DontRequireReceiver avoids an error when no ancestor handles UpdateLoopSoundStatus.
        SendMessageUpwards("UpdateLoopSoundStatus", SendMessageOptions.DontRequireReceiver);
        VRController.Instance.UpdateWarningSound();
    //交流
    if (transform.parent.GetComponent<DeviceAC>()!=null)
        {
            transform.parent.GetComponent<DeviceAC>().isOn = isOn;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
