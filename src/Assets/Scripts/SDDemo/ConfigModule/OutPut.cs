using UnityEngine;
using UnityEngine.UI;

public class OutPut : MonoBehaviour
{
    public Transform powerCabinet; //配电柜按钮
    public Text start;   //结果均充
    public Text battery;  //电池上电
    public Text overBattery; //电池下电
    public Transform rectifier;  //整流器
    public Transform powerSourceOpen;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        outPut();   //闪烁输出信息
    }

    /// <summary>
    /// 闪烁输出信息
    /// </summary>
    private void outPut()
    {
        // Both branches need isDc; with it false neither runs and the texts keep their last
        // values.
        if (rectifier.GetComponent<GetRectiSwitch>().isOpen && powerSourceOpen.GetComponent<PowerSource>().isDc)   //当整流器开关打开并且直流电源打开
        {
            start.text = "均充"; //第一行显示均充
            battery.text = ("上电");   //电池上电
            overBattery.text = ("下电");   //电池下电
        }
        else if (!rectifier.GetComponent<GetRectiSwitch>().isOpen && powerSourceOpen.GetComponent<PowerSource>().isDc)  //当整理器开关关闭并且打开直流电源打开
        {
            // With the rectifier off the two battery labels swap compared with the charging case.
            start.text = ("放电"); //第一行显示放电
            battery.text = ("下电");  //电池下电
            overBattery.text = "上电";   //电池上电
        }
    }
}
