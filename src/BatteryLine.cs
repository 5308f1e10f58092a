/*
 * Keeps lists of curve renderers and DC power supplies; resetting the supplies turns each one's
 * switch back to zero rotation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 绘制连线
/// </summary>
public class BatteryLine : MonoBehaviour {
    public List<MyCurveRenderer> line = new List<MyCurveRenderer>();

    public List<PowerDC> power=new List<PowerDC>();
    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Walks every entry in power, zeroing its switch's local rotation and setting close to false,
    /// so each supply reads as switched off.
    /// </summary>
    public void CloseDCPowerPerTimes()
    {
        for (int i = 0; i < power.Count; i++)
        {
            power[i].openorCloseMachine.localRotation = Quaternion.Euler(0, 0, 0);
            power[i].close = false;
        }
    }

}
