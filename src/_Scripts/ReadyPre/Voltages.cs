using UnityEngine;

public class Voltages : MonoBehaviour
{

    /// <summary>
    /// Written by PowerDC.CheckBattery. 0 means no battery string, a broken one or a shorted one.
    /// </summary>
    public int vol;//电压
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


}
