/*
 * Simulates a power module that is wired by yellow cables to power cabinets and tracks whether it
 * receives power. Each frame, Update first rebuilds the list of correctly matched cables through
 * CheckPowerSourceLineRight and CheakIsShort. That pass also flags cabinets with mismatched plugs
 * as short-circuited and marks under-voltage cables. Update then handles electric-shock events on
 * attached cables. Last, it sets isOpen and the alarm light from the switch and cabinet state, and
 * outside learning mode it also sets the battery monitor. The cabinet's PowerSourceControl
 * supplies pwrOpen and receives isShort and isClose from here.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 电源模块
/// </summary>

public class PowerSource : MonoBehaviour
{
    /// <summary>
    /// Euler angles applied to this transform when OpenOrClosePower switches the module on; the
    /// Close trio below is used when it switches off.
    /// </summary>
    public float rotateXOpen;
    public float rotateYOpen;
    public float rotateZOpen;
    [Space(3)]
    public float rotateXClose;
    public float rotateYClose;
    public float rotateZClose;
    /// <summary>
    /// Toggle state for OpenOrClosePower: true means the next call switches off and false means it
    /// switches on; it flips after each call.
    /// </summary>
    public bool close;
    /// <summary>
    /// True while the module's own switch is on; set here only by OpenOrClosePower.
    /// </summary>
    public bool powerSourceCheck;
    public bool isOpenPower;
    /// <summary>
    /// Set by CheckPowerSourceLineRight when one cabinet has exactly portNum matched cables, and
    /// cleared when the matched total differs from portNum or a cable in line is found destroyed.
    /// </summary>
    public bool powerSourceLine; //给电源柜供电
    public bool isOpen;
    /// <summary>
    /// Grandparent of the fully wired cabinet's source plug, or null when the wiring is incomplete;
    /// the learning-mode branch of Update needs it non-null to power on.
    /// </summary>
    public Transform powerSource;
    /// <summary>
    /// Number of cables a cabinet must supply for full power; it is both the per-cabinet target and
    /// the required total of matched cables.
    /// </summary>
    public int portNum;
    public Transform ModuleBattery;
    public bool isShort;
    public bool eleIn;
    public Transform spark;
    public List<MyCurveRenderer> line = new List<MyCurveRenderer>();
    public List<Transform> powerPort = new List<Transform>();
    public List<Transform> powerSourcePort = new List<Transform>();
    /// <summary>
    /// Rebuilt from scratch on every CheakIsShort call; only cables whose two plugs carry the same
    /// data.title are kept.
    /// </summary>
    List<MyCurveRenderer> lineTrue = new List<MyCurveRenderer>(); // 获得和电源模块properties相同变压器的所有黄色线
    public List<Transform> battery = new List<Transform>();
    /// <summary>
    /// Only the first entry with isOpen set decides isDc and isBattery in Update.
    /// </summary>
    public List<PowerDC> batteryDC = new List<PowerDC>();
    public bool isDc;
    public bool isBattery;
    public bool isDCOpen;

    // Use this for initialization
    private void Start() { }
    private void Update()
    {
        //需要得到某一电源柜下属性一致的变压器组成的线
        CheckPowerSourceLineRight();
        // Reset each frame so that closed DC sources clear the flags; the loop stops at the first
        // open entry, so for example [closed, open battery] gives isDc and isBattery true.
        isDc = false;
        isBattery = false;
        for (int i = 0; i < batteryDC.Count; i++)
        {
            if (batteryDC[i].isOpen)
            {
                isDc = true;
                if (batteryDC[i].isBattery)
                {
                    isBattery = true;
                }
                break;
            }
            else
            {
                isDc = false;
                isBattery = false;
            }
        }

        // Handles an electric shock on any cable whose attachEle flag is set, but only in learning
        // mode.
        for (int i = 0; i < line.Count; i++)
        {
            if (line[i] == null)
            {
                line.RemoveAt(i);
                powerSourceLine = false;
            }
            else if (line[i].attachEle && VRController.Instance.learningPower)
            {
                // The cabinet's PowerSourceControl is reached as the first child of the source
                // plug's grandparent; its handle turns back to the off angle and pwrOpen is
                // cleared, forcing the cabinet off.
                line[i].tranSou.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().powerSourceOpen.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.7f);
                line[i].tranSou.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen = false;
                // Cleared so the shock is handled once instead of on every frame.
                line[i].attachEle = false;
                //进行触电操作
                MySoundManager.Instance.accident = securityAccident.fallDown; // 人物倒地声音
                MySoundManager.Instance.PlaySecuritySound(MySoundManager.Instance.accident);
                // The accident key joins the shock label with the cabinet name, so each cabinet is
                // logged once until OpenOrClosePower clears the list.
                if (!Accident.Instance.listAccident.Contains("触电" + line[i].tranSou.parent.parent.name))
                {
                    Accident.Instance.listAccident.Add("触电" + line[i].tranSou.parent.parent.name);
                    Accident.Instance.currBuild.Add(line[i].tranSou);
                    Accident.Instance.accident = "触电";
                }
                //人物做倒地动作
                if (DrawHelper.Instance.personParent.childCount == 0)
                {
                    // The first shock spawns the person under personParent; later shocks reuse it,
                    // reactivating it and resetting its rotation so the fall restarts from
                    // upright.
                    DrawHelper.Instance.people = GameObject.Instantiate(DrawHelper.Instance.person.transform, DrawHelper.Instance.personParent);
                    DrawHelper.Instance.people.GetChild(0).gameObject.SetActive(true);
                    FallDown(); 
                    DrawHelper.Instance.people.GetChild(0).GetComponent<ParticleSystem>().Play(); //放电粒子
                }
                else
                {
                    DrawHelper.Instance.people.GetChild(0).gameObject.SetActive(true);
                    DrawHelper.Instance.people.gameObject.SetActive(true);
                    DrawHelper.Instance.people.GetChild(0).GetComponent<ParticleSystem>().Play();
                    DrawHelper.Instance.people.transform.localEulerAngles = new Vector3(0, 0, 0);
                    FallDown();
                }
                // Flipped after pwrOpen was forced false, so the next OpenOrClosePowerSorce call
                // switches the cabinet on again instead of trying to switch it off.
                line[i].tranSou.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().isClose = !line[i].tranSou.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().isClose; // 触电后电柜开关立即断开
            }
        }
        if (VRController.Instance.learningPower)
        {
            if (powerSource != null) // 通过这个判断电源柜外形是否更改
            {
                // Learning mode needs all three: complete cabinet wiring, the module switch on and
                // the cabinet switch on; only then does the alarm light turn red.
                if (powerSourceLine && powerSourceCheck && powerSource.GetChild(0).GetComponent<PowerSourceControl>().pwrOpen == true)
                {
                    isOpen = true;
                    GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmPowerSource, Color.red);
                }
                else
                {
                    isOpen = false;
                    GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmPowerSource, Color.grey);
                }
            }
            else
            {
                isOpen = false;
                GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmPowerSource, Color.grey);
            }
        }
        else
        {
            // Outside learning mode only the module's own switch matters, and the battery monitor
            // page is shown or hidden to match.
            if (powerSourceCheck)
            {
                isOpen = true;
                ModuleBattery.GetComponent<monitorView>().isOpen = true;
                ModuleBattery.GetComponent<monitorView>().isPage = true;
                ModuleBattery.GetComponent<monitorView>().ShowMenu();
                GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmPowerSource, Color.red);
            }
            else
            {
                isOpen = false;
                ModuleBattery.GetComponent<monitorView>().isOpen = false;
                ModuleBattery.GetComponent<monitorView>().isPage = false;
                ModuleBattery.GetComponent<monitorView>().ShowMenu();
                GetComponent<pilotLightControl>().PowerOnAll(GetComponent<pilotLightControl>().ltAlarmPowerSource, Color.grey);
            }
        }
    }
    /// <summary>
    /// 触电后做倒地体验
    /// </summary>
    private void FallDown()
    {
        // Places the person 0.2 units above and 1.5 units in front of this module's parent, tips
        // it 90 degrees over 3 seconds, and hides it after 5 seconds through DestroyPerson.
        DrawHelper.Instance.people.transform.position = new Vector3(this.transform.parent.position.x, this.transform.parent.position.y + 0.2f, this.transform.parent.position.z) + this.transform.parent.forward * 1.5f;
        DrawHelper.Instance.people.transform.DOLocalRotate(new Vector3(90, 0, 0), 3);
        Invoke("DestroyPerson", 5);
    }
    private void DestroyPerson()
    {
        DrawHelper.Instance.people.gameObject.SetActive(false);
    }
    public void OpenOrClosePower()
    {
        // Switching resets the short flag and clears every logged accident, so shock and
        // short-circuit events can be recorded again.
        isShort = false;
        ModuleBattery.GetComponent<monitorView>().isPage = true;
        Accident.Instance.listAccident.Clear();
        Accident.Instance.currBuild.Clear();
        if (close)
        {
            powerSourceCheck = false;
            this.transform.rotation = Quaternion.Euler(rotateXClose, rotateYClose, rotateZClose);
        }
        else
        {
            powerSourceCheck = true;
            this.transform.rotation = Quaternion.Euler(rotateXOpen, rotateYOpen, rotateZOpen);
        }
        close = !close;
    }
    public void CheckPowerSourceLineRight()
    {
        // CheakIsShort runs first so the counts below use the freshly filtered lineTrue.
        CheakIsShort();
        for (int i = 0; i < lineTrue.Count; i++)
        {
            if (lineTrue[i] == null)
            {
                lineTrue.Remove(lineTrue[i]);
            }
        }
        // Counts, for each matched cable, the matched cables that share its source plug's parent.
        // Example with portNum 3: two cables on cabinet A and one on B give counts 2, 2 and 1, so
        // A's cables are marked under-voltage, B's is not, and no cabinet reaches 3 to become
        // powerSource.
        for (int i = 0; i < lineTrue.Count; i++)
        {
            int sameSourceCount = 0;
            for (int j = 0; j < lineTrue.Count; j++)
            {
                if (lineTrue[i].tranSou.parent == lineTrue[j].tranSou.parent)
                {
                    sameSourceCount++;
                }
                // The verdict is taken once, after the inner loop has counted every cable.
                if (j == lineTrue.Count - 1)
                {
                    // A lone cable (count 1) or a full set is not under-voltage; any partial set
                    // between them is.
                    if (sameSourceCount != 1 && sameSourceCount != portNum)
                    {
                        lineTrue[i].GetComponent<MyCurveRenderer>().isUnderVolt = true;
                    }
                    else
                    {
                        lineTrue[i].GetComponent<MyCurveRenderer>().isUnderVolt = false;
                    }
                    if (sameSourceCount == portNum)
                    {
                        powerSourceLine = true;
                        powerSource = lineTrue[i].tranSou.parent.parent;
                        // Tells the cabinet's lightOff which module parent it powers.
                        powerSource.GetComponent<lightOff>().powerCabinet = transform.parent;
                    }
                }
            }
        }
        // Any total other than portNum, such as extra cables from a second cabinet, cancels the
        // power connection.
        if (lineTrue.Count != portNum)
        {
            powerSourceLine = false;
            powerSource = null;
        }
    }
    public void CheakIsShort()
    {
        // A cable enters lineTrue only when both ends exist, isShort is false, and both plugs have
        // the same title.
        lineTrue.Clear();
        for (int i = 0; i < line.Count; i++)
        {
            if (line[i] == null)
            {
                line.Remove(line[i]);
                // Step back after removal so the element shifted into this index is not skipped.
                i--;
                continue;
            }
            if (line.Count != 0 && !isShort && line[i].tranPow != null && line[i].tranSou != null)
            {
                // Mismatched titles mean a wrong connection. While the module switch is on, the
                // cabinet feeding other cables from the same source parent is marked
                // short-circuited, and those sibling cables are dropped from lineTrue if already
                // added.
                if (line[i].tranPow.GetComponent<PlugView>().data.title != line[i].tranSou.GetComponent<PlugView>().data.title)
                {
                    for (int j = 0; j < line.Count; j++)
                    {
                        if (line[j] != null && line[j].tranSou != null && line[j].tranSou.parent == line[i].tranSou.parent && line[i] != line[j] && powerSourceCheck)
                        {
                            line[i].tranSou.parent.parent.GetChild(0).GetComponent<PowerSourceControl>().isShort = true;
                            if (lineTrue.Contains(line[j]))
                            {
                                lineTrue.Remove(line[j]);
                            }
                        }
                    }
                }
                else
                {
                    lineTrue.Add(line[i]);

                }
            }
        }
    }
}
