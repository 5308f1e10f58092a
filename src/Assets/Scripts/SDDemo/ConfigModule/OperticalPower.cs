/*
 * Simulates an optical power meter. A left click on the meter arms it, and a later click on a
 * collider tagged port attaches it there and highlights that port's cables through Line. OpenBtn
 * powers the meter on or off, and BtnOpenDisPlayDB steps through six wavelengths. Only 1310 nm
 * calls ComputeDBM, which sets isStart so that Update rewrites the reading about once a second: a
 * random dBm value when the port is plugged in, -100 dBm otherwise. Milliwatts are derived as
 * 10^(dBm/10).
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class OperticalPower : MonoBehaviour
{

    public Transform opertical;
    public Transform port;    //网线的端口
    public Text portInformation; //端口的信息
    public Image operticalScreen;   //光功率计屏幕
    public bool isOpen; //光功率计是否打开
    public bool isMove; //是否选择连接端口
    public bool isStart;    //是否可以读取数据
    public bool start;   //是否打开光源
    public float timer;   //当时间间隔大于1秒时,更改屏幕上的信息
    private float dbm; //功率
    private float power;
    public bool isLine;
    private int count;
    private int[] waveLengths = new int[] { 850, 980, 1300, 1310, 1490, 1550 };


    // Use this for initialization
    void Start()
    {
        // The Camera child stays hidden until OpenBtn switches the meter on.
        transform.FindChild("Camera").gameObject.SetActive(false);  //初始化摄像头
    }

    // Update is called once per frame
    void Update()
    {
        OpenMachine();  //打开光功率计
        #region 运行数据
        // isStart is set only by ComputeDBM, and is cleared by SwitchOff or by choosing any
        // wavelength other than 1310.
        if (isStart)
        {

            timer += Time.deltaTime;    //每帧刷新一次
            // At 60 frames per second roughly 61 frames pass before this fires. The timer is then
            // zeroed rather than reduced by one, so the leftover fraction is dropped.
            if (timer > 1f)
            {
                if (port != null && port.GetComponent<PlugView>().plugIn)
                {
                    //开启定时器并给参数赋值
                    dbm = UnityEngine.Random.Range(-13, -18);
                    // Converts dBm to milliwatts: for example -15 dBm gives 10^-1.5, about 0.0316
                    // mW.
                    power = Mathf.Pow(10, (dbm / 10f));
                    transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = "波长：" + waveLengths[count] + "nm" + System.Environment.NewLine + "功率：" + dbm + "dBm" + System.Environment.NewLine + power + "mw";
                }
                else if (port != null && !port.GetComponent<PlugView>().plugIn && start)   //当端口没有插入时
                {
                    //开启定时器并给参数赋值
                    dbm = -100f;
                    power = Mathf.Pow(10, (dbm / 10f));
                    // This unplugged branch needs the meter to be on, and it omits the milliwatt
                    // line that ComputeDBM shows for an unplugged port.
                    transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = "波长：" + waveLengths[count] + "nm" + System.Environment.NewLine + "功率：" + -100 + "dBm";
                }
                // Runs even when neither branch matched, for example with no port, so the
                // one-second wait starts over.
                timer = 0;
            }

        }
        #endregion

    }

    /// <summary>
    /// 打开光功率计
    /// </summary>
    private void OpenMachine()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Casts up to 100 units and ignores only layer 27.
            if (Physics.Raycast(ray, out hit, 100f, ~(1 << 27)))
            {
                // Clicking the meter itself arms port selection. Nothing in this class clears
                // isMove, so each later port click re-attaches the meter.
                if (hit.collider.gameObject == transform.gameObject)
                {
                    opertical = hit.collider.transform; //选择光功率计
                    isMove = true; //选择连接端口
                }
                else if (hit.collider.gameObject.CompareTag("port") && isMove)
                {
                    // The port must carry a PlugView, since Update and ComputeDBM read its plugIn
                    // flag.
                    port = hit.collider.transform;  //选择连接端口
                    // Uses Line's emission highlight, not this class's own FindLine.
                    SingletonMonoBehaviour<Line>.Instance.FindLine(port);   //选择线路
                    // Places the meter half a unit along the hit object's forward axis from the
                    // port's position.
                    opertical.transform.position = port.transform.position + hit.transform.forward * 0.5f;
                }
            }
        }
    }

    /// <summary>
    /// 查找线路
    /// </summary>
    public void FindLine(Transform port)
    {
        // Cables missing either end are left untouched. When the port is a cable's c1 end, both
        // end titles are written joined with no separator, and the cable's first child is hidden
        // while its second is shown. When the port is the c2 end, only the text is written. Any
        // other cable has its second child hidden and its first shown.
        SingletonMonoBehaviour<VRController>.Instance.listLanView.ForEach(ele =>   //c1和c2绑定的Lanview
        {
            if (ele.GetComponent<LanView>().c1 != null && ele.GetComponent<LanView>().c2 != null)   //c1和c2端口不为空
            {
                if (ele.GetComponent<LanView>().c1.transform == port) //当线路的第一段端口是端口时
                {
                    portInformation.GetComponent<Text>().text = port.GetComponent<PlugView>().data.title + ele.GetComponent<LanView>().c2.transform.GetComponent<PlugView>().data.title; //端口信息更改
                    ele.transform.GetChild(0).gameObject.SetActive(false);  //线路不可见
                    ele.transform.GetChild(1).gameObject.SetActive(true);   //关联网线可见
                }
                else if (ele.GetComponent<LanView>().c2.transform == port)
                {
                    portInformation.GetComponent<Text>().text = port.GetComponent<PlugView>().data.title + ele.GetComponent<LanView>().c1.transform.GetComponent<PlugView>().data.title;
                }
                else
                {
                    ele.transform.GetChild(1).gameObject.SetActive(false);
                    ele.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
        });
    }

    /// <summary>
    /// 开关的按钮
    /// </summary>
    public void OpenBtn()
    {
        isOpen = !isOpen;   //光功率计是否打开
        if (isOpen) //开关打开时
        {
            SwitchOn(); //开机
            transform.FindChild("Camera").gameObject.SetActive(true); //打开摄像头
        }
        else    //关闭开关
        {
            SwitchOff();    //关机
            // Undoes the cable highlight that Line.FindLine applied when the port was picked.
            SingletonMonoBehaviour<Line>.Instance.ResetMat();   //重置线路材质
        }
    }

    /// <summary>
    /// 光源开关
    /// </summary>
    public void BtnOpenDisPlayDB()
    {
        // Does nothing until a port is attached and the meter is on. SwitchOff clears port, so a
        // port must be picked again after power-off.
        if (port != null && start)  //端口信息不为空
        {
            // Cycles the six indices: 4 goes to 5, and 5 wraps to 0, which is 850 nm.
            if (count < 5)  //切换到下一个波长
            {
                count++;
            }
            else
            {
                count = 0;  //回到第一个波长
            }
            transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = "波长：" + waveLengths[count] + "nm" + System.Environment.NewLine + "功率：" + 0 + "dBm";  //更改屏幕信息
            // Only 1310 nm, index 3, produces a live reading. Stepping from 1300 to 1310 calls
            // ComputeDBM, and stepping on to 1490 stops it.
            if (waveLengths[count] != 1310) //判断波长是否为1310
            {
                isStart = false;    //停止读取数据

                // An unplugged port shows -100 dBm at once, even though the periodic reading has
                // stopped.
                if (port != null && !port.GetComponent<PlugView>().plugIn) //当端口没有插入时
                {
                    dbm = -100f;
                    transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = "波长：" + waveLengths[count] + "nm" + System.Environment.NewLine + "功率：" + -100 + "dBm";
                }
                return;
            }
            ComputeDBM();   //计算dbm
        }
    }

    /// <summary>
    /// 计算dbm
    /// </summary>
    public void ComputeDBM()
    {
        // Both branches set isStart and write the first reading immediately, so the screen does
        // not wait for Update's one-second timer. Here -100 dBm gives 10^-10 mW.
        if (port != null && !port.GetComponent<PlugView>().plugIn)  //端口不为空并且没有插入
        {
            isStart = true; //定时器开启
            dbm = -100f;
            power = Mathf.Pow(10, (dbm / 10f));
            transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = "波长：" + waveLengths[count] + "nm" + System.Environment.NewLine + "功率：" + dbm + "dBm" + System.Environment.NewLine + power + "mw"; //显示波长和功率
        }
        else
        {
            isStart = true; //定时器开启
            dbm = UnityEngine.Random.Range(-13, -18);
            power = Mathf.Pow(10, (dbm / 10f));
            transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = "波长：" + waveLengths[count] + "nm" + System.Environment.NewLine + "功率：" + dbm + "dBm" + System.Environment.NewLine + power + "mw";
        }
    }



    /// <summary>
    /// 开机
    /// </summary>
    public void SwitchOn()
    {
        operticalScreen.color = Color.green;    //改变屏幕颜色
        start = true;   //运行光功率计
        // count is not reset here, so after power-on the screen shows 850 nm while the next button
        // press advances from the previously selected index.
        transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = "波长：" + waveLengths[0] + "nm" + System.Environment.NewLine + "功率：" + 0 + "dBm";  //显示值
    }

    /// <summary>
    /// 关机
    /// </summary>
    public void SwitchOff()
    {
        operticalScreen.color = Color.grey; //屏幕变灰
        start = false;  //光功率计关闭
        transform.FindChild("UIScreen/Image/Text").GetComponent<Text>().text = String.Empty;    //屏幕为空
        isStart = false;    //定时器关闭
        port = null;    //端口为空
    }


}
