/*
 * Shows a monitor screen while its DeviceAC is both open and on, and fills it with random
 * temperature and humidity readings once rather than every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Monitor : MonoBehaviour
{

    public Transform temprature; //气温
    public Transform wetpercent;    //湿度
    public Transform screen;    //屏幕
    public bool isChange;   //是否改变


    // Use this for initialization
    void Start()
    {
        isChange = true;    //是否改变 
    }

    // Update is called once per frame
    void Update()
    {
        OpenMonitorScreen();    //打开屏幕
    }

    public void OpenMonitorScreen()
    {
        if (GetComponent<DeviceAC>().isOpen && GetComponent<DeviceAC>().isOn)
        {
            screen.gameObject.SetActive(true);
            // isChange gates the roll. Integer Random.Range excludes its upper bound, giving 0 to
            // 39 degrees and 30 to 99 percent. The values stay until isChange is set true again,
            // even across power cycles.
            if (isChange)
            {
                temprature.GetComponent<Text>().text = UnityEngine.Random.Range(0, 40) + "℃";
                wetpercent.GetComponent<Text>().text = UnityEngine.Random.Range(30, 100) + "%";
                isChange = false;
            }
        }
        else
        {
            screen.gameObject.SetActive(false);
        }
    }
}
