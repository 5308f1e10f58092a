/*
 * Runs one simulated pad terminal's phone UI. Digit keys build a number in numberText, and
 * dialling resolves that number through VRController's device lists to a scene object with its own
 * CallofMeeting. The two instances then open each other's panels, ring sound and call timers
 * through their caller fields. The flags isCalling, isSetNumber, isMeeting and isWarning gate most
 * button handlers, so a press only acts in the mode it belongs to. Finished calls, meetings,
 * alarms and dispatch messages are staged in the record fields, written as rows under content, and
 * browsed, selected and printed by NextItem, PreferItem and Copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Both ends of a point-to-point call run this component, and each one's caller field points at the
/// other end's GameObject. Methods reach into the peer's panels, flags and coroutines through that
/// field, so its panel references must be assigned on every instance that can be dialled.
/// </summary>
public class CallofMeeting : MonoBehaviour
{
    //定义呼叫转移面板
    public Transform WaitcallingPanel;
    //呼叫号码文本
    public Transform numberText;
    //呼叫显示文本
    public Transform showText;
    //日期文本
    public Transform dateText;
    //星期文本
    public Transform weekText;
    //时间文本
    public Transform timeText;
    //等待呼出面板
    public Transform waitCallPanel;
    //被呼种面板
    public Transform beCalledPanel;
    //呼出面板
    public Transform callingPanel;
    //会场呼文本
    [Space(12)]
    public Transform meetingNumberText;
    //点位文本
    public Transform meetingPointText;
    //报警面板
    [Space(12)]
    public Transform warningPanel;
    //调度面板
    public Transform messagePanel;
    //自检面板
    public Transform checkSelfPanel;
    //点到点面板
    public Transform pointToPoint;
    //拨打面板
    public Transform callSelectPanel;
    //是否是等待呼出
    public bool isWaiting;
    //是否在呼叫中
    public bool isCalling;

    //是否在设置号码
    public bool isSetNumber;
    //是否是会议
    public bool isMeeting;
    //是否是报警或调度
    public bool isWarning;
    //被呼叫者
    public GameObject caller;
    //是否接收到指令
    public bool isWaitingForCMD;
    /// <summary>
    /// Scratch values written by both timer coroutines on each frame. Only the call timer shows
    /// them, as hh:mm:ss.
    /// </summary>
    private int hour;//时、分、秒、毫秒
    private int minute;
    private int second;
    private int millisecond;
    /// <summary>
    /// Seconds elapsed for whichever timer coroutine is running. Callers reset it to 0 before
    /// starting a timer, and a peer may reset it from outside too.
    /// </summary>
    public float timeSpend;//计时
    /// <summary>
    /// Cleared whenever the be-called panel closes.
    /// </summary>
    public List<string> numbers = new List<string>();
    /// <summary>
    /// Rebuilt by FindAllNumber as the list of other pad terminals that can be invited to a
    /// meeting.
    /// </summary>
    public List<String> Snumbers = new List<string>();
    public List<string> message = new List<string>();
    /// <summary>
    /// Parent of the record rows; its child count sets the next row's index.
    /// </summary>
    public Transform content;//content的transform
    /// <summary>
    /// Parent of the meeting invitation rows made by CreateSelectItem and destroyed by CancelBtn.
    /// </summary>
    public Transform selectContent;//content的transform

    /// <summary>
    /// Fields 73 to 77 hold one pending record row. The GiveValueTo methods fill them piece by
    /// piece, and CreateItem copies all five into a new row, so any field that is not refreshed
    /// carries over from the previous record.
    /// </summary>
    public string index;//序号
    public string pointName;//点位名
    public string level;//级别
    public string startTime;//起始时间
    public string contentText;//通信内容
    /// <summary>
    /// Shown on the peer's meeting image by MeettingCall, while thisCall is shown on this
    /// instance's own image.
    /// </summary>
    public Texture call;//呼叫图
    public Texture thisCall;//响铃图

    /// <summary>
    /// The in-call panel; MeettingCall opens it and CloseMeettingPanel hides it.
    /// </summary>
    public Transform meeting;
    public Transform selectPanel;
    public Transform meetingConferience;

    // Use this for initialization
    void Start()
    {
    }


    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// 打开通信面板
    /// </summary>
    public void OpenWaitCallPanel()
    {
        waitCallPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 打开等待呼叫中，面板
    /// </summary>
    public void OpenWaitCallingPanel()
    {
        WaitcallingPanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// 关闭等待呼叫
    /// </summary>
    public void CloseWaitCallingPanel()
    {
        // Also clears this end's isCalling and tells the peer to stop ringing. AccectCall relies
        // on this and sets both flags back to true afterwards.
        WaitcallingPanel.gameObject.SetActive(false);
        isCalling = false;
        if(caller != null)
        {
            // The peer's be-called panel closes, which also empties its numbers list.
            caller.GetComponent<CallofMeeting>().CloseBeCalledPanel();
            caller.GetComponent<CallofMeeting>().isCalling = false;
        }
    }
    /// <summary>
    /// 声明方法关闭面板
    /// </summary>
    public void CloseWaitCallPanel()
    {
        waitCallPanel.gameObject.SetActive(false);
    }
    #region 被叫面板
    ///<summary>
    /// 被呼叫面板(打开)
    ///</summary>
    public void OpenBeCalledPanel()
    {
        // Ringing also opens the point-to-point panel, so the call UI is visible even if it was
        // closed.
        pointToPoint.gameObject.SetActive(true);
        beCalledPanel.gameObject.SetActive(true);
        
    }

    ///<summary>
    /// 被呼叫面板(关闭)
    ///</summary>
    public void CloseBeCalledPanel()
    {
        numbers.Clear();
        beCalledPanel.gameObject.SetActive(false);
    }
    #endregion

    #region 呼出面板
    ///<summary>
    /// 呼叫面板(打开)
    ///</summary>
    public void OpenCallingPanel()
    {
        // No dial pad while a call is up or while the number is being set.
        if (isCalling || isSetNumber)
        {
            return;
        }
        callingPanel.gameObject.SetActive(true);
    }


    ///<summary>
    /// 呼叫面板(关闭)
    ///</summary>
    public void CloseCallingPanel()
    {
        callingPanel.gameObject.SetActive(false);
        // Closing also discards any pending meeting invitation rows and hides the be-called panel.
        CancelBtn();
    }
    #endregion
    ///<summary>
    /// 取消自检
    ///</summary>
    public void closeCheckSelfPanel()
    {
        checkSelfPanel.gameObject.SetActive(false);
    }

    ///<summary>
    /// 打开报警面板
    ///</summary>
    public void OpenWarningPanel()
    {
        // While isWarning is true, ShowWarningOne, ShowWarningTwo, ShowWarningThree and
        // ShowMessage ignore presses, so only one alarm or dispatch message is open at a time.
        isWarning = true;
        warningPanel.gameObject.SetActive(true);
    }

    ///<summary>
    /// 关闭报警面板
    ///</summary>
    public void CloseWarningPanel()
    {
        isWarning = false;
        warningPanel.gameObject.SetActive(false);
    }

    ///<summary>
    /// 打开调度面板
    ///</summary>
    public void OpenMessagePanel()
    {
        // Shares the isWarning flag with the alarm panel, so dispatch and alarm messages block
        // each other.
        isWarning = true;
        messagePanel.gameObject.SetActive(true);
    }

    ///<summary>
    /// 关闭调度面板
    ///</summary>
    public void CloseMessagePanel()
    {
        isWarning = false;
        messagePanel.gameObject.SetActive(false);
    }
    #region 输入号码
    /// <summary>
    /// 点击输入号码1
    /// </summary>
    public void InputNumberOne()
    {
        // Each digit, star and hash key appends one character to the dial text unless a call is
        // active, when the number is locked.
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "1";
    }
    /// <summary>
    /// 点击输入号码2
    /// </summary>
    public void InputNumberTwo()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "2";
    }
    /// <summary>
    /// 点击输入号码3
    /// </summary>
    public void InputNumberThree()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "3";
    }
    /// <summary>
    /// 点击输入号码4
    /// </summary>
    public void InputNumberFour()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "4";
    }
    /// <summary>
    /// 点击输入号码5
    /// </summary>
    public void InputNumberFive()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "5";
    }
    /// <summary>
    /// 点击输入号码6
    /// </summary>
    public void InputNumberSix()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "6";
    }
    /// <summary>
    /// 点击输入号码7
    /// </summary>
    public void InputNumberSeven()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "7";
    }
    /// <summary>
    /// 点击输入号码8
    /// </summary>
    public void InputNumberEight()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "8";
    }
    /// <summary>
    /// 点击输入号码9
    /// </summary>
    public void InputNumberNine()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "9";
    }
    /// <summary>
    /// 点击输入号码0
    /// </summary>
    public void InputNumberZero()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "0";
    }
    /// <summary>
    /// 点击输入*号
    /// </summary>
    public void InputStar()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "*";
    }
    /// <summary>
    /// 点击输入#号
    /// </summary>
    public void InputHashSign()
    {
        if (isCalling)
        {
            return;
        }
        numberText.GetComponent<Text>().text += "#";
    }
    /// <summary>
    /// 点击拨打按钮
    /// </summary>
    public void CallNumberAndWait()
    {
        // An empty dial text does nothing, which also covers a saved-number slot that was left
        // empty.
        if (numberText.GetComponent<Text>().text.Length == 0)
        {//判断呼叫号码是否为空
            return;
        }
        if (isCalling)
        {
            return;
        }
        // This device's own number is the ip recorded for its serial in the device lists. The
        // callee shows it as the incoming number.
        string selfIP = FindIP(gameObject.GetComponent<AttachBase>().sNumber);

        string dialledNumber = numberText.GetComponent<Text>().text;
        // The record's start time is taken from the clock text at the moment of dialling. StopCall
        // later writes the row with this start time.
        GiveValueToNumber(numberText.GetComponent<Text>().text);
        GiveValueToStart(timeText.GetComponent<Text>().text);
        OpenWaitCallingPanel();
        // Starts the 60 second command timeout. ExecuteCommond clears isWaitingForCMD, which ends
        // that wait on its next frame.
        StartCoroutine(WaitCommond());
        // When linked, the call request goes out as JSON over UDP and this method returns without
        // resolving the callee locally. The reply then has 60 seconds before WaitCommond shows the
        // timeout message.
        if (VRController.Linking)
        {
            string ownSn = gameObject.GetComponent<AttachBase>().sNumber;
            string dialledSn = FindSN(numberText.GetComponent<Text>().text);
            // The cmdCall.txt template gives the base JSON object. Only the four keys set below
            // are overwritten, and ownSn and dialledNumber fill the start and end fields.
            string cmd = DataHelper.ReadDoc("cmd/cmdCall.txt");
            JsonData jsonData = JsonMapper.ToObject(cmd);
            jsonData["connection_type"] = "ping:pc-pc";
            jsonData["start_SN"] = ownSn;
            jsonData["end_param"] = dialledNumber;
            jsonData["bak_up"] = "meet";
            string result = JsonMapper.ToJson(jsonData);
            SingletonMonoBehaviour<VRController>.Instance.udpSend1.sendString(result);

            return;
        }
        else
        {
            // Offline mode looks the dialled text up as an ip in the device lists. Example: typing
            // 1001 finds the serial of whichever cabinet or device has ip "1001", or null if none
            // has it.
            string calleeSn =FindSN(numberText.GetComponent<Text>().text);
            if (calleeSn == null)
            {
                CallFail("对方是空号");
                pointName = null;
            }
            else
            {
                ExecuteCommond(calleeSn, selfIP, true);
            }
        }

    }
    /// <summary>
    /// Counts real time in frame steps for 60 seconds, then marks the wait as failed unless
    /// isWaitingForCMD was cleared first.
    /// </summary>
    IEnumerator WaitCommond()
    {

        isWaitingForCMD = true;
        float time = 0;
        while (time<60.0f)
        {
            if (!isWaitingForCMD)
            {
                yield break;
            }

            // Formats the remaining whole seconds, for example 60 - 12.7 rounds down to "47s"; the
            // string is not shown anywhere.
            string text = Mathf.FloorToInt(60.0f - time) + "s";


            time += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        isWaitingForCMD = false;
        CallFail("指令超时");
    }
    /// <summary>
    /// Resolves a callee serial to a GameObject and hands it to ConnectCaller. If a pad with that
    /// serial exists in the scene, it is used directly. If not, and the device lists say the serial
    /// is a pad, a pad copy is built under a new camera. Any other type, or an unknown serial, ends
    /// the call attempt silently.
    /// </summary>
    public void ExecuteCommond(string calleeSn, string IP, bool isLink)
    {
        // Clearing this flag stops the WaitCommond timeout, whichever branch follows.
        isWaitingForCMD = false;
        AttachBase[] devices = GameObject.FindObjectsOfType<AttachBase>();
        GameObject callee = null;
        string dialledNumber = numberText.GetComponent<Text>().text;
        for (int i = 0; i < devices.Length; i++)
        {
            // Both the serial and the view's DeviceType must match. A matching serial on another
            // device type falls through to the device-list lookup below.
            if (devices[i].sNumber == calleeSn && devices[i].transform.GetComponent<DeviceItemView_prefab>().data.DeviceType == "terminal_05_pad")
            {
                callee = devices[i].gameObject;
                ConnectCaller(callee, IP, isLink);
                return;
            }
        }
        string deviceType = FindDeviceType(calleeSn);
        if (string.IsNullOrEmpty(deviceType))
        {
            return;
        }
        if (deviceType == "terminal_05_pad")
        {
            GameObject cameraPrefab = Resources.Load("OtherCamera") as GameObject;
            GameObject cameraOut = GameObject.Instantiate(cameraPrefab);
            // The camera sits at 1000,1000,1000, apart from the scene. Its depth of 100 draws it
            // over cameras with lower depth, and its viewport rect starting at 0.55,0.55 with size
            // 0.45 fills the upper-right part of the screen, from 55% to 100% of width and height.
            cameraOut.transform.position = new Vector3(1000, 1000, 1000);
            cameraOut.GetComponent<Camera>().depth = 100;
            cameraOut.GetComponent<Camera>().rect = new Rect(0.55f, 0.55f, 0.45f, 0.45f);
            GameObject padPrefab = Resources.Load("Copy_terminal_09_PAD") as GameObject;
            GameObject pad = GameObject.Instantiate(padPrefab);
            pad.transform.parent = cameraOut.transform;
            // The pad is parented to the camera at a fixed offset and tilted 45 degrees, so the
            // camera sees its screen. Its canvas is pointed at this camera so that UI events on it
            // use it.
            pad.transform.localPosition = new Vector3(0.018f, 0f, 0.123f);
            pad.transform.localRotation = Quaternion.Euler(45, 180, 0);
            pad.transform.GetChild(0).GetComponentInChildren<Canvas>().worldCamera = cameraOut.GetComponent<Camera>();
            callee = pad.gameObject;
            ConnectCaller(callee, IP, isLink);
            return;
        }
        return;
    }
    /// <summary>
    /// FindDeviceType, FindIP, FindSN, FindPointName and FindName share one search. Every scene's
    /// cabinets are scanned and any match overwrites the result, so the last match wins. A scene's
    /// devices are scanned only while nothing has been found yet. Example: if scene A's cabinet and
    /// scene B's device both match, the result is A's value, because B's devices are skipped once
    /// the result is set. An unknown key returns null.
    /// </summary>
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
    public string FindIP(string sn)
    {
        string IP = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {

            ele.cabinets.ForEach(ca =>
            {
                if (ca.sNumber == sn)
                {
                    IP = ca.ip;
                }
            });
            if (IP == null)
            {
                ele.devices.ForEach(de =>
                {
                    if (de.sNumber == sn)
                    {
                        IP = de.ip;
                    }
                });
            }

        });
        return IP;
    }
    /// <summary>
    /// Maps a dial number to a serial by comparing it with the ip field, which acts as the number
    /// throughout this class.
    /// </summary>
    public string FindSN(string IP)
    {
        string sn = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {

            ele.cabinets.ForEach(ca =>
            {
                if (ca.ip == IP)
                {
                    sn = ca.sNumber;
                }
            });
            if (sn == null)
            {
                ele.devices.ForEach(de =>
                {
                    if (de.ip == IP)
                    {
                        sn = de.sNumber;
                    }
                });
            }

        });
        return sn;
    }
    /// <summary>
    /// For cabinets the key is compared with ip, but for devices it is compared with callNumber. A
    /// device is therefore only named when its callNumber equals the dial text.
    /// </summary>
    public string FindPointName(string IP)
    {
        string name = null;
        SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.ForEach(ele =>
        {
            ele.cabinets.ForEach(ca =>
            {
                if (ca.ip == IP)
                {
                    name = ca.pointName;
                }
            });
            if (name == null)
            {
                ele.devices.ForEach(de =>
                {
                    if (de.callNumber == IP)
                    {
                        name = de.pointName;
                    }
                });
            }

        });
        return name;
    }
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
    /// Sets this end's caller to the callee before checking whether the callee is busy. The
    /// callee's caller is only set back to this end when it is idle, so a busy callee keeps its
    /// current peer. If isLink is false, the call fails and any extra camera is removed.
    /// </summary>
    public void ConnectCaller(GameObject callee, string ownNumber, bool isLink)
    {
        if (isLink)
        {
            GiveValueToPoint(FindPointName(numberText.GetComponent<Text>().text));
            caller = callee.gameObject;
            if (caller.GetComponent<CallofMeeting>() != null)
            {
                // This assignment has to come before BeCalled, so the callee's later accept or
                // refuse can reach this end.
                if (!caller.GetComponent<CallofMeeting>().isCalling) caller.GetComponent<CallofMeeting>().caller = gameObject;

                if (caller.GetComponent<CallofMeeting>().isCalling)
                {
                    CallFail("您拨打的号码正在通话中");
                }
                else
                {
                    // The ring loop plays on the caller's side. AccectCall, RefuseCall and
                    // StopCall are the methods that stop it.
                    SingletonMonoBehaviour<MySoundManager>.Instance.PlaySoundLoop(SingletonMonoBehaviour<MySoundManager>.Instance.callClip);
                    caller.GetComponent<CallofMeeting>().BeCalled(ownNumber);
                }

            }
        }

        else
        {
            pointName = null;
            DeleteCamera();
            CallFail("您拨打的号码不存在");

        }
    }
    public void DeleteCamera()
    {
        // Destroys every object tagged OtherCamera, which takes any pad parented to it along with
        // it. This runs at the end of every call, meeting or reset.
        GameObject[] cams = GameObject.FindGameObjectsWithTag("OtherCamera");
        if (cams != null)
        {
            for (int i = 0; i < cams.Length; i++)
            {

                Destroy(cams[i]);
            }
        }
    }

    /// <summary>
    /// 退格删减键
    /// </summary>
    public void BackSpace()
    {
        if (isCalling)
        {
            return;
        }
        string number = numberText.GetComponent<Text>().text;
        if (number.Length != 0)
        {
            // Drops the last character, for example "123" becomes "12"; with an empty text nothing
            // happens.
            numberText.GetComponent<Text>().text = number.Remove(number.Length - 1);//删除删减号码
        }
    }

    /// <summary>
    /// 清除拨号文本
    /// </summary>
    public void ClearNumber()
    {
        // Clears both the dial number and the status line. Since the status line also holds the
        // call timer, this resets what StopCall checks for a colon.
        numberText.GetComponent<Text>().text = string.Empty;
        showText.GetComponent<Text>().text = string.Empty;
    }
    #endregion
    /// <summary>
    /// 被呼叫(调用被呼叫方法时传入number)
    /// </summary>
    public void BeCalled(string number)
    {
        // The incoming number is looked up as a point name for the record, and the start time is
        // stamped when the call arrives.
        GiveValueToPoint(FindPointName(number));//调度记录写入点位
        GiveValueToStart(timeText.GetComponent<Text>().text);
        // isCalling is set while ringing, so AccectCall's guard passes and digit keys are locked
        // on the callee.
        isCalling = true;
        OpenBeCalledPanel();//调用被呼叫面板
        numberText.GetComponent<Text>().text = number;//呼叫文本等于传入号码
        showText.GetComponent<Text>().text = "来电中";
    }
    /// <summary>
    /// 等待呼叫
    /// </summary>
    public void WaitCalling(string number)
    {
        // Expects at least two Text children on waitCallPanel. The first shows the number and the
        // second shows the dialling status.
        waitCallPanel.GetComponentsInChildren<Text>()[0].text = number;//输入值
        timeSpend = 0;//重置计时器
        StartCoroutine(TimeCalculate(waitCallPanel.GetComponentsInChildren<Text>()[1]));//调用计时器方法
    }
    /// <summary>
    /// 计时器(未接听计时器)
    /// </summary>
    public IEnumerator TimeCalculate(Text text)
    {
        while (true)
        {
            timeSpend += Time.deltaTime;//通话计时器
            // Splits seconds into parts, for example 3725.4 gives hour 1, minute 2, second 5 and
            // millisecond 400.
            hour = (int)(timeSpend / 3600);
            minute = (int)((timeSpend - hour * 3600) / 60);
            second = (int)(timeSpend - hour * 3600 - minute * 60);
            millisecond = (int)((timeSpend - (int)timeSpend) * 1000);
            text.text = "正在拨号";
            if (minute >= 1)
            {
                text.text = "您拨打的电话无人接听";
                yield break;//跳出协程并和上一个协程没有关系
            }
            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// 计时器
    /// </summary>
    public IEnumerator TimeCalculateForCalling(Text text)
    {
        while (true)
        {
            timeSpend += Time.deltaTime;//通话计时器
            hour = (int)(timeSpend / 3600);
            minute = (int)((timeSpend - hour * 3600) / 60);
            second = (int)(timeSpend - hour * 3600 - minute * 60);
            millisecond = (int)((timeSpend - (int)timeSpend) * 1000);
            // Shows the elapsed time as zero-padded hh:mm:ss, for example "01:02:05". The colon in
            // this text is what StopCall uses to tell an answered call.
            text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hangs up from either end. Outside a call it does nothing, and during a meeting it ends the
    /// meeting instead. Otherwise it writes a record row, stops the ring sound and this end's
    /// coroutines, clears the dial, and shuts down the peer's waiting panel, timers and call panel.
    /// </summary>
    public void StopCall()
    {
        if (!isCalling || isMeeting)
        {
            if (isMeeting)
            {
                MeetOver();
            }
            return;
        }
        CloseMeettingPanel();
        ClosePointToPoint();
        GiveValueToIndex();
        GiveValueToLevel();
        // The timer text only contains a colon after the call was accepted, so the row reads as
        // ended if it was answered and as unanswered if not.
        GiveValueToContent(showText.GetComponent<Text>().text.Contains(":") ? "通话结束" : "未应答");
        CreateItem();
        SingletonMonoBehaviour<MySoundManager>.Instance.StopPlayLoop();
        isCalling = false;
        // Stops this end's timers and any pending WaitCommond, so a late timeout cannot overwrite
        // the cleared status.
        StopAllCoroutines();
        ClearNumber();
        if (caller != null && caller.GetComponent<CallofMeeting>() != null)
        {
            caller.GetComponent<CallofMeeting>().CloseWaitCallingPanel();
            caller.GetComponent<CallofMeeting>().StopForCaller();
        }
        DeleteCamera();
    }

    /// <summary>
    /// The peer-side half of a hang-up: it ends the timers and clears the call state without
    /// writing a record, so only the side that hung up logs the call.
    /// </summary>
    public void StopForCaller()
    {
        isCalling = false;
        StopAllCoroutines();
        ClearNumber();
        CloseMeettingPanel();
    }

    public void CloseMeettingPanel()
    {
        meeting.gameObject.SetActive(false);
    }

    /// <summary>
    /// Run on the called end. It resets itself, hides the ring and dial panels, and gives the
    /// calling end a busy message after stopping its timers.
    /// </summary>
    public void RefuseCall()
    {
        StopForCaller();
        CloseBeCalledPanel();
        callSelectPanel.gameObject.SetActive(false);
        
        if (caller != null && caller.GetComponent<CallofMeeting>() != null)
        {
            SingletonMonoBehaviour<MySoundManager>.Instance.StopPlayLoop();
            caller.GetComponent<CallofMeeting>().CloseWaitCallingPanel();
            caller.GetComponent<CallofMeeting>().StopAllCoroutines();
            caller.GetComponent<CallofMeeting>().timeSpend = 0;
            caller.GetComponent<CallofMeeting>().CallFail("对方正在通话中");

        }
        DeleteCamera();
    }

    /// <summary>
    /// Run on the called end. It only works while a peer is set and the call is still ringing. Both
    /// ends get their waiting timers stopped, timeSpend reset to 0, the meeting panel opened and an
    /// hh:mm:ss call timer started.
    /// </summary>
    public void AccectCall()
    {
        if (caller == null || !isCalling)
        {
            return;
        }
        // CloseWaitCallingPanel clears isCalling here and on the peer, so both flags are set back
        // to true afterwards.
        CloseWaitCallingPanel();
        CloseBeCalledPanel();
        SingletonMonoBehaviour<MySoundManager>.Instance.StopPlayLoop();
        // Stops the no-answer timer before the call timer starts on the shared timeSpend, so two
        // coroutines never add to it at once.
        StopAllCoroutines();
        timeSpend = 0;
        StartCoroutine(TimeCalculateForCalling(showText.GetComponent<Text>()));
        MeettingCall();
        isCalling = true;
        if (caller.GetComponent<CallofMeeting>() != null)
        {
            caller.GetComponent<CallofMeeting>().isCalling = true;
            caller.GetComponent<CallofMeeting>().StopAllCoroutines();
            caller.GetComponent<CallofMeeting>().timeSpend = 0;
            caller.GetComponent<CallofMeeting>().MeettingCall();
            caller.GetComponent<CallofMeeting>().StartCoroutine(caller.GetComponent<CallofMeeting>().TimeCalculateForCalling(caller.GetComponent<CallofMeeting>().showText.GetComponent<Text>()));
        }
    }

    /// <summary>
    /// Opens this end's call panel. When a peer exists, the peer's image gets this instance's call
    /// texture and this end's image gets thisCall.
    /// </summary>
    public void MeettingCall()
    {
        meeting.gameObject.SetActive(true);
        if (caller != null && caller.GetComponent<CallofMeeting>() != null)
        {
            caller.GetComponent<CallofMeeting>().meeting.GetComponent<RawImage>().texture = call;
            GetComponent<CallofMeeting>().meeting.GetComponent<RawImage>().texture = thisCall;
        }
    }
    /// <summary>
    /// 呼叫失败
    /// </summary>
    public void CallFail(string warning)
    {
        showText.GetComponent<Text>().text = warning;
    }

    /// <summary>
    /// In set mode, stores the typed number as this device's ip in listCabinet, unless another
    /// entry already uses it. The map title text becomes the point name. Outside set mode it only
    /// clears the dial. Either way it raises VRController.DevicesChanged.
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
            // Rejects duplicates by searching the device lists, for example typing 1001 fails if
            // any cabinet or device already has ip "1001".
            if (FindSN(number) != null)
            {
                CallFail("号码已存在");
                return;
            }
            SingletonMonoBehaviour<VRController>.Instance.listCabinet.ForEach(ele =>
            {
                if (ele.sNumber == this.GetComponent<AttachBase>().sNumber)
                {
                    ele.ip = number;
                    // GameObject.Find returns null when this path is missing, so this lookup
                    // expects the map title to exist while set mode is saving.
                    GameObject mapTitle =  GameObject.Find("Controllers/UIRoot/MapTitle/Text");
                    string text = mapTitle.GetComponentInChildren<Text>().text;
                    if (text != null) 
                    { 
                        ele.pointName = text; 
                    }
                    

                }
            });
        }
        ExitSetMode();
        VRController.DevicesChanged = true;
    }

    /// <summary>
    /// In set mode the typed number, which may be empty, goes into saved slot index. Values 1 to 7
    /// pick a slot and any other value stores nothing, but set mode still ends. Outside set mode
    /// the key dials that slot instead.
    /// </summary>
    public void UpdateSaveNumber(int index)
    {
        string number = numberText.GetComponent<Text>().text;
        if (isSetNumber)
        {
            SingletonMonoBehaviour<VRController>.Instance.listCabinet.ForEach(ele =>
            {
                if (ele.sNumber == this.GetComponent<AttachBase>().sNumber)
                {
                    switch (index)
                    {
                        case 1: ele.saveNumber1 = number; break;
                        case 2: ele.saveNumber2 = number; break;
                        case 3: ele.saveNumber3 = number; break;
                        case 4: ele.saveNumber4 = number; break;
                        case 5: ele.saveNumber5 = number; break;
                        case 6: ele.saveNumber6 = number; break;
                        case 7: ele.saveNumber7 = number; break;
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
    /// Loads saved slot index for this device into the dial text and dials it. With no matching
    /// cabinet or an index outside 1 to 7, number stays empty and CallNumberAndWait returns on the
    /// empty text.
    /// </summary>
    public void CallSaveNumber(int index)
    {
        string number = string.Empty;
        SingletonMonoBehaviour<VRController>.Instance.listCabinet.ForEach(ele =>
        {
            if (ele.sNumber == this.GetComponent<AttachBase>().sNumber)
            {
                switch (index)
                {
                    case 1: number = ele.saveNumber1; break;
                    case 2: number = ele.saveNumber2; break;
                    case 3: number = ele.saveNumber3; break;
                    case 4: number = ele.saveNumber4; break;
                    case 5: number = ele.saveNumber5; break;
                    case 6: number = ele.saveNumber6; break;
                    case 7: number = ele.saveNumber7; break;
                }

            }
        });
        // Only a null slot stops here. An empty string still overwrites the dial text before the
        // dial is refused.
        if (number == null)
        {
            return;
        }
        numberText.GetComponent<Text>().text = number;
        CallNumberAndWait();

    }



    /// <summary>
    /// Entering set mode clears the dial so the number typed next is the one UpdateSelfNumber or
    /// UpdateSaveNumber stores. It is refused during a call.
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
    /// Only cabinets are listed, not devices. Entries with an empty serial, this device's own
    /// serial, or a type not containing the pad type are skipped. Serials in several scenes are
    /// added once per scene.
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
                    if (ca.sNumber != gameObject.GetComponent<AttachBase>().sNumber)
                    {
                        if (ca.deviceType.Contains("terminal_05_pad"))
                        {
                            Snumbers.Add(ca.sNumber);
                        }
                    }
                }

            });
            
        });
    }
    /// <summary>
    /// Shows this device's own number, which is its ip, in the dial text. It is refused during a
    /// call or in set mode.
    /// </summary>
    public void ShowNumber()
    {
        if (isCalling)
        {
            return;
        }
        if (isSetNumber)
        {
            return;
        }
        string sn = gameObject.GetComponent<AttachBase>().sNumber;
        string ip = FindIP(sn);
        if (ip == null)
        {
            CallFail("没有设置自身号码");
            return;
        }
        numberText.GetComponent<Text>().text = ip;
        CallFail("本机号码");
    }

    #region 调度呼叫
    /// <summary>
    /// 获取序号
    /// </summary>
    public void GiveValueToIndex()
    {
        // The row number is one more than the rows already shown, so 4 existing rows give "5".
        // Rows destroyed in the same frame still count, because Destroy only takes effect at the
        // end of the frame.
        index = (content.childCount + 1).ToString();
    }

    /// <summary>
    /// 获取点位名
    /// </summary>
    /// <param name="value"></param>
    public void GiveValueToPoint(string value)
    {
        pointName = value;
    }

    /// <summary>
    /// 获取通信等级
    /// </summary>
    public void GiveValueToLevel()
    {
        // Random.Range with int bounds excludes the upper bound, so the level is "1", "2" or "3".
        level = UnityEngine.Random.Range(1, 4).ToString();
    }

    /// <summary>
    /// 获取通信状态
    /// </summary>
    /// <param name="value"></param>
    public void GiveValueToState(string value)
    {
    }

    /// <summary>
    /// 获取开始通信时间
    /// </summary>
    /// <param name="value"></param>
    public void GiveValueToStart(string value)
    {
        startTime = value;
    }

    /// <summary>
    /// 获取结束通信时间
    /// </summary>
    /// <param name="value"></param>
    public void GiveValueToEnd(string value)
    {
    }

    /// <summary>
    /// 获取呼叫号码
    /// </summary>
    /// <param name="value"></param>
    public void GiveValueToNumber(string value)
    {
    }

    /// <summary>
    /// 获取通信内容
    /// </summary>
    /// <param name="value"></param>
    public void GiveValueToContent(string value)
    {
        contentText = value;
    }

    /// <summary>
    /// 创建条目
    /// </summary>
    public void CreateItem()
    {

        // Expects the CIRMessageItem prefab to have at least five Text children. They are filled
        // in hierarchy order with index, point name, level, start time and content.
        GameObject itemPrefab = Resources.Load("CIRMessageItem") as GameObject;
        GameObject item = GameObject.Instantiate(itemPrefab, content);
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
        item.transform.localScale = Vector3.one;
        item.GetComponentsInChildren<Text>()[0].text = index;//序号
        item.GetComponentsInChildren<Text>()[1].text = pointName;//点位值
        item.GetComponentsInChildren<Text>()[2].text = level;//级别
        item.GetComponentsInChildren<Text>()[3].text = startTime;//开始时间
        item.GetComponentsInChildren<Text>()[4].text = contentText;//内容
    }

    /// <summary>
    /// 清除条目
    /// </summary>
    public void ClearItem()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
        // and every row is reached.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 下一条目
    /// </summary>
    public void NextItem()
    {
        int selectIndex = 0;
        int childCount = content.childCount;
        if (childCount == 0)
        {
            return;
        }
        int j = 0;
        for (; j < childCount; j++)
        {
            if (content.GetChild(j).GetComponent<Image>().enabled)
            {
                selectIndex = j;
                break;
            }
        }
        if (j == childCount)
        {
            content.GetChild((0)).GetComponent<Image>().enabled = true;
            return;
        }
        content.GetChild((selectIndex)).GetComponent<Image>().enabled = false;
        if (selectIndex == childCount - 1)
        {
            content.GetChild((0)).GetComponent<Image>().enabled = true;
        }
        else
        {
            content.GetChild((selectIndex + 1)).GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// 上一条目
    /// </summary>
    public void PreferItem()
    {
        int selectIndex = 0;
        int childCount = content.childCount;
        if (childCount == 0)
        {
            return;
        }
        int i = 0;
        for (; i < childCount; i++)
        {
            if (content.GetChild(i).GetComponent<Image>().enabled)
            {
                selectIndex = i;
                break;
            }
        }
        if (i == childCount)
        {
            content.GetChild((0)).GetComponent<Image>().enabled = true;
            return;
        }
        content.GetChild((selectIndex)).GetComponent<Image>().enabled = false;
        if (selectIndex == 0)
        {
            content.GetChild((childCount - 1)).GetComponent<Image>().enabled = true;
        }
        else
        {
            content.GetChild((selectIndex - 1)).GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// 会议
    /// </summary>
    public void Meetting()
    {
        if (isCalling)
        {
            return;
        }
        if (isSetNumber)
        {
            return;
        }
        FindAllNumber();
        for(int i=0;i<Snumbers.Count; i++) {
            string name = FindName(Snumbers[i]);
            string sn = Snumbers[i];
            CreateSelectItem(name, sn);
        }
        OpenSelectCallPanel();
    }

    public void OpenSelectCallPanel()
    {
        selectPanel.gameObject.SetActive(true);
    }

    public void CreateSelectItem(string _pointName, string _number)
    {
        GameObject itemPrefab = Resources.Load("PADSelectItem") as GameObject;
        GameObject item = GameObject.Instantiate(itemPrefab, selectContent);
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
        item.transform.localScale = Vector3.one;
        item.GetComponentsInChildren<Text>()[0].text = _pointName;//点位名
        item.GetComponentsInChildren<Text>()[1].text = _number;//号码
    }

    /// <summary>
    /// Starts the meeting. The record start, point and content are staged for MeetOver.
    /// CreateMeetting reads the toggles before CancelBtn destroys the rows, and swapping those two
    /// calls would invite no one.
    /// </summary>
    public void SureBtn()
    {
        isCalling = true;
        isMeeting = true;
        GiveValueToStart(timeText.GetComponent<Text>().text);
        GiveValueToPoint("会议");
        GiveValueToContent("会议结束");
        MeettingCall();
        CreateMeetting();
        CancelBtn();
        numberText.GetComponent<Text>().text = "会议中...";
    }
    public void CancelBtn()
    {
        ReturnMainPanel();
        // Destroy is deferred, so the loop sees a fixed childCount. The rows are still present,
        // unchecked, until the end of the frame.
        for (int i = 0; i < selectContent.childCount; i++)
        {
            Destroy(selectContent.GetChild(i).gameObject);
        }
        CloseBeCalledPanel();
    }

    /// <summary>
    /// Collects rows whose toggle is on, passes each one's name, serial and looked-up device type
    /// to UIController's call number list, then opens that list.
    /// </summary>
    public void CreateMeetting()
    {
        List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < selectContent.childCount; i++)
        {
            if (selectContent.GetChild(i).GetComponentInChildren<Toggle>().isOn)
            {
                objs.Add(selectContent.GetChild(i).gameObject);
            }
        }
        objs.ForEach(ele =>
        {
            string name = ele.GetComponentsInChildren<Text>()[0].text;
            string sn = ele.GetComponentsInChildren<Text>()[1].text;
            string deviceType = FindDeviceType(sn);

            SingletonMonoBehaviour<UIController>.Instance.CreateCallNumberList(deviceType, name, sn);
        });

        SingletonMonoBehaviour<UIController>.Instance.OpenPanelCallNumber();
        selectPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends a meeting and writes its record row with the start time, point and content staged in
    /// SureBtn, plus a new index and level. Both isCalling and isMeeting are cleared, and the
    /// meeting UI and extra cameras are removed.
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
        GiveValueToState("会议结束");
        GiveValueToIndex();
        CreateItem();
        ClearNumber();
        print("ClearNumber");
        CloseMeettingPanel();
        SingletonMonoBehaviour<UIController>.Instance.ClosePanelCallNumber();
        DeleteCamera();
    }


    /// <summary>
    /// Hides the meeting conference panel.
    /// </summary>
    public void ReturnMainPanel()
    {
        meetingConferience.gameObject.SetActive(false);
    }

    #endregion
    #region 自检
    public void CheckSelf()
    {
        checkSelfPanel.gameObject.SetActive(true);
    }
    #endregion
    #region 抄单
    /// <summary>
    /// Prints the selected record row onto a paper object. The locals shadow the record fields, so
    /// the staged record is not changed. With no rows, or no row selected, nothing is printed.
    /// </summary>
    public void Copy()
    {
        string index = string.Empty;
        string pointName = string.Empty;
        string level = string.Empty;
        string startTime = string.Empty;
        string contentText = string.Empty;
        string text = string.Empty;
        int selectIndex = 0;
        int childCount = content.childCount;
        if (childCount == 0)
        {
            return;
        }
        int i = 0;
        for (; i < childCount; i++)
        {
            if (content.GetChild(i).GetComponent<Image>().enabled)
            {
                selectIndex = i;
                break;
            }
        }
        if (i == childCount)
        {
            return;
        }

        index = content.GetChild(selectIndex).GetComponentsInChildren<Text>()[0].text;
        pointName = content.GetChild(selectIndex).GetComponentsInChildren<Text>()[1].text;
        level = content.GetChild(selectIndex).GetComponentsInChildren<Text>()[2].text;
        startTime = content.GetChild(selectIndex).GetComponentsInChildren<Text>()[3].text;
        contentText = content.GetChild(selectIndex).GetComponentsInChildren<Text>()[4].text;
        // Builds a five-line text with labels and the row's index, point name, level, time and
        // content, in that order.
        text = "序号：" + index + "\n" + "名称：" + pointName + "\n" + "级别：" + level + "\n" + "时间：" + startTime + "\n" + "内容：" + contentText;
        print(text);
        // Only one paper exists at a time; Unity names an instantiated Paper prefab
        // "Paper(Clone)", which is the name DeletePaper searches for.
        DeletePaper();
        //加载预制体
        GameObject paperParent = GameObject.Find("CIR_Box02");
        // The paper is parented to the CIR_Box02 object, and its text sits five children deep
        // along the first child at each level.
        GameObject PaperPrefab = Resources.Load("Paper") as GameObject;
        GameObject paper = GameObject.Instantiate(PaperPrefab, paperParent.transform);
        paper.transform.localPosition = new Vector3(0, 0.055f, 0.026f);
        paper.transform.localRotation = Quaternion.Euler(90, 0, 0);
        paper.transform.localScale = new Vector3(0.0075f, 0.0075f, 0.0075f);
        paper.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = text;

    }

    public void DeletePaper()
    {
        GameObject paper = GameObject.Find("Paper(Clone)");
        if (paper != null)
        {
            Destroy(paper);
        }
    }

    #endregion
    #region 警报
    /// <summary>
    /// Alarm keys 1 to 3 differ only in which WarningText file is read. Each stages index, level,
    /// start time and point, then lets the coroutine pick the text and write the row. Busy, set,
    /// meeting or open-alarm states ignore the press.
    /// </summary>
    public void ShowWarningOne()
    {
        if (isSetNumber || isCalling || isMeeting || isWarning)
        {
            return;
        }
        GiveValueToIndex();
        GiveValueToLevel();
        GiveValueToStart(timeText.GetComponent<Text>().text);
        GiveValueToPoint("警报");
        StartCoroutine(GetWarningText(1));
       
    }
    public void ShowWarningTwo()
    {
        if (isSetNumber || isCalling || isMeeting || isWarning)
        {
            return;
        }
        GiveValueToIndex();
        GiveValueToLevel();
        GiveValueToStart(timeText.GetComponent<Text>().text);
        GiveValueToPoint("警报");
        StartCoroutine(GetWarningText(2));
    }
    public void ShowWarningThree()
    {
        if (isSetNumber || isCalling || isMeeting || isWarning)
        {
            return;
        }
        GiveValueToIndex();
        GiveValueToLevel();
        GiveValueToStart(timeText.GetComponent<Text>().text);
        GiveValueToPoint("警报");
        StartCoroutine(GetWarningText(3));
    }

    public void ShowMessage()
    {
        if (isSetNumber || isCalling || isMeeting || isWarning)
        {
            return;
        }
        GiveValueToIndex();
        GiveValueToLevel();
        GiveValueToStart(timeText.GetComponent<Text>().text);
        GiveValueToPoint("调度");
        StartCoroutine(GetMessageText());
    }

    /// <summary>
    /// Picks a random entry from WarningText{index}.txt, shows it in the alarm panel, and logs it
    /// as a record row. Random.Range(0, length) never reaches length, so the index stays in the
    /// array.
    /// </summary>
    public IEnumerator GetWarningText(int index)
    {
        string str = DataHelper.ReadDoc("cmd/WarningText"+ index + ".txt");
        // Yielding a string makes Unity resume the coroutine on the next frame, so the panel and
        // row appear one frame after the key press.
        yield return str;
        // Entries are split on a separator string followed by the platform's newline.
        string[] talkText = StringUtil.Split(str, "/warning/" + Environment.NewLine);
        int textIndex = UnityEngine.Random.Range(0, talkText.Length);
        string text = talkText[textIndex];
        warningPanel.GetComponentInChildren<Text>().text = text;
        OpenWarningPanel();
        GiveValueToContent(text);
        CreateItem();
    }

    /// <summary>
    /// Same steps as GetWarningText, but it reads MessageText.txt and opens the dispatch panel.
    /// </summary>
    public IEnumerator GetMessageText()
    {
        string str = DataHelper.ReadDoc("cmd/MessageText.txt");
        yield return str;
        string[] talkText = StringUtil.Split(str, "/message/" + Environment.NewLine);
        int textIndex = UnityEngine.Random.Range(0, talkText.Length);
        string text = talkText[textIndex];
        messagePanel.GetComponentInChildren<Text>().text = text;
        OpenMessagePanel();
        GiveValueToContent(text);
        CreateItem();
    }
    #endregion
    #region 点到点面板
    /// <summary>
    /// Also opens the dial selection panel, which RefuseCall hides again.
    /// </summary>
    public void OpenPointToPoint()
    {
        pointToPoint.gameObject.SetActive(true);
        callSelectPanel.gameObject.SetActive(true);
    }
    public void ClosePointToPoint()
    {
        pointToPoint.gameObject.SetActive(false);
    }
    #endregion
    #region 重置按钮
    /// <summary>
    /// Clears all four mode flags and the dial, closes the meeting call number list and removes any
    /// extra cameras.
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
    #endregion
}
