/*
 * Simulates a command prompt on a world-space canvas. Enter runs SendAndWait on the current input
 * line: exit closes the panel, cls removes generated lines, and text without "ping " prints an
 * unknown-command block. A ping prints a canned reply locally, or, when VRController.Linking is
 * set, sends a JSON request over UDP and waits. Each output block is a cloned template whose
 * nested child becomes the new cmdInput, so the next command is read from the newest line. While
 * islink is false, Enter is ignored until PingFail or CloseCmd sets it back.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// cmd面板控制
/// </summary>
public class WindowCMD : MonoBehaviour
{

    /// <summary>
    /// Current input line; the typed command is the second Text found among it and its children.
    /// </summary>
    public Transform cmdInput;
    public Transform cmdText;

    public bool isWaitingForCmd;
    public Transform cmdBackground;
    public Transform cmdInputField;
    public Transform startInput;
    public Transform cmdFailure;
    public Transform cmdFrontText;
    string ip;
    public Transform cmdFail;
    public bool islink = true;
    public bool isWait;//是不是可以ping了

    /// <summary>
    /// Counts networked pings. Each wait coroutine keeps the count it started with and reports
    /// failure only if no newer ping followed.
    /// </summary>
    int pingCount;

    float time;

    string[] splitip = new string[2];
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Both Enter keys submit. islink is false only while a networked ping is pending.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if (islink)
            {
                SendAndWait();
            }
        }
    }
    /// <summary>
    /// 电脑控制台上按下了enter以后发送cd
    /// </summary>
    public void SendAndWait()
    {
        // The text is read once before branching, and matching uses Contains in order. For
        // example, any line containing "exit" closes the panel, even if it also contains "ping ".
        string command = cmdInput.GetComponentsInChildren<Text>()[1].text;
        if (command.Contains("exit"))
        {
            CloseCmd();
            isWait = false;
        }
        else if (command.Contains("cls"))
        {
            isWait = false;
            // Removes children from index 3 on, keeping the first three. Destroy is deferred to
            // the end of the frame, so childCount and the indices stay stable during the loop.
            for (int i = 3; i < cmdText.childCount; i++)
            {
                Destroy(cmdText.GetChild(i).gameObject);
                startInput.GetComponent<InputField>().text = null;
                cmdInput = startInput;
            }
        }
        else if (!command.Contains("ping "))
        {
            isWait = false;
            // Without a cmdFail template nothing is printed, and cmdInput stays on the same line.
            if (cmdFail != null)
            {
                var fail = Instantiate(cmdFail, cmdText);
                fail.gameObject.SetActive(true);
                fail.transform.localScale = new Vector3(1, 1, 1);
                var failText = fail.GetChild(0).GetComponent<Text>();
                failText.text = command + " 不是内部或外部命令，也不是可运行的程序 \n或批处理文件。";
                var promptText = fail.GetChild(0).GetChild(0).GetComponent<Text>();
                promptText.text = @"C:/Users/Administrator>";
                // The innermost child of the new block becomes the line the next command is read
                // from.
                cmdInput = fail.GetChild(0).GetChild(0).GetChild(0);
            }
        }
        else
        {
            splitip = StringUtil.Split(command, " ");
            string endip = splitip[1];
            var sn = FindSN(endip);//输入的ip对应的sn地址
            isWait = true;
            // The loopback address is answered locally as reachable before the network check, even
            // when linked.
            if (endip == "127.0.0.1")
            {
                ExcuteCommond(sn, endip, true);
            }
            else if (VRController.Linking)
            {
                isWaitingForCmd = false;
                // The request template is filled with the connection type, the SN of the
                // AttachBase four parents up, and the target. Its reply arrives outside this
                // class.
                string data = DataHelper.ReadDoc("cmd/cmdCall.txt");
                JsonData jsonData = JsonMapper.ToObject(data);
                jsonData["connection_type"] = "ping:pc-pc";
                jsonData["start_SN"] = transform.parent.parent.parent.parent.GetComponent<AttachBase>().sNumber;
                jsonData["end_param"] = endip;
                jsonData["bak_up"] = "net";
                string json = JsonMapper.ToJson(jsonData);
                // Incremented before the wait starts so that the coroutine receives this ping's
                // number.
                pingCount++;
                VRController.Instance.udpSend1.sendString(json);
                islink = false;
                StartCoroutine(WaitForCommond(endip, pingCount));
            }
            else if (sn == null)
            {
                if (endip != "127.0.0.1")
                {
                    // An address that maps to no device prints the unreachable block.
                    ExcuteCommond(sn, endip, false);
                }
            }
            else
            {
                ExcuteCommond(sn, endip, true);
            }
        }
    }
    /// <summary>
    /// 执行命令后回复文字展板
    /// 是否可以ping sn(ip对应的sn)  ip
    /// </summary>
    public void ExcuteCommond(string sn, string endIp, bool isLink)
    {
        // Re-reads the target from the current input line, so this must run before cmdInput moves
        // to a new block.
        isWaitingForCmd = true;
        var typed = cmdInput.GetComponentsInChildren<Text>()[1].text;
        splitip = StringUtil.Split(typed, " ");
        // Clears the template's texts before cloning so each clone starts empty apart from what is
        // written below.
        cmdInputField.GetChild(0).GetComponent<Text>().text = null;
        cmdInputField.GetChild(0).GetChild(0).GetComponent<Text>().text = null;
        cmdInput.GetComponentsInChildren<Text>()[1].text = null;
        string targetIp = splitip[1];
        if (isLink)
        {
            Transform inputField = Instantiate(cmdInputField, cmdText);
            inputField.gameObject.SetActive(true);
            inputField.transform.localScale = new Vector3(1, 1, 1);
            inputField.localRotation = Quaternion.Euler(0, 0, 0);
            inputField.parent = cmdText;
            // Fixed reply text in which only the target is substituted.
            inputField.GetChild(0).GetComponent<Text>().text = "正在Ping" + targetIp + "具有32字节的数据：\n"
                                                + "来自" + targetIp + "的回复：字节=32 时间=3ms TTL=128" + "\n来自" + targetIp + "的回复：字节=32 时间=1ms TTL=128\n"
                                                + "来自" + targetIp + "的回复：字节=32 时间=1ms TTL=128\n"
                                                + "来自" + targetIp + "的回复：字节=32 时间=1ms TTL=128\n"
                                                    + targetIp + "的ping统计信息:\n"
                                                + "数据包: 已发送=4，已接收=4，丢失=0 <0% 丢失>,\n"
                                                    + "往返行程的估计时间<以毫秒为单位>：\n"
                                                + "最短=1ms, 最长=3ms， 平均=1ms \n";
            inputField.GetChild(0).GetChild(0).GetComponent<Text>().text = @"C:/Users/Administrator>";
            cmdInput = inputField.GetChild(0).GetChild(0).GetChild(0);
        }
        else
        {
            //不可以通讯
            Transform cmdfail = Instantiate(cmdFailure, cmdText);
            cmdfail.gameObject.SetActive(true);
            cmdfail.transform.localScale = new Vector3(1, 1, 1);
            cmdfail.GetChild(0).GetComponent<Text>().text = "来自" + targetIp + "的回复：无法访问目标主机\n"
                                                    + "来自" + targetIp + "的回复：无法访问目标主机\n"
                                                    + "来自" + targetIp + "的回复：无法访问目标主机\n"
                                                    + "来自" + targetIp + "的回复：无法访问目标主机\n"
                                                        + targetIp + "的ping统计信息:\n"
                                                    + "数据包: 已发送=4，已接收=0，丢失=4 <100% 丢失>,";
            cmdfail.GetChild(0).GetChild(0).GetComponent<Text>().text = @"C:/Users/Administrator>";
            cmdInput = cmdfail.GetChild(0).GetChild(0).GetChild(0);
        }

    }
    /// <summary>
    /// 输入的ip地址得到设备的sn地址
    /// </summary>
    /// <param name="ip">Ip.</param>
    public string FindSN(string ip)
    {
        // Searches scene AttachBase components, then every device in
        // VRController.listDevices_scenes. Later matches overwrite earlier ones, so the last match
        // in the device lists wins, and null means no match anywhere.
        string SN = null;
        var all = FindObjectsOfType<AttachBase>();
        foreach (var item in all)
        {
            if (item.ip == ip)
            {
                SN = item.sNumber;
            }
        }
        //(机位内的设备由后端到前端内所有的设备数据，SN得到对应的DevicesDataVo)
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(
            ele =>
            {
                ele.devices.ForEach(
                de =>
                {
                    if (de.ip == ip)
                    {
                        SN = de.sNumber;
                    }
                }
                );
            }
        );
        return SN;
    }
    public void CameraOn()
    {
        // The panel's camera is child 4 of the object four parents up, and the canvas two parents
        // up renders through it.
        Camera cmrCamera = transform.parent.parent.parent.parent.GetChild(4).GetComponent<Camera>();
        transform.parent.parent.GetComponent<Canvas>().worldCamera = cmrCamera;
        cmrCamera.gameObject.SetActive(true);
    }

    public void CameraOff()
    {
        // Turns off the cameras of every WindowCMD in the scene, not just this one.
        WindowCMD[] windows = FindObjectsOfType<WindowCMD>();
        for (int x = 0; x < windows.Length; x++)
        {
            Camera cmrCamera = windows[x].transform.parent.parent.parent.parent.GetChild(4).GetComponent<Camera>();
            windows[x].transform.parent.parent.GetComponent<Canvas>().worldCamera = null;
            cmrCamera.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 关闭cmd面板
    /// </summary>
    public void CloseCmd()
    {
        CameraOff();
        cmdBackground.gameObject.SetActive(false);
        for (int i = 3; i < cmdText.childCount; i++)
        {
            Destroy(cmdText.GetChild(i).gameObject);
            cmdInput = startInput;
        }
        // Restoring islink here also stops a pending wait from printing a failure later.
        islink = true;

        isWaitingForCmd = true;
    }
    /// <summary>
    /// 打开命令面板
    /// </summary>
    public void OpenCmd()
    {
        cmdBackground.gameObject.SetActive(true);
        // Clears the current cmdInput, which CloseCmd resets to startInput only when generated
        // lines existed.
        cmdInput.GetComponent<InputField>().text = null;
        CameraOn();
    }

    public IEnumerator WaitForCommond(string ip, int count)
    {
        yield return new WaitForSeconds(120);
        // After 120 seconds, failure is printed only if no newer ping started and islink is still
        // false, meaning nothing else ended this ping.
        if (pingCount == count)
        {
            isWaitingForCmd = true;
            if (!islink)
            {
                PingFail(ip);
            }
        }

    }

    public void PingFail(string ip)
    {
        Transform cmdfail = Instantiate(cmdFailure, cmdText);
        cmdfail.gameObject.SetActive(true);
        cmdfail.transform.localScale = new Vector3(1, 1, 1);
        cmdfail.GetChild(0).GetComponent<Text>().text = "正在 Ping" + ip + "具有  32 字节的数据: \n"
                                                + "PING:传输失败。General failure. \n"
                                                + "PING:传输失败。General failure. \n"
                                                + "PING:传输失败。General failure. \n"
                                                    + ip + "的ping统计信息:\n"
                                                + "数据包: 已发送=4，已接收=0，丢失=4 <100% 丢失>,";
        cmdfail.GetChild(0).GetChild(0).GetComponent<Text>().text = @"C:/Users/Administrator>";
        cmdInput = cmdfail.GetChild(0).GetChild(0).GetChild(0);
        // Re-enables Enter so the next command can be typed after the failure block.
        islink = true;
    }
}
