/*
 * Runs one dial-pad terminal in a Unity scene: it keeps a clock on screen, builds a number from
 * keypad presses, places and answers calls, keeps a call log and sets up multi-party meetings.
 * Numbers, serials, point names and device types are all looked up in VRController's scene device
 * lists. To dial, CallNumberAndWait either sends a JSON command over UDP, when
 * VRController.Linking is set, or ExecuteCommond finds or instantiates the callee and
 * ConnectCaller pairs the two terminals through their caller fields. The accept, refuse and
 * hang-up methods then stop and start coroutines on both ends. The isCalling, isSetNumber and
 * isMeeting flags gate most entry points, and the record fields filled during a call become a log
 * row in CreateItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Expects an AttachBase on the same GameObject; its sNumber is this terminal's own serial and is
/// the key for every self lookup below.
/// </summary>
public class CallOfDD : MonoBehaviour
{
    /// <summary>
    /// Its text is the working copy of the dialled number, and CallNumberAndWait, ExecuteCommond
    /// and ConnectCaller each reread it, so it must stay unchanged between dialling and connecting.
    /// </summary>
    public Transform numberText;//显示输入的号码
    /// <summary>
    /// StopCall tests this text for ':' to tell an answered call, whose HH:MM:SS timer writes here,
    /// from one that never connected.
    /// </summary>
    public Transform showText;//显示号码类型或者已拨打时间

    //时间
    public Transform dateText;
    public Transform weekText;
    public Transform timeText;

    //面板
    public Transform waitCallPanel;//等待对方接通面板
    /// <summary>
    /// Also serves as the meeting selection panel: Meetting opens it and CancelBtn closes it.
    /// </summary>
    public Transform beCalledPanel;//被叫通话面板
    public Transform callingPanel;//接通面板

    //会议面板
    [Space(12)]
    public Transform meetingNumberText;
    public Transform meetingPointText;

    //通话对象及相关参数
    public bool isWaiting; //正在等待对方接通中
    /// <summary>
    /// Set both while ringing and while talking, on the calling side and on the called side; while
    /// it is true the keypad and set mode ignore input.
    /// </summary>
    public bool isCalling;//正在通话中
    /// <summary>
    /// While set, UpdateSelfNumber and UpdateSaveNumber store the typed number instead of dialling
    /// it.
    /// </summary>
    public bool isSetNumber;
    public bool isMeeting;//是否为会议
    /// <summary>
    /// Holds the other party's GameObject on both ends: ConnectCaller points the caller's field at
    /// the callee and the callee's field back at the caller.
    /// </summary>
    public GameObject caller; //通话对象
    /// <summary>
    /// Set by WaitCommond and cleared by ExecuteCommond; clearing it ends the 60 second countdown
    /// before it reports a timeout.
    /// </summary>
    public bool isWaitingForCMD;//时候正在等待命令
    /// <summary>
    /// These four fields are derived from timeSpend by the timer coroutines on every frame.
    /// </summary>
    private int hour;
    private int minute;
    private int second;
    private int millisecond;
    /// <summary>
    /// Elapsed seconds for the active timer coroutine, reset to 0 before each one starts; the
    /// remote terminal also zeroes it in AccectCall and ResfuseCall.
    /// </summary>
    public float timeSpend;

    /// <summary>
    /// Emptied whenever CloseBeCalledPanel runs.
    /// </summary>
    public List<string> numbers;//会议的电话列表
    /// <summary>
    /// Rebuilt by FindAllNumber with the serials of the other terminals that Meetting offers for
    /// selection.
    /// </summary>
    public List<string> Snumbers;

    //通话记录
    public Transform content;
    /// <summary>
    /// Parent of the SelectNumberItem rows used by Meetting and CreateMeetting; content above holds
    /// the call log rows.
    /// </summary>
    public Transform selectContent;
    /// <summary>
    /// The fields from here down are filled through the GiveValueTo methods during a call and read
    /// by CreateItem when it is logged.
    /// </summary>
    public string direction;
    public string pointName;
    public string level;
    public string state;
    public string startTime;
    public string endTime;
    public string callNumber;

    private void Start()
    {

    }
    /// <summary>
    /// Refreshes the date, weekday and clock texts every frame from DateTime.Now, zero-padding
    /// single digits so that, for example, month 3 and day 7 become 03 and 07.
    /// </summary>
    private void Update()
    {
        //显示时间面板
        string year = DateTime.Now.Year.ToString();

        string month = DateTime.Now.Month.ToString();
        string day = DateTime.Now.Day.ToString();
        if (DateTime.Now.Month < 10)
        {
            month = "0" + DateTime.Now.Month.ToString();
        }
        if (DateTime.Now.Day < 10)
        {
            day = "0" + DateTime.Now.Day.ToString();
        }
        dateText.GetComponent<Text>().text = year + "/" + month + "/" + day;
        // DayOfWeek.ToString gives the English enum name, such as Monday.
        weekText.GetComponent<Text>().text = DateTime.Now.DayOfWeek.ToString();

        string hour = DateTime.Now.Hour.ToString();
        string minute = DateTime.Now.Minute.ToString();
        string second = DateTime.Now.Second.ToString();
        if (DateTime.Now.Hour < 10)
        {
            hour = "0" + DateTime.Now.Hour.ToString();
        }
        if (DateTime.Now.Minute < 10)
        {
            minute = "0" + DateTime.Now.Minute.ToString();
        }
        if (DateTime.Now.Second < 10)
        {
            second = "0" + DateTime.Now.Second.ToString();
        }
        // Hour 9, minute 5 and second 30 give 09:05:30; the call log copies this text as its start
        // and end times, so entries carry a time of day without a date.
        timeText.GetComponent<Text>().text = hour + ":" + minute + ":" + second;
    }

    //打开等待对方接通面板
    public void OpenWaitCallPanel()
    {
        waitCallPanel.gameObject.SetActive(true);
    }
    //关闭等待对方接通面板
    public void CloseWaitCallPanel()
    {
        waitCallPanel.gameObject.SetActive(false);
    }

    //打开被叫通话中面板
    public void OpenBeCalledPanel()
    {
        beCalledPanel.gameObject.SetActive(true);
    }
    //关闭被叫通话中面板
    public void CloseBeCalledPanel()
    {
        numbers.Clear();
        beCalledPanel.gameObject.SetActive(false);
    }

    //打开拨号通话中面板
    public void OpenCallingPanel()
    {
        // The calling panel stays closed during a call or in set mode.
        if (isCalling||isSetNumber)
        {
            return;
        }
        callingPanel.gameObject.SetActive(true);
    }
    //关闭拨号通话中面板
    public void CloseCallingPanel()
    {
        callingPanel.gameObject.SetActive(false);
    }

    //数字键1
    public void InputNumberOne()
    {
        if (isCalling)
        {
            return;
        }
        // Adding an int to a string appends its digits, so "12" followed by key 1 becomes "121";
        // the other keys work the same way.
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 1;
    }
    //数字键2
    public void InputNumberTwo()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 2;
    }
    //数字键3
    public void InputNumberThree()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 3;
    }
    //数字键4
    public void InputNumberFour()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 4;
    }
    //数字键5
    public void InputNumberFive()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 5;
    }
    //数字键6
    public void InputNumberSix()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 6;
    }
    //数字键7
    public void InputNumberSeven()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 7;
    }
    //数字键8
    public void InputNumberEight()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 8;
    }
    //数字键9
    public void InputNumberNine()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 9;
    }
    //数字键0
    public void InputNumberZero()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + 0;
    }
    //数字键*
    public void InputStar()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "*";
    }
    public void InputHashSign()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "#";
    }

    /// <summary>
    /// Starts an outgoing call from numberText, unless the input is empty or a call is already
    /// active.
    /// </summary>
    public void CallNumberAndWait()
    {
        if (numberText.GetComponent<Text>().text.Length == 0)
        {
            return;
        }
        if (isCalling)
        {
            return;
        }
        // A null result means this terminal has no number configured; linked mode goes ahead
        // without one.
        string ownNumber = FindNumber(GetComponent<AttachBase>().sNumber);
        string dialledNumber = numberText.GetComponent<Text>().text;
        if (ownNumber == null && !VRController.Linking)
        {
            CallFail("没有设置自身号码");
            return;
        }

        //只有该通讯装置拨打出去才开始打印记录
        //呼出
        GiveValueToStart(timeText.GetComponent<Text>().text);
        GiveValueToNumber(numberText.GetComponent<Text>().text);
        GiveValueToDir("呼出");
        isCalling = true;
        showText.GetComponent<Text>().text = "正在拨打";
        // Starts the 60 second countdown; ExecuteCommond stops it by clearing isWaitingForCMD, or
        // it ends with a timeout message.
        StartCoroutine(WaitCommond());
        // In linked mode a call command is built from the cmd/cmdCall.txt template, with four keys
        // overwritten, and sent over UDP. This branch does not call ExecuteCommond itself.
        if (VRController.Linking)
        {
            string ownSn = GetComponent<AttachBase>().sNumber;
            string dialledSn = FindSN(numberText.GetComponent<Text>().text);
            string cmd = DataHelper.ReadDoc("cmd/cmdCall.txt");
            JsonData jsonData = JsonMapper.ToObject(cmd);
            jsonData["connection_type"] = "call:tel";
            jsonData["start_SN"] = ownSn;
            jsonData["end_param"] = dialledNumber;
            jsonData["bak_up"] = string.Empty;
            string json = JsonMapper.ToJson(jsonData);
            SingletonMonoBehaviour<VRController>.Instance.udpSend1.sendString(json);
            return;
        }
        // On the local path an unknown number only shows a message; isCalling stays true, so
        // StopCall is what returns the keypad to input.
        string calleeSn = FindSN(numberText.GetComponent<Text>().text);
        if (calleeSn == null)
        {
            CallFail("对方是空号");
            pointName = null;
            return;
        }
        // Local calls always pass isLink as true; the false path of ConnectCaller is reached only
        // through other callers of ExecuteCommond.
        ExecuteCommond(calleeSn, ownNumber, true);
    }

    /// <summary>
    /// 等待一分钟
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitCommond()
    {
        // Polls once per frame, adding Time.deltaTime, and stops early as soon as the flag is
        // cleared.
        isWaitingForCMD = true;
        float time = 0;
        while (time < 60)
        {
            if (!isWaitingForCMD)
            {
                yield break;
            }
            string s = Mathf.FloorToInt(60 - time).ToString() + "s";
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        isWaitingForCMD = false;
        // Reached only after 60 accumulated seconds with the flag still set.
        CallFail("指令超时");
    }

    /// <summary>
    /// 执行命令
    /// </summary>
    public void ExecuteCommond(string calleeSn, string ownNumber, bool isLink)
    {
        if (ownNumber == null)
        {
            CallFail("没有设置自身号码");
            return;
        }
        // Cleared before the lookup, so even an unresolved callee stops the timeout message.
        isWaitingForCMD = false;
        AttachBase[] devices = FindObjectsOfType<AttachBase>();
        GameObject callee = null;
        string dialledNumber = numberText.GetComponent<Text>().text;
        foreach (AttachBase attach in devices)
        {
            if (attach.sNumber == calleeSn)
            {
                callee = attach.gameObject;
                ConnectCaller(callee, ownNumber, isLink);

                return;
            }
        }

        string type = FindDeviceType(calleeSn);
        // A serial with no known type ends the attempt with no message, and the caller stays in
        // the calling state.
        if (string.IsNullOrEmpty(type))
        {
            return;
        }
        // The copy is parented to an extra camera placed at (1000,1000,1000), away from the scene.
        // Depth 100 draws it over the main view, and rect (0.55,0.55,0.45,0.45) shows it in the
        // top-right 45% by 45% corner.
        if (type == "terminal_02_dd")
        {
            GameObject cameraPrefab = Resources.Load("OtherCamera") as GameObject;
            GameObject cameraOut = Instantiate(cameraPrefab);
            cameraOut.transform.position = new Vector3(1000, 1000, 1000);
            cameraOut.GetComponent<Camera>().depth = 100;
            cameraOut.GetComponent<Camera>().rect = new Rect(0.55f, 0.55f, 0.45f, 0.45f);
            GameObject resource = Resources.Load("0091_Cabine_DD_Copy") as GameObject;
            GameObject device = Instantiate(resource);
            device.transform.parent = cameraOut.transform;
            device.transform.localPosition = new Vector3(0, -0.495f, 1.02f);
            device.transform.localRotation = Quaternion.Euler(60, 180, 0);
            // Gives the copy's world-space canvas this camera, so its UI renders and receives
            // input through the corner view.
            device.transform.GetChild(0).GetComponentInChildren<Canvas>().worldCamera = cameraOut.GetComponent<Camera>();
            callee = device.gameObject;
            ConnectCaller(callee, ownNumber, isLink);
            return;
        }
        if (type == "terminal_01_cir")
        {
            GameObject cameraPrefab = Resources.Load("OtherCamera") as GameObject;
            GameObject cameraOut = Instantiate(cameraPrefab);
            cameraOut.transform.position = new Vector3(1000, 1000, 1000);
            cameraOut.GetComponent<Camera>().depth = 100;
            // For this type the viewport covers the right 35% of the width and the top 65% of the
            // height (y from 0.35 to 1).
            cameraOut.GetComponent<Camera>().rect = new Rect(0.65f, 0.35f, 0.35f, 0.65f);

            GameObject resource = Resources.Load("0092_Cabine_MMI_Copy") as GameObject;
            GameObject device = Instantiate(resource);
            device.transform.parent = cameraOut.transform;
            device.transform.localPosition = new Vector3(0, 0.01f, 0.28f);
            device.transform.localRotation = Quaternion.Euler(90, 180, 0);
            device.transform.GetChild(0).GetComponentInChildren<Canvas>().worldCamera = cameraOut.GetComponent<Camera>();
            callee = device.gameObject;
            ConnectCaller(callee, ownNumber, isLink);
        }
    }

    /// <summary>
    /// 获取对应设备类型
    /// </summary>
    /// <param name="sn"></param>
    /// <returns></returns>
    public string FindDeviceType(string sn)
    {
        string type = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {
            ele.cabinets.ForEach(ca =>
            {
                if (ca.sNumber == sn)
                {
                    type = ca.deviceType;
                }
            });
            if (type == null)
            {
                ele.devices.ForEach(de =>
                {
                    if (de.sNumber == sn)
                    {
                        type = de.deviceType;
                    }
                });
            }
        });
        return type;
    }
    /// <summary>
    /// Serial to call number; null means no number is configured for that serial.
    /// </summary>
    public string FindNumber(string sn)
    {
        string number = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {
            ele.cabinets.ForEach(ca =>
            {
                if (ca.sNumber == sn)
                {
                    number = ca.callNumber;
                }
            });
            if (number == null)
            {
                ele.devices.ForEach(de =>
                {
                    if (de.sNumber == sn)
                    {
                        number = de.callNumber;
                    }
                });
            }
        });
        return number;
    }
    /// <summary>
    /// 根据通话号码获取对应的sn
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public string FindSN(string number)
    {
        string sn = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {
            ele.cabinets.ForEach(ca =>
            {
                if (ca.callNumber == number)
                {
                    sn = ca.sNumber;
                }
            });
            if (sn == null)
            {
                ele.devices.ForEach(de =>
                {
                    if (de.callNumber == number)
                    {
                        sn = de.sNumber;
                    }
                });
            }
        });
        return sn;
    }
    /// <summary>
    /// 根据Number查找PointName
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public string FindPointName(string number)
    {
        string name = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {
            ele.cabinets.ForEach(ca =>
            {
                print("hhhh");
                if (ca.callNumber == number)
                {
                    print("hhhh");
                    name = ca.pointName;
                }
            });
            if (name == null)
            {
                ele.devices.ForEach(de =>
                {
                    print("hhhh");
                    if (de.callNumber == number)
                    {
                        print("hhhh");
                        name = de.pointName;
                    }
                });
            }
        });
        return name;
    }
    /// <summary>
    /// 根据sn查找pointName
    /// </summary>
    /// <param name="Snumber"></param>
    /// <returns></returns>
    public string FindName(string Snumber)
    {
        string name = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {
            ele.cabinets.ForEach(ca =>
            {
                if (ca.sNumber == Snumber)
                {
                    name = ca.pointName;
                }
            });
            if (name == null)
            {
                ele.devices.ForEach(de =>
                {
                    if (de.sNumber == Snumber)
                    {
                        name = de.pointName;
                    }
                });
            }
        });
        return name;
    }
    /// <summary>
    /// 连接到通话对象
    /// </summary>
    /// <param name="callee"></param>
    public void ConnectCaller(GameObject callee, string ownNumber, bool isLink)
    {
        if (isLink)
        {
            //接通后开始算通话时间
            pointName = FindPointName(ownNumber);

            // The log's point name ends up as the dialled party's, looked up from the typed
            // number.
            GiveValueToPoint(FindPointName(numberText.GetComponent<Text>().text));
            caller = callee.gameObject;
            if (caller.GetComponent<CallOfDD>() != null)
            {
                // The callee's caller slot is claimed only when it is idle, so a busy terminal
                // keeps its current partner.
                if (!caller.GetComponent<CallOfDD>().isCalling) caller.GetComponent<CallOfDD>().caller = gameObject;
                if (caller.GetComponent<CallOfDD>().isCalling)
                {
                    CallFail("您拨打的号码正在通话中");
                }
                else
                {
                    //播放拨号声和铃声
                    SingletonMonoBehaviour<MySoundManager>.Instance.PlaySoundLoop(SingletonMonoBehaviour<MySoundManager>.Instance.callClip);
                    ///把谁拨打给谁传过去
                    caller.GetComponent<CallOfDD>().BeCalled(ownNumber);
                    // The dialled number and its point name are the callee's own, written into its
                    // meeting texts.
                    caller.GetComponent<CallOfDD>().meetingNumberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text;
                    caller.GetComponent<CallOfDD>().meetingPointText.GetComponent<Text>().text = FindPointName(numberText.GetComponent<Text>().text);
                }
            }
            else if (caller.GetComponent<CallOfCIR>() != null)
            {
                // A CallOfCIR callee goes through the same steps, using the members it exposes
                // with the same names.
                if (!caller.GetComponent<CallOfCIR>().isCalling) caller.GetComponent<CallOfCIR>().caller = gameObject;
                if (caller.GetComponent<CallOfCIR>().isCalling)
                {
                    CallFail("您拨打的号码正在通话中");
                }
                else
                {
                    //播放拨号声和铃声
                    SingletonMonoBehaviour<MySoundManager>.Instance.PlaySoundLoop(SingletonMonoBehaviour<MySoundManager>.Instance.callClip);
                    ///把谁拨打给谁传过去
                    caller.GetComponent<CallOfCIR>().BeCalled(ownNumber);
                    caller.GetComponent<CallOfCIR>().meetingNumberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text;
                    caller.GetComponent<CallOfCIR>().meetingPointText.GetComponent<Text>().text = FindPointName(numberText.GetComponent<Text>().text);
                }
            }
            else //其他设备类型
            {

            }
        }
        else
        {
            pointName = null;
            DeleteCamera();
            CallFail("您拨打的号码不存在");
        }
    }
    /// <summary>
    /// 删除拨打端创建的摄像机
    /// </summary>
    public void DeleteCamera()
    {
        GameObject[] otherCameras = GameObject.FindGameObjectsWithTag("OtherCamera");
        if (otherCameras != null)
        {
            for (int i = 0; i < otherCameras.Length; i++)
            {
                Destroy(otherCameras[i]);
            }
        }

    }
    /// <summary>
    /// 回格
    /// </summary>
    public void BackSpace()
    {
        if (isCalling)
        {
            return;
        }
        string number = numberText.GetComponent<Text>().text;
        if (number.Length == 0)
        {
            return;
        }
        numberText.GetComponent<Text>().text = number.Remove(number.Length - 1);
    }
    /// <summary>
    /// 清空
    /// </summary>
    public void ClearNumber()
    {
        numberText.GetComponent<Text>().text = string.Empty;
        showText.GetComponent<Text>().text = string.Empty;


    }
    /// <summary>
    /// //被呼叫了
    /// </summary>
    public void BeCalled(string number)
    {
        //只有被呼叫方会打印记录
        //呼入
        GiveValueToDir("呼入");
        GiveValueToNumber(number);
        GiveValueToStart(timeText.GetComponent<Text>().text);

        GiveValueToPoint(FindPointName(number));
        isCalling = true;
        numberText.GetComponent<Text>().text = number;
        showText.GetComponent<Text>().text = "来电中";
    }
    /// <summary>
    /// /等待对方接通或者挂断
    /// </summary>
    public void WaitCalling(string number)
    {
        //拨出方打开的面板
        waitCallPanel.GetComponentsInChildren<Text>()[0].text = number;
        timeSpend = 0;
        StartCoroutine(TimeCalculate(waitCallPanel.GetComponentsInChildren<Text>()[1]));
    }
    /// <summary>
    /// 计时器
    /// </summary>
    public IEnumerator TimeCalculate(Text text)
    {
        while (true)
        {
            timeSpend += Time.deltaTime;
            hour = (int)timeSpend / 3600;
            minute = ((int)(timeSpend - hour * 3600)) / 60;
            second = ((int)(timeSpend - hour * 3600)) - (minute * 60);
            millisecond = (int)((timeSpend - (int)timeSpend) * 1000);
            text.text = "正在拨号";
            if (minute >= 1)
            {
                text.text = "您拨打的电话无人接听";
                if (caller.GetComponent<CallOfDD>() != null)
                {
                    caller.GetComponent<CallOfDD>().StopForCaller();
                }
                else if (caller.GetComponent<CallOfCIR>() != null)
                {
                    caller.GetComponent<CallOfCIR>().StopForCaller();
                }
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }

    }
    /// <summary>
    /// Talk timer that runs until StopAllCoroutines ends it. For example, 3725.5 seconds gives hour
    /// 1, minute 2, second 5 and shows 01:02:05.
    /// </summary>
    public IEnumerator TimeCalculateForCalling(Text text)
    {
        while (true)
        {
            timeSpend += Time.deltaTime;
            hour = (int)timeSpend / 3600;
            minute = ((int)(timeSpend - hour * 3600)) / 60;
            second = ((int)(timeSpend - hour * 3600)) - (minute * 60);
            millisecond = (int)((timeSpend - (int)timeSpend) * 1000);
            text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            yield return new WaitForEndOfFrame();
        }

    }
    /// <summary>
    /// 挂断
    /// </summary>
    public void StopCall()
    {
        if (!isCalling || isMeeting)
        {
            return;
        }
        if (showText.GetComponent<Text>().text.Contains(":"))
        {
            GiveValueToState("通话结束");
        }
        else
        {
            GiveValueToState("未应答");
        }
        // Random.Range with int bounds excludes the upper one, so the level is 1, 2 or 3.
        GiveValueToLevel();
        GiveValueToEnd(timeText.GetComponent<Text>().text);
        // The log row is built from the record fields, so ClearNumber below does not affect it.
        CreateItem();
        SingletonMonoBehaviour<MySoundManager>.Instance.StopPlayLoop();
        isCalling = false;
        StopAllCoroutines();
        ClearNumber();

        if (caller != null)
        {
            if (caller.GetComponent<CallOfDD>() != null)
            {
                caller.GetComponent<CallOfDD>().StopForCaller();
            }
            else if (caller.GetComponent<CallOfCIR>() != null)
            {
                caller.GetComponent<CallOfCIR>().StopForCaller();
            }
            else
            {

            }

        }
        DeleteCamera();
    }

    /// <summary>
    /// Remote-side reset: it clears isCalling, coroutines and texts, but writes no log entry,
    /// leaves the sound playing and keeps the caller link.
    /// </summary>
    public void StopForCaller()
    {
        isCalling = false;
        StopAllCoroutines();
        ClearNumber();

    }

    /// <summary>
    /// 拒绝
    /// </summary>
    public void ResfuseCall()
    {
        StopForCaller();
        if (caller == null)
        {
            return;
        }
        SingletonMonoBehaviour<MySoundManager>.Instance.StopPlayLoop();
        if (caller.GetComponent<CallOfDD>() != null)
        {
            caller.GetComponent<CallOfDD>().StopAllCoroutines();
            caller.GetComponent<CallOfDD>().timeSpend = 0;
            caller.GetComponent<CallOfDD>().CallFail("对方正在通话中");
        }
        else if (caller.GetComponent<CallOfCIR>() != null)
        {
            caller.GetComponent<CallOfCIR>().StopAllCoroutines();
            caller.GetComponent<CallOfCIR>().timeSpend = 0;
            caller.GetComponent<CallOfCIR>().CallFail("对方正在通话中");
        }
        else
        {

        }
    }
    /// <summary>
    /// 接受
    /// </summary>
    public void AccectCall()
    {
        if (caller == null)
        {
            return;
        }
        if (!isCalling)
        {
            return;
        }
        SingletonMonoBehaviour<MySoundManager>.Instance.StopPlayLoop();
        StopAllCoroutines();
        timeSpend = 0;
        StartCoroutine(TimeCalculateForCalling(showText.GetComponent<Text>()));
        if (caller.GetComponent<CallOfDD>() != null)
        {
            caller.GetComponent<CallOfDD>().StopAllCoroutines();
            caller.GetComponent<CallOfDD>().timeSpend = 0;
            caller.GetComponent<CallOfDD>().StartCoroutine(caller.GetComponent<CallOfDD>()
                                                               .TimeCalculateForCalling(caller.GetComponent<CallOfDD>().showText.GetComponent<Text>()));
        }
        else if (caller.GetComponent<CallOfCIR>() != null)
        {
            caller.GetComponent<CallOfCIR>().StopAllCoroutines();
            caller.GetComponent<CallOfCIR>().timeSpend = 0;
            caller.GetComponent<CallOfCIR>().StartCoroutine(caller.GetComponent<CallOfCIR>()
                                                                .TimeCalculateForCalling(caller.GetComponent<CallOfCIR>().showText.GetComponent<Text>()));
        }
        else
        {

        }

    }
    /// <summary>
    /// 拨打不通应该提示相关的信息
    /// </summary>
    /// <param name="warning"></param>
    public void CallFail(string warning)
    {
        showText.GetComponent<Text>().text = warning;

    }

    /// <summary>
    /// 更新当前号码
    /// </summary>
    public void UpdateSelfNumber()
    {
        string number = numberText.GetComponent<Text>().text;
        if (number == null || number == string.Empty)
        {
            return;
        }
        if (isSetNumber)
        {
            if (FindSN(number) != null)
            {
                CallFail("号码已存在");
                return;
            }
            SingletonMonoBehaviour<VRController>.Instance.listCabinet.ForEach(ele =>
            {
                // Writes into listCabinet, matched by this terminal's serial; the map title text,
                // when present, becomes the point name.
                if (ele.sNumber == GetComponent<AttachBase>().sNumber)
                {
                    ele.callNumber = number;
                    GameObject mapTitle = GameObject.Find("Controllers/UIRoot/MapTitle/Text");
                    string title = mapTitle.GetComponentInChildren<Text>().text;
                    if (title != null)
                    {
                        ele.pointName = title;
                    }
                }
            });
        }
        SingletonMonoBehaviour<UIController>.Instance.SaveRoomData();
        ExitSetMode();
        VRController.DevicesChanged = true;
    }
    /// <summary>
    /// 更新当前号码
    /// </summary>
    public void UpdateSaveNumber(int index)
    {
        string number = numberText.GetComponent<Text>().text;
        if (isSetNumber)
        {
            SingletonMonoBehaviour<VRController>.Instance.listCabinet.ForEach(ele =>
            {
                if (ele.sNumber == GetComponent<AttachBase>().sNumber)
                {
                    //通过号码查找目标
                    switch (index)
                    {
                        case 1:
                            ele.saveNumber1 = number;
                            break;
                        case 2:
                            ele.saveNumber2 = number;
                            break;
                        case 3:
                            ele.saveNumber3 = number;
                            break;
                        case 4:
                            ele.saveNumber4 = number;
                            break;
                        case 5:
                            ele.saveNumber5 = number;
                            break;
                        case 6:
                            ele.saveNumber6 = number;
                            break;
                        case 7:
                            ele.saveNumber7 = number;
                            break;
                        default:

                            break;
                    }
                }
            });
            ExitSetMode();
            VRController.DevicesChanged = true;
        }
        else
        {
            CallSaveNumber(index);
        }
    }

    /// <summary>
    /// 通过索引查找存储号码列表位置
    /// </summary>
    /// <param name="index"></param>
    public void CallSaveNumber(int index)
    {
        string number = string.Empty;
        SingletonMonoBehaviour<VRController>.Instance.listCabinet.ForEach(ele =>
        {
            if (ele.sNumber == GetComponent<AttachBase>().sNumber)
            {
                //通过号码查找目标
                switch (index)
                {
                    case 1:
                        number = ele.saveNumber1;
                        break;
                    case 2:
                        number = ele.saveNumber2;
                        break;
                    case 3:
                        number = ele.saveNumber3;
                        break;
                    case 4:
                        number = ele.saveNumber4;
                        break;
                    case 5:
                        number = ele.saveNumber5;
                        break;
                    case 6:
                        number = ele.saveNumber6;
                        break;
                    case 7:
                        number = ele.saveNumber7;
                        break;
                    default:
                        break;
                }
            }
        });
        if (number == null)
        {
            return;
        }
        numberText.GetComponent<Text>().text = number;
        CallNumberAndWait();

    }

    /// <summary>
    /// 进入设置模式
    /// </summary>
    public void EnterSetMode()
    {
        if (isCalling)
        {
            return;
        }
        isSetNumber = true;
        numberText.GetComponent<Text>().text = string.Empty;
        showText.GetComponent<Text>().text = "设置号码模式";


    }
    /// <summary>
    /// 退出设置模式
    /// </summary>
    public void ExitSetMode()
    {
        if (isCalling)
        {
            return;
        }
        isSetNumber = false;
        ClearNumber();
    }
    /// <summary>
    /// 查找所有其他终端的编号
    /// </summary>
    public void FindAllNumber()
    {
        Snumbers.Clear();
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {
            ele.cabinets.ForEach(ca =>
            {
                if (!string.IsNullOrEmpty(ca.sNumber))
                {
                    if (ca.sNumber != GetComponent<AttachBase>().sNumber)
                    {
                        if (ca.deviceType.Contains("terminal_01_cir") || ca.deviceType.Contains("terminal_02_dd"))
                        {
                            Snumbers.Add(ca.sNumber);
                        }
                    }
                }

            });
        });

    }
    /// <summary>
    /// 显示本机号码
    /// </summary>
    public void ShowNumber()
    {
        if (isCalling || isSetNumber)
        {
            return;
        }
        string sn = GetComponent<AttachBase>().sNumber;
        string number = FindNumber(sn);
        if (number == null)
        {
            CallFail("没有设置自身号码");
            return;
        }
        numberText.GetComponent<Text>().text = number;
        CallFail("本机号码");
    }

    public void GiveValueToDir(string value)
    {
        direction = value;
    }
    public void GiveValueToPoint(string value)
    {
        pointName = value;
    }
    public void GiveValueToLevel()
    {
        level = Random.Range(1, 4).ToString();
    }
    public void GiveValueToState(string value)
    {
        state = value;
    }
    public void GiveValueToStart(string value)
    {
        startTime = value;
    }
    public void GiveValueToEnd(string value)
    {
        endTime = value;
    }
    public void GiveValueToNumber(string value)
    {
        callNumber = value;
    }
    /// <summary>
    /// 实例化一个通话记录对象 挂断时调用
    /// </summary>
    public void CreateItem()
    {
        GameObject itemPrefab = Resources.Load("CallMessageItem") as GameObject;
        GameObject callMessageItem = Instantiate(itemPrefab, content);
        callMessageItem.transform.localPosition = Vector3.zero;
        callMessageItem.transform.localRotation = Quaternion.identity;
        callMessageItem.transform.localScale = Vector3.one;
        callMessageItem.GetComponentsInChildren<Text>()[0].text = direction;
        callMessageItem.GetComponentsInChildren<Text>()[1].text = pointName;
        callMessageItem.GetComponentsInChildren<Text>()[2].text = level;
        callMessageItem.GetComponentsInChildren<Text>()[3].text = state;
        callMessageItem.GetComponentsInChildren<Text>()[4].text = startTime;
        callMessageItem.GetComponentsInChildren<Text>()[5].text = endTime;
        if (callNumber != null)
        {
            callMessageItem.GetComponentsInChildren<Text>()[6].text = callNumber;
        }

    }
    //清除所有通讯记录
    public void ClearItem()
    {
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Moves the highlight, the first row whose Image is enabled, down one row with wraparound:
    /// with 3 rows, row 2 passes to row 0. With no highlight, row 0 gets it.
    /// </summary>
    public void NextItem()
    {
        int current = 0;
        int countNum = content.childCount;
        if (countNum == 0)
        {
            return;
        }
        int i = 0;
        for (i = 0; i < countNum; i++)
        {
            if (content.GetChild(i).GetComponent<Image>().enabled)
            {
                current = i;
                break;
            }
        }
        if (i == countNum)
        {
            content.GetChild(0).GetComponent<Image>().enabled = true;
            return;
        }
        content.GetChild(current).GetComponent<Image>().enabled = false;
        if (current == countNum - 1)
        {
            content.GetChild(0).GetComponent<Image>().enabled = true;
        }
        else
        {
            content.GetChild(current + 1).GetComponent<Image>().enabled = true;
        }
    }
    /// <summary>
    /// Same scheme in the other direction: a highlight on row 0 passes to the last row.
    /// </summary>
    public void PreferItem()
    {
        int current = 0;
        int countNum = content.childCount;
        if (countNum == 0)
        {
            return;
        }
        int i = 0;
        for (i = 0; i < countNum; i++)
        {
            if (content.GetChild(i).GetComponent<Image>().enabled)
            {
                current = i;
                break;
            }
        }
        if (i == countNum)
        {
            content.GetChild(0).GetComponent<Image>().enabled = true;
            return;
        }
        content.GetChild(current).GetComponent<Image>().enabled = false;
        if (current == 0)
        {
            content.GetChild(countNum - 1).GetComponent<Image>().enabled = true;
        }
        else
        {
            content.GetChild(current - 1).GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// Fills the selection panel with one row for each other terminal, showing its point name and
    /// serial. It is blocked during a call or in set mode.
    /// </summary>
    public void Meetting()
    {
        if (isCalling || isSetNumber)
        {
            return;
        }
        FindAllNumber();
        for (int i = 0; i < Snumbers.Count; i++)
        {
            string name = FindName(Snumbers[i]);
            string sn = Snumbers[i];
            CreateSelectItem(name, sn);
        }
        OpenBeCalledPanel();
    }
    /// <summary>
    /// The second Text receives the serial passed in, which CreateMeetting reads back to find the
    /// device type.
    /// </summary>
    public void CreateSelectItem(string _pointName, string _number)
    {
        GameObject itemPrefab = Resources.Load("SelectNumberItem") as GameObject;
        GameObject selectNumberItem = Instantiate(itemPrefab, selectContent);
        selectNumberItem.transform.localPosition = Vector3.zero;
        selectNumberItem.transform.localRotation = Quaternion.identity;
        selectNumberItem.transform.localScale = Vector3.one;
        selectNumberItem.GetComponentsInChildren<Text>()[0].text = _pointName;
        selectNumberItem.GetComponentsInChildren<Text>()[1].text = _number;
    }
    //确认按钮
    public void SureBtn()
    {
        isCalling = true;
        isMeeting = true;
        GiveValueToDir("呼出");
        GiveValueToStart(timeText.GetComponent<Text>().text);
        GiveValueToPoint("会议");
        CreateMeetting();
        CancelBtn();
        numberText.GetComponent<Text>().text = "会议中...";
    }
    //取消按钮
    public void CancelBtn()
    {
        for (int i = 0; i < selectContent.childCount; i++)
        {
            Destroy(selectContent.GetChild(i).gameObject);
        }
        CloseBeCalledPanel();
    }
    /// <summary>
    /// 开始会议
    /// </summary>

    public void CreateMeetting()
    {
        //获取选中的对象，把他添加到会议的列表里，
        List<GameObject> numberItems = new List<GameObject>();
        for (int i = 0; i < selectContent.childCount; i++)
        {
            if (selectContent.GetChild(i).GetComponentInChildren<Toggle>().isOn)
            {
                numberItems.Add(selectContent.GetChild(i).gameObject);
            }
        }

        numberItems.ForEach(ele =>
        {
            string name = ele.GetComponentsInChildren<Text>()[0].text;
            string sn = ele.GetComponentsInChildren<Text>()[1].text;
            string type = FindDeviceType(sn);
            SingletonMonoBehaviour<UIController>.Instance.CreateCallNumberList(type, name, sn);
        });
        SingletonMonoBehaviour<UIController>.Instance.OpenPanelCallNumber();
    }
    /// <summary>
    ///结束会议
    /// </summary>
    public void MeetOver()
    {
        if (!isMeeting)
        {
            return;
        }
        isCalling = false;
        isMeeting = false;
        GiveValueToLevel();
        GiveValueToNumber(string.Empty);
        GiveValueToEnd(timeText.GetComponent<Text>().text);
        GiveValueToState("会议结束");
        CreateItem();
        ClearNumber();
        SingletonMonoBehaviour<UIController>.Instance.ClosePanelCallNumber();
        DeleteCamera();
    }
    /// <summary>
    /// 重置按钮
    /// </summary>
    public void ReSetBtn()
    {
        isCalling = false;
        isSetNumber = false;
        isMeeting = false;
        isWaiting = false;
        ClearNumber();
        SingletonMonoBehaviour<UIController>.Instance.ClosePanelCallNumber();
        DeleteCamera();
    }

}
