/*
 * Shows the voltage between the two probed ports as "<n>V" each frame. GetVoltage gives 0 when a
 * probe is missing or both probes are on the same port. It also gives 0 when a port's kind does
 * not match isAC, with DC meaning the port's name starts with "PWRC". Otherwise it gives the
 * smaller of the two port voltages, so both ports must be live.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 万用表：显示红笔(pwrPortA)与黑笔(pwrPortB)所接两插口间的电压，交/直流由旋钮(GetVolSynbol)决定
/// </summary>
public class multimeter : MonoBehaviour
{
    public bool isAC;
    public GameObject pwrPortA;
    public GameObject pwrPortB;
    public Text txtValue;

    void Update()
    {
        if (txtValue != null)
        {
            txtValue.text = GetVoltage() + "V";
        }
    }

    public int GetVoltage()
    {
        if (pwrPortA == null || pwrPortB == null || pwrPortA == pwrPortB)
        {
            return 0;
        }
        // IsDC equal to isAC means a mismatch: a PWRCP port with the meter on AC gives true ==
        // true, so the reading is 0.
        if (IsDC(pwrPortA) == isAC || IsDC(pwrPortB) == isAC)
        {
            return 0;
        }
        return Mathf.Min(PortVol(pwrPortA), PortVol(pwrPortB));
    }

    /// <summary>
    /// PWRCP/PWRCM为直流插口，其余(PWRP/PWRM、PWR、UPS、powersource)为交流
    /// </summary>
    static bool IsDC(GameObject port)
    {
        return port.name.StartsWith("PWRC");
    }

    static int PortVol(GameObject port)
    {
        if (IsDC(port))
        {
            Voltages v = port.GetComponent<Voltages>();
            // A positive vol on a Voltages component on the port itself wins over any supply.
            if (v != null && v.vol > 0)
            {
                return v.vol;
            }
            PowerDC dc = port.GetComponentInParent<PowerDC>();
            PowerDCP dcp = port.GetComponentInParent<PowerDCP>();
            // With no PowerDC above the port, an open PowerDCP lends the PowerDC of its power
            // object.
            if (dc == null && dcp != null && dcp.isOpen && dcp.power != null)
            {
                dc = dcp.power.GetComponent<PowerDC>();
            }
            return dc != null && dc.isOpen ? dc.vol : 0;
        }
        PowerSource ps = port.GetComponentInParent<PowerSource>();
        UPSControl ups = port.GetComponentInParent<UPSControl>();
        PowerAC ac = port.GetComponentInParent<PowerAC>();
        DeviceAC dev = port.GetComponentInParent<DeviceAC>();
        lightAC light = port.GetComponentInParent<lightAC>();
        // Any open supply above an AC port gives a fixed 220; with none, the port reads 0.
        bool on = (ps != null && ps.isOpen) || (ups != null && ups.UPSCheck) || (ac != null && ac.isOpen)
            || (dev != null && dev.isOpen) || (light != null && light.isOpen);
        return on ? 220 : 0;
    }
}
