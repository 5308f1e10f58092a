/*
 * Runs one simulated dispatch terminal's keypad, screen, calls, meetings and log. Key presses
 * build a number in numberText. CallNumberAndWait resolves that number against VRController's
 * scene device lists. When linked it sends a JSON call command over UDP; otherwise ExecuteCommond
 * finds or spawns the callee terminal and rings it through ConnectCaller. The two parties reach
 * each other through their caller fields, which AccectCall, ResfuseCall and StopCall use to start
 * timers on, or reset, the other side. The flags isCalling, isSetNumber, isMeeting and isWarning
 * gate most entry points. Calls, meetings, warnings and messages are logged by setting index,
 * pointName, level, startTime and contentText and then calling CreateItem, so those values must be
 * set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CallOfCIR : MonoBehaviour
{
	public Transform numberText;
	public Transform showText;
	public Transform dateText;
	public Transform weekText;
	public Transform timeText;
	public Transform waitCallPanel;
	public Transform beCalledPanel;
	public Transform callingPanel;
	[Space(12)]
	public Transform meetingNumberText;
	public Transform meetingPointText;
	[Space(12)]
	public Transform warningPanel;
	public Transform messagePanel;
	public Transform selectCheckPanel;
	/// <summary>
	/// State flags checked at the top of most public methods; isCalling also stays set for the
	/// whole of a meeting, which locks the keypad.
	/// </summary>
	public bool isWaiting;
	public bool isCalling;
	public bool isSetNumber;
	public bool isMeeting;
	public bool isWarning;
	/// <summary>
	/// The other party: on the dialling side ConnectCaller sets it to the callee, and on the callee
	/// it is set to the dialler, but only if the callee was idle.
	/// </summary>
	public GameObject caller;
	/// <summary>
	/// Set by WaitCommond and cleared by ExecuteCommond; clearing it makes the 60-second timeout
	/// coroutine exit without reporting failure.
	/// </summary>
	public bool isWaitingForCMD;
	/// <summary>
	/// Split of timeSpend written by the two timer coroutines.
	/// </summary>
	private int hour;
	private int minute;
	private int second;
	private int millisecond;
	/// <summary>
	/// Seconds counted by the running timer; it is reset to 0 before each timer starts, sometimes
	/// by the other party's instance.
	/// </summary>
	public float timeSpend;
	public List<string> numbers;
	/// <summary>
	/// Serial numbers of meeting candidates filled by FindAllNumber; CloseBeCalledPanel empties
	/// this list and numbers.
	/// </summary>
	public List<string> Snumbers;
	public List<string> message;
	/// <summary>
	/// Parent of the log rows; the row whose Image is enabled counts as selected for NextItem,
	/// PreferItem and Copy.
	/// </summary>
	public Transform content;
	/// <summary>
	/// Parent of the meeting candidate rows, each holding a Toggle and two Texts (point name,
	/// serial number).
	/// </summary>
	public Transform selectContent;
	/// <summary>
	/// Pending log record; CreateItem copies these five values into a new row, so they must be set
	/// before it runs.
	/// </summary>
	public string index;
	public string pointName;
	public string level;
	public string startTime;
	public string contentText;
	/// <summary>
	/// Holder of the CirCamOff component whose CamOn is called on every accepted key press.
	/// </summary>
	public Transform close;
	private void Start()
	{
		
	}

	void Update()
	{
		// Builds an HH:mm:ss clock each frame by zero-padding each part, e.g. 9:05:03 becomes
		// "09:05:03"; start times are later read back from this text.
		string h = System.DateTime.Now.Hour.ToString();
		string m = System.DateTime.Now.Minute.ToString();
		string s = System.DateTime.Now.Second.ToString();
		if (System.DateTime.Now.Hour < 10)
		{
			h = "0" + System.DateTime.Now.Hour.ToString();
		}

		if (System.DateTime.Now.Minute < 10)
		{
			m = "0" + System.DateTime.Now.Minute.ToString();
		}

		if (System.DateTime.Now.Second < 10)
		{
			s = "0" + System.DateTime.Now.Second.ToString();
		}

		timeText.GetComponent<Text>().text = h + ":" + m + ":" + s;
	}

	public void OpenWaitCallPanel()
	{
		waitCallPanel.gameObject.SetActive(true);
	}

	public void CloseWaitCallPanel()
	{
		waitCallPanel.gameObject.SetActive(false);
	}

	public void OpenBeCalledPanel()
	{
		beCalledPanel.gameObject.SetActive(true);
	}

	public void CloseBeCalledPanel()
	{
		Snumbers.Clear();
		numbers.Clear();
		beCalledPanel.gameObject.SetActive(false);
	}

	public void OpenCallingPanel()
	{
		// The calling panel cannot open during a call or in number-setting mode.
		if(isCalling || isSetNumber)
			return;

		callingPanel.gameObject.SetActive(true);
	}

	public void CloseCallingPanel()
	{
		callingPanel.gameObject.SetActive(false);
		// Closing the panel also throws away any meeting selection and closes both info panels,
		// which clears isWarning.
		CancelBtn();
		CloseWarningPanel();
		CloseMessagePanel();
	}

	public void OpenWarningPanel()
	{
		isWarning = true;
		warningPanel.gameObject.SetActive(true);
	}

	public void CloseWarningPanel()
	{
		isWarning = false;
		warningPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// The message panel shares isWarning with the warning panel, so either one being open blocks
	/// new warnings and messages.
	/// </summary>
	public void OpenMessagePanel()
	{
		isWarning = true;
		messagePanel.gameObject.SetActive(true);
	}

	public void CloseMessagePanel()
	{
		isWarning = false;
		messagePanel.gameObject.SetActive(false);
	}

	public void CheckSelf()
	{
		selectCheckPanel.gameObject.SetActive(true);
	}

  public void InputNumberOne()
  {
	  // Keys are ignored during a call so the shown number, which later steps read as the dialled
	  // or calling number, cannot change; the other keys follow the same pattern.
	  if(isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "1";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberTwo()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "2";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberThree()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "3";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberFour()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "4";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberFive()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "5";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberSix()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "6";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberSeven()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "7";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberEight()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "8";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberNine()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "9";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputNumberZero()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "0";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputStar()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "*";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void InputHashSign()
  {
	  if (isCalling)
		  return;
	  numberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text + "#";
	  close.GetComponent<CirCamOff>().CamOn();
  }

  public void CallNumberAndWait()
  {
	  // Nothing to dial when the display is empty; CallSaveNumber relies on this when a saved slot
	  // has no cabinet match.
	  if (numberText.GetComponent<Text>().text.Length == 0)
	  {
		  return;
	  }

	  if (isCalling)
		  return;

	  // The terminal's own call number comes from its serial number; null means no call number is
	  // set for it.
	  string ownNumber = FindNumber(GetComponent<AttachBase>().sNumber);
	  string dialledNumber = numberText.GetComponent<Text>().text;
	  // In linked mode a missing own number is allowed, because the command identifies the caller
	  // by serial number.
	  if (ownNumber == null && !VRController.Linking)
	  {
		  CallFail("没有设置自身号码");
		  return;
	  }

	  // The start time is copied from the clock text before isCalling is set.
	  GiveValueToStart(timeText.GetComponent<Text>().text);
	  GiveValueToNumber(numberText.GetComponent<Text>().text);
	  isCalling = true;
	  showText.GetComponent<Text>().text = "正在拨打";
	  // The timeout starts before the call is sent; in local mode ExecuteCommond clears
	  // isWaitingForCMD to stop it.
	  StartCoroutine(WaitCommond());
	  if (VRController.Linking)
	  {
		  string ownSn = GetComponent<AttachBase>().sNumber;
		  string dialledSn = FindSN(numberText.GetComponent<Text>().text);
		  // A JSON template from cmd/cmdCall.txt has its connection type, caller serial, dialled
		  // number and backup field overwritten, then goes out through udpSend1.
		  string cmd = DataHelper.ReadDoc("cmd/cmdCall.txt");
		  JsonData jsonData = JsonMapper.ToObject(cmd);
		  jsonData["connection_type"] = "call:mob";
		  jsonData["start_SN"] = ownSn;
		  jsonData["end_param"] = dialledNumber;
		  jsonData["bak_up"] = string.Empty;
		  string strJson = JsonMapper.ToJson(jsonData);
		  VRController.Instance.udpSend1.sendString(strJson);
	  }
	  else
	  {
		  // In local mode a number that matches no cabinet or device reports failure and clears
		  // pointName.
		  string calleeSn = FindSN(numberText.GetComponent<Text>().text);
		  if (calleeSn == null)
		  {
			  CallFail("对方是空号");
			  pointName = null;
		  }
		  else
			  ExecuteCommond(calleeSn, ownNumber, true);
	  }
  }

  /// <summary>
  /// Counts Time.deltaTime once per frame up to 60 seconds; it stops quietly if isWaitingForCMD is
  /// cleared or StopAllCoroutines runs, and otherwise writes a timeout status.
  /// </summary>
  public IEnumerator WaitCommond()
  {
	  isWaitingForCMD = true;
	  float time = 0;
	  while (time < 60)
	  {
		  if (!isWaitingForCMD)
			  yield break;
		  string s = Mathf.FloorToInt(60 - time) + "s";
		  time += Time.deltaTime;
		  yield return new WaitForEndOfFrame();
	  }

	  isWaitingForCMD = false;
	  CallFail("指令超时");
  }

  public void ExecuteCommond(string calleeSn, string ownNumber, bool isLink)
  {
	  // This failure returns before isWaitingForCMD is cleared, so the timeout coroutine keeps
	  // running.
	  if (ownNumber == null)
	  {
		  CallFail("没有设置自身号码");
		  return;
	  }

	  isWaitingForCMD = false;
	  // A terminal already in the scene whose serial matches is used directly, and no camera is
	  // spawned for it.
	  AttachBase[] devices = FindObjectsOfType<AttachBase>();
	  GameObject callee = null;

	  string dialledNumber = numberText.GetComponent<Text>().text;
	  //查找被叫方
	  foreach (AttachBase device in devices)
	  {
		  if (device.sNumber == calleeSn)
		  {
			  callee = device.gameObject;
			  ConnectCaller(callee, ownNumber, isLink);
			  return;
		  }
	  }

	  // If no terminal is in the scene, the device type from the scene data decides which copy to
	  // spawn; an unknown or missing type ends the call attempt with no status change.
	  string type = FindDeviceType(calleeSn);
	  if (string.IsNullOrEmpty(type))
	  {
		  return;
	  }

	  if (type == "terminal_02_dd")
	  {
		  GameObject cameraPrefab = Resources.Load("OtherCamera") as GameObject;
		  GameObject cameraOut = Instantiate(cameraPrefab);
		  // The copy sits far from the scene at (1000,1000,1000) under its own camera. Depth 100
		  // draws that camera over the main view in a corner viewport.
		  cameraOut.transform.position = new Vector3(1000, 1000, 1000);
		  cameraOut.GetComponent<Camera>().depth = 100;
		  // The viewport rect is x 0.55 to 1.0 and y 0.55 to 1.0 of the screen, the upper-right
		  // corner.
		  cameraOut.GetComponent<Camera>().rect = new Rect(0.55f, 0.55f, 0.45f, 0.45f);
		  GameObject ddPrefab = Resources.Load("0091_Cabine_DD_Copy") as GameObject;
		  GameObject dd = Instantiate(ddPrefab);
		  dd.transform.parent = cameraOut.transform;
		  dd.transform.localPosition = new Vector3(0, -0.495f, 1.02f);
		  dd.transform.localRotation = Quaternion.Euler(60, 180, 0);
		  // Pointing the copy's canvas at the spawned camera lets its UI render and take input
		  // through that viewport.
		  dd.transform.GetChild(0).GetComponentInChildren<Canvas>().worldCamera = cameraOut.GetComponent<Camera>();
		  callee = dd.gameObject;
		  ConnectCaller(callee, ownNumber, isLink);
		  return;
	  }
	  else if (type == "terminal_01_cir")
	  {
		  GameObject cameraPrefab = Resources.Load("OtherCamera") as GameObject;
		  GameObject cameraOut = Instantiate(cameraPrefab);
		  cameraOut.transform.position = new Vector3(1000, 1000, 1000);
		  cameraOut.GetComponent<Camera>().depth = 100;
		  cameraOut.GetComponent<Camera>().rect = new Rect(0.65f, 0.35f, 0.35f, 0.65f);
		  GameObject cirPrefab = Resources.Load("0092_Cabine_MMI_Copy") as GameObject;
		  GameObject cir = Instantiate(cirPrefab);
		  cir.transform.parent = cameraOut.transform;
		  cir.transform.localPosition = new Vector3(0, 0.01f, 0.28f);
		  cir.transform.localRotation = Quaternion.Euler(90, 180, 0);
		  cir.transform.GetChild(0).GetComponentInChildren<Canvas>().worldCamera = cameraOut.GetComponent<Camera>();
		  callee = cir.gameObject;
		  ConnectCaller(callee, ownNumber, isLink);
		  return;
	  }
  }

  /// <summary>
  /// Searches every scene's cabinets and then its devices, with a shared result. A later scene's
  /// cabinet match overwrites an earlier one, but once anything is found, device lists in later
  /// scenes are skipped. Returns null when nothing matches; FindNumber, FindSN, FindPointName and
  /// FindName use the same search with different keys.
  /// </summary>
  public string FindDeviceType(string sn)
  {
	  string type = null;
	  VRController.Instance.listDevices_scenes.ForEach((ele) =>
	  {
		  ele.cabinets.ForEach((ca) =>
		  {
			  if (ca.sNumber == sn)
			  {
				  type = ca.deviceType;
			  }
		  });
		  if(type==null)
				ele.devices.ForEach((de) =>
				{
					if (de.sNumber == sn)
					{
						type = de.deviceType;
					}
				});
	  });
	  return type;
  }

  /// <summary>
  /// Maps a serial number to its call number; a match whose call number is null looks unmatched, so
  /// device lists are still searched.
  /// </summary>
  public string FindNumber(string sn)
  {
	  string number = null;

	  VRController.Instance.listDevices_scenes.ForEach((ele) =>
	  {
		  ele.cabinets.ForEach((ca) =>
		  {
			  if (ca.sNumber == sn)
			  {
				  number = ca.callNumber;
			  }
		  });
		  if(number==null)
			  ele.devices.ForEach((de) =>
			  {
				  if (de.sNumber == sn)
				  {
					  number = de.callNumber;
				  }
			  });
	  });

	  return number;
  }

  /// <summary>
  /// Reverse lookup from call number to serial number, also used to reject duplicate numbers.
  /// </summary>
  public string FindSN(string number)
  {
	  string sn = null;
	  VRController.Instance.listDevices_scenes.ForEach((ele) =>
	  {
		  ele.cabinets.ForEach((ca) =>
		  {
			  if (ca.callNumber == number)
			  {
				  sn = ca.sNumber;
			  }
		  });
		  if(sn==null)
			  ele.devices.ForEach((de) =>
			  {
				  if (de.callNumber == number)
				  {
					  sn = de.sNumber;
				  }
			  });
		});

	  return sn;
  }

  /// <summary>
  /// Maps a call number to its point name.
  /// </summary>
  public string FindPointName(string number)
  {
	  string name = null;

	  VRController.Instance.listDevices_scenes.ForEach((ele) =>
	  {
		  ele.cabinets.ForEach((ca) =>
		  {
			  if (ca.callNumber == number)
			  {
				  name = ca.pointName;
			  }
		  });
		  if(name==null)
			  ele.devices.ForEach((de) =>
			  {
				  if (de.callNumber == number)
				  {
					  name = de.pointName;
				  }
			  });
	  });

	  return name;
  }

  /// <summary>
  /// Same as FindPointName but keyed by serial number.
  /// </summary>
  public string FindName(string Snumber)
  {
	  string name = null;

	  VRController.Instance.listDevices_scenes.ForEach((ele) =>
	  {
		  ele.cabinets.ForEach((ca) =>
		  {
			  if (ca.sNumber == Snumber)
			  {
				  name = ca.pointName;
			  }
		  });
		  if(name==null)
				ele.devices.ForEach((de) =>
				{
					if (de.sNumber == Snumber)
					{
						name = de.pointName;
					}
				});
	  });

	  return name;
  }

  /// <summary>
  /// ExecuteCommond calls this with isLink true, so the other branch runs only for other callers
  /// passing false.
  /// </summary>
  public void ConnectCaller(GameObject callee, string ownNumber, bool isLink)
  {
	  if (isLink)
	  {
		  pointName = FindPointName(ownNumber);
		  GiveValueToPoint(FindPointName(numberText.GetComponent<Text>().text));
		  // From here caller on this side refers to the callee.
		  caller = callee.gameObject;
		  if (caller.GetComponent<CallOfDD>() != null)
		  {
			  // A busy callee keeps its current partner and this side only gets a status message;
			  // an idle callee is pointed back at this terminal before ringing.
			  if (!caller.GetComponent<CallOfDD>().isCalling) caller.GetComponent<CallOfDD>().caller = gameObject;
			  if (caller.GetComponent<CallOfDD>().isCalling)
				  CallFail("您拨打的号码正在通话中");
			  else
			  {
				  // The ring loop plays until StopCall, ResfuseCall or AccectCall stops it. The
				  // callee's meeting texts show the dialled number, which is its own, and its
				  // point name.
				  MySoundManager.Instance.PlaySoundLoop(MySoundManager.Instance.callClip);
				  caller.GetComponent<CallOfDD>().BeCalled(ownNumber);
				  caller.GetComponent<CallOfDD>().meetingNumberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text;
				  caller.GetComponent<CallOfDD>().meetingPointText.GetComponent<Text>().text = FindPointName(numberText.GetComponent<Text>().text);
			  }
		  }
		  else if (caller.GetComponent<CallOfCIR>() != null)
		  {
			  if (!caller.GetComponent<CallOfCIR>().isCalling) caller.GetComponent<CallOfCIR>().caller = gameObject;
			  if (caller.GetComponent<CallOfCIR>().isCalling)
				  CallFail("您拨打的号码正在通话中");
			  else
			  {
				  MySoundManager.Instance.PlaySoundLoop(MySoundManager.Instance.callClip);
				  caller.GetComponent<CallOfCIR>().BeCalled(ownNumber);
				  caller.GetComponent<CallOfCIR>().meetingNumberText.GetComponent<Text>().text = numberText.GetComponent<Text>().text;
				  caller.GetComponent<CallOfCIR>().meetingPointText.GetComponent<Text>().text = FindPointName(numberText.GetComponent<Text>().text);
			  }
		  }
	  }
	  else
	  {
		  // Spawned callee cameras are removed before reporting failure.
		  pointName = null;
		  DeleteCamera();
		  CallFail("您拨打的号码不存在");
	  }
  }

  /// <summary>
  /// Destroys every object tagged OtherCamera; a spawned callee copy is parented under its camera,
  /// so it goes with it.
  /// </summary>
  public void DeleteCamera()
  {
	  GameObject[] cameras = GameObject.FindGameObjectsWithTag("OtherCamera");
	  if (cameras != null)
	  {
		  for (int i = 0; i < cameras.Length; i++)
		  {
			  Destroy(cameras[i]);
		  }
	  }
  }

  /// <summary>
  /// Removes the last character, doing nothing during a call or on an empty display.
  /// </summary>
  public void BackSpace()
  {
	  if(isCalling)
		  return;
	  string number = numberText.GetComponent<Text>().text;
	  if(number.Length==0)
		  return;
	  number = number.Remove(number.Length - 1);
	  numberText.GetComponent<Text>().text = number;
  }

  public void ClearNumber()
  {
	  numberText.GetComponent<Text>().text = string.Empty;
	  showText.GetComponent<Text>().text = string.Empty;
  }

  /// <summary>
  /// Callee-side setup: it records the calling number's point and start time, and sets isCalling,
  /// which locks the keypad until the call ends.
  /// </summary>
  public void BeCalled(string number)
  {
	  GiveValueToNumber(number);
	  GiveValueToStart(timeText.GetComponent<Text>().text);
	  GiveValueToPoint(FindPointName(number));
	  isCalling = true;
	  numberText.GetComponent<Text>().text = number;
	  showText.GetComponent<Text>().text = "来电中";
  }

  /// <summary>
  /// Expects at least two Texts under waitCallPanel: the first shows the number and the second the
  /// ring-out status.
  /// </summary>
  public void WaitCalling(string number)
  {
	  waitCallPanel.GetComponentsInChildren<Text>()[0].text = number;
	  timeSpend = 0;
	  StartCoroutine(TimeCalculate(waitCallPanel.GetComponentsInChildren<Text>()[1]));
  }

  /// <summary>
  /// Ring-out timer: once a full minute passes (minute &gt;= 1) it shows a no-answer status, resets
  /// the other party with StopForCaller and ends.
  /// </summary>
  public IEnumerator TimeCalculate(Text text)
  {
	  while (true)
	  {
		  timeSpend += Time.deltaTime;
		  hour = (int)(timeSpend / 3600);
		  minute = ((int)timeSpend - hour * 3600) / 60;
		  second = (int)timeSpend - hour * 3600 - minute * 60;
		  millisecond = (int)((timeSpend - (int)timeSpend) * 1000);
		  text.text = "正在拨号";
		  if (minute >= 1)
		  {
			  text.text = "您拨打的电话无人接听";
			  if (caller.GetComponent<CallOfDD>() != null)
				  caller.GetComponent<CallOfDD>().StopForCaller();
			  else if (caller.GetComponent<CallOfCIR>() != null)
				  caller.GetComponent<CallOfCIR>().StopForCaller();

			  yield break;
		  }

		  yield return new WaitForEndOfFrame();
	  }
  }

  /// <summary>
  /// Talk timer shared by both parties after AccectCall. E.g. timeSpend 3725.4 gives hour 1, minute
  /// (3725-3600)/60 = 2 and second 3725-3600-120 = 5, shown as "01:02:05".
  /// </summary>
  public IEnumerator TimeCalculateForCalling(Text text)
  {
	  while (true)
	  {
		  timeSpend += Time.deltaTime;
		  hour = (int)(timeSpend / 3600);
		  minute = ((int)timeSpend - hour * 3600) / 60;
		  second = (int)timeSpend - hour * 3600 - minute * 60;
		  millisecond = (int)((timeSpend - (int)timeSpend) * 1000);
		  text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);

		  yield return new WaitForEndOfFrame();
	  }
  }

  /// <summary>
  /// When idle or in a meeting this only ends the meeting if one is running; ordinary call teardown
  /// needs isCalling without isMeeting.
  /// </summary>
  public void StopCall()
  {
	  if(!isCalling || isMeeting)
	  {
		  if(isMeeting)
			  MeetOver();
		  return;
	  }

	  // The talk timer's format contains ':', so a colon in the status means the call was
	  // answered; otherwise it is logged as unanswered.
	  if(showText.GetComponent<Text>().text.Contains(":"))
	  {
		  GiveValueToState("通话结束");
		  GiveValueToContent("通话结束");
	  }
	  else
	  {
		  GiveValueToState("未应答");
		  GiveValueToContent("未应答");
		}
	  // Log fields are filled before CreateItem. The index is the row count plus one, so with 3
	  // rows the new one gets "4".
	  GiveValueToIndex();
	  GiveValueToPoint("呼叫");
	  GiveValueToLevel();
	  GiveValueToEnd(timeText.GetComponent<Text>().text);
	  CreateItem();
	  MySoundManager.Instance.StopPlayLoop();
	  isCalling = false;
	  StopAllCoroutines();
	  ClearNumber();
	  // The other party is reset with StopForCaller, which neither logs nor calls back, so the two
	  // sides do not recurse.
	  if (caller != null)
	  {
		  if (caller.GetComponent<CallOfDD>() != null)
			  caller.GetComponent<CallOfDD>().StopForCaller();
		  else if (caller.GetComponent<CallOfCIR>() != null)
			  caller.GetComponent<CallOfCIR>().StopForCaller();
	  }
	  DeleteCamera();
  }

  /// <summary>
  /// Local reset only: it clears the flag, stops this component's coroutines and blanks the
  /// display.
  /// </summary>
  public void StopForCaller()
  {
	  isCalling = false;
	  StopAllCoroutines();
	  ClearNumber();
  }

  /// <summary>
  /// This side resets first. The dialler then has its timers stopped and timeSpend zeroed, and is
  /// shown a status message.
  /// </summary>
  public void ResfuseCall()
  {
	  StopForCaller();
	  if (caller == null)
		  return;
	  MySoundManager.Instance.StopPlayLoop();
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
  }

  /// <summary>
  /// Works only while ringing with a known partner.
  /// </summary>
  public void AccectCall()
  {
	  if (caller == null || !isCalling)
		  return;

	  MySoundManager.Instance.StopPlayLoop();
	  StopAllCoroutines();
	  // Both sides restart their talk timers from zero, so they show the same elapsed time.
	  // StopAllCoroutines on each side first ends any ring-out or timeout coroutine.
	  timeSpend = 0;
	  StartCoroutine(TimeCalculateForCalling(showText.GetComponent<Text>()));
	  //当前为被叫状态
	  //通知主叫方切换状态
	  if (caller.GetComponent<CallOfDD>() != null)
	  {
		  caller.GetComponent<CallOfDD>().StopAllCoroutines();
		  caller.GetComponent<CallOfDD>().timeSpend = 0;
		  caller.GetComponent<CallOfDD>().StartCoroutine(caller.GetComponent<CallOfDD>().TimeCalculateForCalling(caller.GetComponent<CallOfDD>().showText
			  .GetComponent<Text>()));
	  }
	  else if (caller.GetComponent<CallOfCIR>() != null)
	  {
		  caller.GetComponent<CallOfCIR>().StopAllCoroutines();
		  caller.GetComponent<CallOfCIR>().timeSpend = 0;
		  caller.GetComponent<CallOfCIR>().StartCoroutine(caller.GetComponent<CallOfCIR>().TimeCalculateForCalling(caller.GetComponent<CallOfCIR>().showText
			  .GetComponent<Text>()));
	  }
  }

  /// <summary>
  /// Only writes the status text; flags such as isCalling are left unchanged.
  /// </summary>
  public void CallFail(string warning)
  {
	  showText.GetComponent<Text>().text = warning;
  }

  /// <summary>
  /// Outside set mode nothing is assigned, but set mode is still exited and room data saved.
  /// </summary>
  public void UpdateSelfNumber()
  {
	  string number = numberText.GetComponent<Text>().text;
	  if (number == null || number == string.Empty)
		  return;
	  if (isSetNumber)
	  {
		  // A number already used by another cabinet or device is refused.
		  if (FindSN(number) != null)
		  {
			  CallFail("号码已存在");
			  return;
		  }
		  VRController.Instance.listCabinet.ForEach(ele =>
		  {
			  if (ele.sNumber == GetComponent<AttachBase>().sNumber)
			  {
				  ele.callNumber = number;
				  // The point name is taken from the map title Text at this fixed hierarchy path.
				  GameObject mapTitle = GameObject.Find("Controllers/UIRoot/MapTitle/Text");
				  string title = mapTitle.GetComponentInChildren<Text>().text;
				  if (title != null)
					  ele.pointName = title;
			  }
		  });
	  }
	  // The change is saved and DevicesChanged is set so other code can pick up the new data.
	  ExitSetMode();
	  UIController.Instance.SaveRoomData();
	  VRController.DevicesChanged = true;
  }

  /// <summary>
  /// In set mode the display is stored in slot 1 to 7 of this terminal's cabinet record, and other
  /// indices store nothing; outside set mode the slot is dialled instead.
  /// </summary>
  public void UpdateSaveNumber(int index)
  {
	  string number = numberText.GetComponent<Text>().text;
	  if (isSetNumber)
	  {
		  VRController.Instance.listCabinet.ForEach(ele =>
		  {
			  if (ele.sNumber == GetComponent<AttachBase>().sNumber)
			  {
				  // Only the cabinet whose serial equals this terminal's is written.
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
  /// The number stays empty if no cabinet matches, and is null if the slot was never set.
  /// </summary>
  public void CallSaveNumber(int index)
  {
	  string number = string.Empty;
	  VRController.Instance.listCabinet.ForEach(ele =>
	  {
		  if (ele.sNumber == GetComponent<AttachBase>().sNumber)
		  {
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
			  }
		  }
	  });

	  // A null slot stops here; an empty one reaches CallNumberAndWait, which returns on an empty
	  // display.
	  if(number==null)
		  return;

	  numberText.GetComponent<Text>().text = number;

	  CallNumberAndWait();
  }

  public void EnterSetMode()
  {
	  if (isCalling)
		  return;

	  isSetNumber = true;
	  numberText.GetComponent<Text>().text = string.Empty;
	  showText.GetComponent<Text>().text = "设置号码模式";
  }

  public void ExitSetMode()
  {
	  if (isCalling)
		  return;
	  
	  isSetNumber = false;
	  ClearNumber();
	}

	/// <summary>
	/// Only cabinets are scanned, not devices, skipping empty serials and this terminal itself.
	/// </summary>
	public void FindAllNumber()
	{
		Snumbers.Clear();
		VRController.Instance.listDevices_scenes.ForEach((ele) =>
			{
				ele.cabinets.ForEach((ca) =>
				{
					if ( !string.IsNullOrEmpty(ca.sNumber) && ca.sNumber != GetComponent<AttachBase>().sNumber)
					{
						// Only cabinets whose type contains one of the two terminal type names
						// become meeting candidates.
						if (ca.deviceType.Contains("terminal_01_cir") || ca.deviceType.Contains("terminal_02_dd"))
						{
						Snumbers.Add(ca.sNumber);
						}
					}
				});
			}
		);
	}

  public void ShowNumber()
  {
	  if (isCalling || isSetNumber)
		  return;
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

  /// <summary>
  /// Row numbers start at 1 and follow the current row count.
  /// </summary>
  public void GiveValueToIndex()
  {
	  index = (content.childCount + 1).ToString();
  }

  public void GiveValueToPoint(string value)
  {
	  pointName = value;
  }

  public void GiveValueToLevel()
  {
	  // Random.Range with ints excludes the upper bound, so the level is 1, 2 or 3.
	  level = UnityEngine.Random.Range(1, 4).ToString();
  }

  public void GiveValueToState(string value)
  {

  }

  public void GiveValueToStart(string value)
  {
	  startTime = value;
  }

  public void GiveValueToEnd(string value)
  {

  }

  public void GiveValueToNumber(string value)
  {

  }

  public void GiveValueToContent(string value)
  {
	  contentText = value;
  }

  /// <summary>
  /// The prefab must hold five Texts in order: index, point, level, start time and content.
  /// </summary>
  public void CreateItem()
  {
	  GameObject itemPrefab = Resources.Load("CIRMessageItem") as GameObject;
	  GameObject item = Instantiate(itemPrefab, content);
	  item.transform.localPosition = Vector3.zero;
	  item.transform.localRotation = Quaternion.identity;
	  item.transform.localScale = Vector3.one;
	  // The local transform is reset so the row lays out under content.
	  item.GetComponentsInChildren<Text>()[0].text = index;
	  item.GetComponentsInChildren<Text>()[1].text = pointName;
	  item.GetComponentsInChildren<Text>()[2].text = level;
	  item.GetComponentsInChildren<Text>()[3].text = startTime;
	  item.GetComponentsInChildren<Text>()[4].text = contentText;
  }

  /// <summary>
  /// Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay stable while
  /// the loop runs.
  /// </summary>
  public void ClearItem()
  {
	  for (int i = 0; i < content.childCount; i++)
	  {
		  Destroy(content.GetChild(i).gameObject);
	  }
  }

  /// <summary>
  /// Moves the selection forward with wrap-around; if nothing is selected, the first row is
  /// selected. E.g. with 3 rows and row 2 selected, row 0 becomes selected.
  /// </summary>
  public void NextItem()
  {
	  int index = 0;
	  int childCount = content.childCount;
	  if(childCount==0)
		  return;
	  int i = 0;
	  for (; i < childCount; i++)
	  {
		  if (content.GetChild(i).GetComponent<Image>().enabled)
		  {
			  index = i;
			  break;
		  }
	  }

	  // The loop ran to the end, so no row was selected.
	  if (i == childCount)
	  {
		  content.GetChild(0).GetComponent<Image>().enabled = true;
		  return;
	  }

	  content.GetChild(index).GetComponent<Image>().enabled = false;
	  if (index == childCount - 1)
	  {
		  content.GetChild(0).GetComponent<Image>().enabled = true;
	  }
	  else
	  {
		  content.GetChild(index + 1).GetComponent<Image>().enabled = true;
	  }
  }

  /// <summary>
  /// Mirror of NextItem going backwards; with row 0 selected the last row becomes selected.
  /// </summary>
  public void PreferItem()
  {
	  int index = 0;
	  int childCount = content.childCount;
	  if (childCount == 0)
		  return;

	  int i = 0;
	  for (; i < childCount; i++)
	  {
		  if (content.GetChild(i).GetComponent<Image>().enabled)
		  {
			  index = i;
			  break;
		  }
	  }
	  if (i == childCount)
	  {
		  content.GetChild(0).GetComponent<Image>().enabled = true;
		  return;
	  }
	  content.GetChild(index).GetComponent<Image>().enabled = false;
	  if (index == 0)
	  {
		  content.GetChild(childCount - 1).GetComponent<Image>().enabled = true;
	  }
	  else
	  {
		  content.GetChild(index - 1).GetComponent<Image>().enabled = true;
	  }
  }

  /// <summary>
  /// Fills selectContent with one row per candidate terminal, then shows the selection panel.
  /// </summary>
  public void Meetting()
  {
	  if (isCalling || isSetNumber)
		  return;

	  FindAllNumber();
	  for (int i = 0; i < Snumbers.Count; i++)
	  {
		  string name = FindName(Snumbers[i]);
		  string sn = Snumbers[i];
		  CreateSelectItem(name, sn);
	  }
	  OpenBeCalledPanel();
  }

  public void CreateSelectItem(string _pointName, string _number)
  {
	  GameObject itemPrefab = Resources.Load("CIRSelectItem") as GameObject;
	  GameObject item = Instantiate(itemPrefab, selectContent);
	  item.transform.localPosition = Vector3.zero;
	  item.transform.localRotation = Quaternion.identity;
	  item.transform.localScale = Vector3.one;
	  item.GetComponentsInChildren<Text>()[0].text = _pointName;
	  item.GetComponentsInChildren<Text>()[1].text = _number;

  }

  /// <summary>
  /// isCalling and isMeeting are both set, so StopCall routes to MeetOver. The meeting's index,
  /// start, point and content are recorded now for MeetOver to log.
  /// </summary>
  public void SureBtn()
  {
	  isCalling = true;
	  isMeeting = true;
	  GiveValueToIndex();
	  GiveValueToStart(timeText.GetComponent<Text>().text);
	  GiveValueToPoint("会议");
	  GiveValueToContent("会议结束");
	  // CreateMeetting must read the toggles before CancelBtn destroys the rows and clears
	  // Snumbers.
	  CreateMeetting();
	  CancelBtn();
	  numberText.GetComponent<Text>().text = "会议中...";
  }

  public void CancelBtn()
  {

	  for (int i = 0; i < selectContent.childCount; i++)
	  {
		  Destroy(selectContent.GetChild(i).gameObject);
	  }
	  CloseBeCalledPanel();
  }

  /// <summary>
  /// For each toggled row, Text 0 gives the name and Text 1 the serial; the device type is looked
  /// up and the three values go to the call-number list.
  /// </summary>
  public void CreateMeetting()
  {
	  List<GameObject> gos = new List<GameObject>();
	  for (int i = 0; i < selectContent.childCount; i++)
	  {
		  if (selectContent.GetChild(i).GetComponentInChildren<Toggle>().isOn)
		  {
			  gos.Add(selectContent.GetChild(i).gameObject);
		  }
	  }
	  gos.ForEach(ele =>
	  {
		  string name = ele.GetComponentsInChildren<Text>()[0].text;
		  string sn = ele.GetComponentsInChildren<Text>()[1].text;
		  string deviceType=FindDeviceType(sn);
		  UIController.Instance.CreateCallNumberList(deviceType, name, sn);
	  });
	  UIController.Instance.OpenPanelCallNumber();
  }

  /// <summary>
  /// Logs using the index, point, start and content set in SureBtn. Warnings and messages, which
  /// would overwrite those values, are refused while isMeeting.
  /// </summary>
  public void MeetOver()
  {
	  if(!isMeeting)
		  return;
	  isCalling = false;
	  isMeeting = false;
	  GiveValueToLevel();
	  GiveValueToNumber(string.Empty);
	  GiveValueToEnd(timeText.GetComponent<Text>().text);
	  GiveValueToState("会议结束");
	  CreateItem();
	  ClearNumber();
	  UIController.Instance.ClosePanelCallNumber();
	  DeleteCamera();
  }

  /// <summary>
  /// Prints the selected log row onto a paper object in the scene.
  /// </summary>
  public void Copy()
  {
	  // These locals hide the fields of the same names, so the row container is reached through
	  // this.content.
	  string index = string.Empty;
	  string point = string.Empty;
	  string level = string.Empty;
	  string start = string.Empty;
	  string content = string.Empty;

	  int selectIndex = 0;
	  int childCount = this.content.childCount;
	  if (childCount == 0)
		  return;
	  int i = 0;
	  // If no row is selected, selectIndex stays 0 and the first row is copied.
	  for (i = 0; i < childCount; i++)
	  {
		  if (this.content.GetChild(i).GetComponent<Image>().enabled)
		  {
			  selectIndex = i;
			  break;
		  }
	  }
	  index = this.content.GetChild(selectIndex).GetComponentsInChildren<Text>()[0].text;
	  point = this.content.GetChild(selectIndex).GetComponentsInChildren<Text>()[1].text;
	  level = this.content.GetChild(selectIndex).GetComponentsInChildren<Text>()[2].text;
	  start = this.content.GetChild(selectIndex).GetComponentsInChildren<Text>()[3].text;
	  content = this.content.GetChild(selectIndex).GetComponentsInChildren<Text>()[4].text;

	  string text = "序号：" + index + "\n" + "名称：" + point + "\n" + "级别：" + level + "\n" + "时间：" + start + "\n" + "内容：" + content;
	  // Any earlier paper is removed first so only one exists at a time.
	  DeletePaper();
	  GameObject paperParrent = GameObject.Find("CIR_Box02");
		GameObject paperPrefab = Resources.Load("Paper") as GameObject;
	  GameObject paper = Instantiate(paperPrefab, paperParrent.transform);
	  paper.transform.localPosition = new Vector3(0, 0.055f, 0.026f);
	  paper.transform.localRotation = Quaternion.Euler(90, 0, 0);
	  paper.transform.localScale = new Vector3(0.0075f, 0.0075f, 0.0075f);
	  paper.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = text;
  }

  /// <summary>
  /// Looks up a single active object named with the "(Clone)" suffix that Instantiate adds.
  /// </summary>
  public void DeletePaper()
  {
	  GameObject paper = GameObject.Find("Paper(Clone)");
	  if (paper != null)
	  {
		  Destroy(paper);
	  }
  }

  /// <summary>
  /// Refused while in set mode, a call, a meeting or with an info panel open. Index, level, start
  /// and point are set here; the coroutine adds the content and logs the row.
  /// </summary>
  public void ShowWarningOne()
  {
	  if (isSetNumber || isCalling || isMeeting || isWarning)
		  return;

	  GiveValueToIndex();
	  GiveValueToLevel();
	  GiveValueToStart(timeText.GetComponent<Text>().text);
	  GiveValueToPoint("警报");
	  StartCoroutine(GetWarningText(1));
  }

  public void ShowWarningTwo()
  {
	  if (isSetNumber || isCalling || isMeeting || isWarning)
		  return;
	  GiveValueToIndex();
	  GiveValueToLevel();
	  GiveValueToStart(timeText.GetComponent<Text>().text);
	  GiveValueToPoint("警报");
	  StartCoroutine(GetWarningText(2));
  }

  public void ShowWarningThree()
  {
	  if (isSetNumber || isCalling || isMeeting || isWarning)
		  return;
	  GiveValueToIndex();
	  GiveValueToLevel();
	  GiveValueToStart(timeText.GetComponent<Text>().text);
	  GiveValueToPoint("警报");
	  StartCoroutine(GetWarningText(3));
  }

  public void ShowMessage()
  {
	  if (isSetNumber || isCalling || isMeeting || isWarning)
		  return;

	  GiveValueToIndex();
	  GiveValueToLevel();
	  GiveValueToStart(timeText.GetComponent<Text>().text);
	  GiveValueToPoint("调度");
	  StartCoroutine(GetMessageText());
  }

  /// <summary>
  /// Reads cmd/WarningText{index}.txt, splits it into entries and shows one at random.
  /// </summary>
  public IEnumerator GetWarningText(int index)
  {
	  string path = "cmd/WarningText" + index + ".txt";
	  string str = DataHelper.ReadDoc(path);
	  // Yielding a plain object pauses the coroutine for one frame before continuing.
	  yield return str;
	  // Entries are separated by "/warning/" plus the platform newline; Range excludes the upper
	  // bound, so any entry can be chosen.
	  string[] talkText = StringUtil.Split(str, "/warning/" + Environment.NewLine);
	  int textIndex = UnityEngine.Random.Range(0, talkText.Length);
	  string text = talkText[textIndex];
	  warningPanel.GetComponentInChildren<Text>().text = text;
	  // Opening the panel sets isWarning, which blocks further warnings and messages until it is
	  // closed.
	  OpenWarningPanel();
	  GiveValueToContent(text);
	  CreateItem();
  }

  /// <summary>
  /// Same flow as GetWarningText, using cmd/MessageText.txt and the "/message/" separator.
  /// </summary>
  public IEnumerator GetMessageText()
  {
	  string path = "cmd/MessageText.txt";
	  string str = DataHelper.ReadDoc(path);
	  yield return str;
	  string[] talkText = StringUtil.Split(str, "/message/" + Environment.NewLine);
	  int textIndex = UnityEngine.Random.Range(0, talkText.Length);
	  string text = talkText[textIndex];
	  messagePanel.GetComponentInChildren<Text>().text = text;
	  OpenMessagePanel();
	  GiveValueToContent(text);
	  CreateItem();
  }

  /// <summary>
  /// Clears every state flag except isWarning, blanks the display, closes the call-number list and
  /// removes spawned callee cameras.
  /// </summary>
  public void ReSetBtn()
  {
	  isCalling = false;
	  isSetNumber = false;
	  isMeeting = false;
	  isWaiting = false;
	  ClearNumber();
	  UIController.Instance.ClosePanelCallNumber();
	  DeleteCamera();
  }
}
