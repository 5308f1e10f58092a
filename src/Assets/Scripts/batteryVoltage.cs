using UnityEngine;

public class batteryVoltage : MonoBehaviour
{

    public string batteryV;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


    }

    public void CheckBatteryVoltage(GameObject battery)
    {

    }
}
