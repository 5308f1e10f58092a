/*
 * Simulates a DC device that reacts to under-voltage and short circuits on the cables plugged into
 * it. LineRight fills lineD from the DevecesLine on power, keeping each curve whose device end is
 * a child of this object. Each frame, Update prunes destroyed entries and calls
 * CheckVoltageBattery. That method copies vol and volBat from the PowerDC behind each line's power
 * end and, while isOpen, raises sparks and sound when vol is between 0 and 48. CheckLineRight
 * scans the same list for a short and shows fire. Both record an accident once per name in the
 * Accident singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnderVoltageDev : MonoBehaviour
{
    public Transform power;
    /// <summary>
    /// Holds the lines currently attached to this device. An entry compares equal to null once its
    /// line object is destroyed.
    /// </summary>
    public List<MyCurveRenderer> lineD = new List<MyCurveRenderer>();
    public Transform spark;
    //开关状态和短路状态
    public bool isDeviceShort;
    public Transform fireOn;
    /// <summary>
    /// vol and volBat are overwritten by each line whose power end has a PowerDC, so with several
    /// lines the last such line wins.
    /// </summary>
    public int vol;
    public int volBat;
    public bool isPositive;
    public bool isOpen;
    public Transform effectFireParent;
    void Start()
    {
    }

    void Update()
    {
        // Destroyed lines compare equal to null in Unity and are dropped here before the voltage
        // check runs.
        if (lineD.Count > 0)
        {
            for (int i = 0; i < lineD.Count; i++)
            {
                if (lineD[i] == null)
                {
                    lineD.Remove(lineD[i]);
                }
            }
        }
        CheckVoltageBattery();
    }

    /// <summary>
    /// 获取所有线路
    /// </summary>
    public void LineRight()
    {
        // With no power assigned, lineD is left as it is. Lines with no device end are skipped.
        if (power != null)
        {
            for (int i = 0; i < power.GetComponent<DevecesLine>().line.Count; i++)
            {
                if (power.GetComponent<DevecesLine>().line[i].tranDevices != null)
                {
                    if (power.GetComponent<DevecesLine>().line[i].tranDevices.parent == transform)
                    {
                        if (!lineD.Contains(power.GetComponent<DevecesLine>().line[i]))
                        {
                            lineD.Add(power.GetComponent<DevecesLine>().line[i]);
                        }
                    }
                    else
                    {
                        // Removing a line that is not in the list has no effect.
                        lineD.Remove(power.GetComponent<DevecesLine>().line[i]);
                    }
                }
            }
        }
    }

    public void CheckVoltageBattery()
    {
        for (int i = 0; i < lineD.Count; i++)
        {
            // A Unity object converts to false once destroyed, so destroyed lines are skipped.
            if (lineD[i])
            {
                if (lineD[i].tranPower.parent.GetComponent<PowerDC>() != null)
                {
                    vol = lineD[i].tranPower.parent.GetComponent<PowerDC>().vol;
                    volBat = lineD[i].tranPower.parent.GetComponent<PowerDC>().volBat;
                }

                if (isOpen)
                {
                    if (lineD[i] == null)
                    {
                        lineD.Remove(lineD[i]);
                    }

                    // For example, vol 24 raises the under-voltage effect. Vol 0 (no supply) and
                    // vol 48 or more do not, and they fall through to hiding the sparks.
                    if (vol > 0 && vol < 48)
                    {
                        // The key is the label plus the name of c1's grandparent, so each device
                        // is recorded once; currBuild and the accident label are updated only on
                        // that first record.
                        if (!SingletonMonoBehaviour<Accident>.Instance.listAccident.Contains("欠压" + lineD[i].GetComponent<LanView>().c1.transform.parent.parent.name))
                        {
                            SingletonMonoBehaviour<Accident>.Instance.listAccident.Add("欠压" + lineD[i].GetComponent<LanView>().c1.transform.parent.parent.name);
                            SingletonMonoBehaviour<Accident>.Instance.currBuild.Add(lineD[i].GetComponent<LanView>().c1.transform);
                            SingletonMonoBehaviour<Accident>.Instance.accident = "欠压";
                        }

                        // The first time, neither endpoint has children, so one spark is created
                        // under each, at the local origin and scaled to 0.05. Later frames
                        // reactivate child 0 instead. The sound is requested every frame while the
                        // voltage stays in range.
                        if (lineD[i].GetComponent<LanView>().c1.transform.childCount == 0 && lineD[i].GetComponent<LanView>().c2.transform.childCount == 0)
                        {
                            Transform sparkClone = Instantiate(spark);
                            sparkClone.parent = lineD[i].GetComponent<LanView>().c1.transform;
                            sparkClone.localPosition = new Vector3(0, 0, 0);
                            sparkClone.localScale = new Vector3(0.05f, 0.05f, 0.05f);
                            Transform spark1 = Instantiate(spark);
                            spark1.parent = lineD[i].GetComponent<LanView>().c2.transform;
                            spark1.localPosition = new Vector3(0, 0, 0);
                            spark1.localScale = new Vector3(0.05f, 0.05f, 0.05f);
                            SingletonMonoBehaviour<MySoundManager>.Instance.accident = securityAccident.spark;
                            SingletonMonoBehaviour<MySoundManager>.Instance.PlaySecuritySound(SingletonMonoBehaviour<MySoundManager>.Instance.accident);
                        }
                        else
                        {
                            SingletonMonoBehaviour<MySoundManager>.Instance.accident = securityAccident.spark;
                            SingletonMonoBehaviour<MySoundManager>.Instance.PlaySecuritySound(SingletonMonoBehaviour<MySoundManager>.Instance.accident);
                            lineD[i].GetComponent<LanView>().c1.transform.GetChild(0).gameObject.SetActive(true);
                            lineD[i].GetComponent<LanView>().c2.transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                    else if (lineD[i].GetComponent<LanView>().c1.transform.childCount != 0 && lineD[i].GetComponent<LanView>().c2.transform.childCount != 0)
                    {
                        lineD[i].GetComponent<LanView>().c1.transform.GetChild(0).gameObject.SetActive(false);
                        lineD[i].GetComponent<LanView>().c2.transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    // When the device is switched off, any sparks are hidden regardless of
                    // voltage.
                    if (lineD[i].GetComponent<LanView>().c1.transform.childCount != 0 && lineD[i].GetComponent<LanView>().c2.transform.childCount != 0)
                    {
                        lineD[i].GetComponent<LanView>().c1.transform.GetChild(0).gameObject.SetActive(false);
                        lineD[i].GetComponent<LanView>().c2.transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns whether a short was found. A line i counts when it runs from a PWRT plug to a PWRD
    /// plug and the power plug's title does not contain the device plug's title. Another line j
    /// must share i's power grandparent. i's power plug must have BatteryEleOpp.isPositive false,
    /// and its PowerDC vol must be above 0. A title match sets the flag false, so the result
    /// reflects the last deciding pair in loop order.
    /// </summary>
    public bool CheckLineRight()
    {
        for (int i = 0; i < lineD.Count; i++)
        {
            // i-- makes the loop revisit the index that the next line has shifted into after the
            // removal.
            if (lineD[i] == null)
            {
                lineD.Remove(lineD[i]);
                i--;
                continue;
            }

            if (lineD.Count != 0)
            {
                for (int j = 0; j < lineD.Count; j++)
                {
                    if (lineD[i].tranPower.GetComponent<PlugView>().pwrtype == PwrType.PWRT && lineD[i].tranDevices.GetComponent<PlugView>().pwrtype == PwrType.PWRD)
                    {
                        if (!lineD[i].tranPower.GetComponent<PlugView>().data.title.Contains(lineD[i].tranDevices.GetComponent<PlugView>().data.title))
                        {
                            if (lineD[i].tranPower.parent.parent == lineD[j].tranPower.parent.parent)
                            {
                                if (lineD[i] != lineD[j] && !lineD[i].tranPower.GetComponent<BatteryEleOpp>().isPositive && lineD[i].tranPower.parent.GetComponent<PowerDC>().vol > 0)
                                {
                                    isDeviceShort = true;
                                    if (!SingletonMonoBehaviour<Accident>.Instance.listAccident.Contains("短路" + lineD[i].GetComponent<LanView>().c1.transform.parent.parent.name))
                                    {
                                        SingletonMonoBehaviour<Accident>.Instance.listAccident.Add("短路" + lineD[i].GetComponent<LanView>().c1.transform.parent.parent.name);
                                        SingletonMonoBehaviour<Accident>.Instance.currBuild.Add(lineD[i].GetComponent<LanView>().c1.transform);
                                        SingletonMonoBehaviour<Accident>.Instance.accident = "短路";
                                    }

                                    // The first short creates a fire under effectFireParent and
                                    // later ones reactivate it. The sound plays on every call
                                    // while the short holds.
                                    if (effectFireParent.childCount == 0)
                                    {
                                        SingletonMonoBehaviour<MySoundManager>.Instance.accident = securityAccident.fireOn;
                                        SingletonMonoBehaviour<MySoundManager>.Instance.PlaySecuritySound(SingletonMonoBehaviour<MySoundManager>.Instance.accident);
                                        Transform fireOnClone = Instantiate(fireOn);
                                        fireOnClone.parent = effectFireParent.transform;
                                        fireOnClone.localPosition = new Vector3(0, 0, 0);
                                    }
                                    else
                                    {
                                        SingletonMonoBehaviour<MySoundManager>.Instance.accident = securityAccident.fireOn;
                                        SingletonMonoBehaviour<MySoundManager>.Instance.PlaySecuritySound(SingletonMonoBehaviour<MySoundManager>.Instance.accident);
                                        effectFireParent.GetChild(0).gameObject.SetActive(true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            isDeviceShort = false;
                        }
                    }
                }
            }
        }
        return isDeviceShort;
    }
}
