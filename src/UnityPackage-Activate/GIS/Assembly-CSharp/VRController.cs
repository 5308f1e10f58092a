/*
 * Acts as the persistent hub of the app: it loads the user's configuration, keeps the device and
 * cable data for every map scene, saves it to a local file and a server, and sends it out over
 * UDP. After start-up, loading runs one of two paths. The local path reads a per-user file and
 * pushes it to the server. The server path runs HTTP callbacks in a fixed order: menus, marks,
 * connections, devices. The static SN fields name the scene currently open, and they key every
 * device record and cable corner. Scenes stack additively through NavHistoryHelper, which changes
 * the current scene. Device packets go out on timed invokes; cable packets queue and are drained
 * by FixedUpdate once device sending is flagged complete.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.IO;
using System.Net.Sockets;
using System.Diagnostics;
using DG.Tweening.Core;
using UnityEngine.EventSystems;
using DG.Tweening;
using Debug = UnityEngine.Debug;

/// <summary>
/// Scene-wide controller reached through SingletonMonoBehaviour; other components read its lists
/// and static scene keys directly.
/// </summary>
public class VRController : SingletonMonoBehaviour<VRController>
{
	public const string CurrUserFileForSteamVR = "UserCfgVR";
	public const string folder_scene_devices = "scene_devices_data";
	public const string folder_scene_connections = "scene_connection_data";
	public static bool Linking = true;


	/// <summary>
	/// Together with RoomSecondSN, this decides IsTopRoofOrOutSide.
	/// </summary>
	public static bool IsLinkLimit;

	public static bool IsInRelativeChildRoom;

	/// <summary>
	/// True only when linking is limited and no second-level room is open, so a first-level room or
	/// an outer level counts.
	/// </summary>
	public static bool IsTopRoofOrOutSide
	{
		get
		{
			return IsLinkLimit && string.IsNullOrEmpty(RoomSecondSN);
		}
	}

	private static bool _lockMove;

	/// <summary>
	/// Set by device edits and cleared by SaveDevices; while it is false, SaveDevices skips the
	/// upload and only resends UDP packets.
	/// </summary>
	public static bool DevicesChanged 
	{
		get;
		set;
	}

	public static bool IsLanLinking;
	public bool learningPower;

	public BuildItemType CurrScene3DType 
	{
		get;
		set;
	}

	public string CurrDeviceChildKeyWord
	{
		get;
		set;
	}

	public string levelName;

	public static bool ConnectionsChanged;
	/// <summary>
	/// The five SN statics identify the open scene from world map down to the second-level room;
	/// SceneSN, LoadDevices, GetLanCorner and GetConnectionMd5_FileName all combine them, so they
	/// must be set before those are called.
	/// </summary>
	public static string  WorldMapSN;
	public static string  AreaMapSN;
	public static string  BuildSN;
	public static string  RoomFirstSN;
	public static string  RoomSecondSN;
	public static string  WorldMapName;
	public static string  AreaMapName;
	public static string  BuildName;
	public static string  RoomFirstName;
	public static string  RoomSecondName;
	public static string AreaMapLevelName;
	public static string RoomFirstLevelName;
	public static string RoomSecondLevelName;

	/// <summary>
	/// Copies the inspector alignment flag into MyCurveRenderer's static before any curve renderer
	/// reads it.
	/// </summary>
	void Awake()
	{
		isTestPole = false;
		MyCurveRenderer.AlignToCabinetRight = alignToCabinetRight;
	}

	public bool isTestPole;
	public Transform mainMSWTarget;
	public Camera camShot;
	public CameraHelper cameraHelper;
	[Space(12f)]
	public GameObject curveRendererAtScene3D;
	public GameObject curveLineParent;
	public GameObject curveRenderer;
	public GameObject lineFrameFaceRenderer;
	public GameObject bdHasDeviceTipPrefab;
	public GameObject signalRangePrefab;
	public int accumulatorCount;
	public Transform lineFrameParent;
	public Transform waterFog;
	public List<Transform> lineFrames;
	[HideInInspector]
	public List<Transform> lineVFrames;
	[Space(12f)]
	public List<Material> lanMat;
	public Material currMatLan;
	[Space(12f)]
	public bool alignToCabinetRight;
	[HideInInspector]
	public LanType currLanType;

	public static string CurrSceneLevelName;

	#region UDP

	public UDPSend udpSend0;
	public UDPSend udpSend1;
	public UDPReceive udpReceive;

	#endregion

	#region Menus Fields

	[SerializeField]
	private MenusConfig menusConfig;

	[Space(12f)]
	public List<string> middleCornerNames;
	public List<string> crossCornerNames;

	#endregion

	public MapMode currMapMode;
	[HideInInspector]
	public LanCornerMetaData lanC1MetaData;
	[HideInInspector]
	public LanCornerMetaData lanC2MetaData;
	[HideInInspector]
	public LanMiddleCornerMetaData lanC1M_MetaData;
	[HideInInspector]
	public LanMiddleCornerMetaData lanC2M_MetaData;

	/// <summary>
	/// Persists across scene loads, then starts the config → project id → LoadLocalData chain; the
	/// UDP start message is sent at once, without waiting for that chain.
	/// </summary>
	void Start()
	{
		DontDestroyOnLoad(this);

		SingletonMonoBehaviour<UIController>.Instance.DataLoading();
		UIController.LoadInfo = "加载中.";

		// licensed is set only when LoadCFGs calls back; HandCmmsMessage checks it before it loads
		// data for an incoming user-info message.
		LoadCFGs(delegate {
			licensed = true;

			SingletonMonoBehaviour<HomeMapViewer>.Instance.GetCommonUserProjectId(delegate {

				LoadLocalData();

			});

		});


		// Both senders and the receiver are initialised together, but the null check covers only
		// the first sender.
		if (udpSend0 != null)
		{
			udpSend0.init();
			udpSend1.init();
			udpReceive.init();
		}

		StartInit startMessage = new StartInit();
		string startMessageJson = JsonUtility.ToJson(startMessage);
		udpSend1.sendString(startMessageJson);
	}



	/// <summary>
	/// dicSNAttachBase maps SNs to attachments; listCabinet holds the attachments placed in the
	/// open scene; listLanView holds the drawn cables of the open scene; listLanData holds the
	/// cable records of every scene; listDevices_scenes holds one device record per scene key.
	/// </summary>
	public List<camConnection> camList = new List<camConnection>();
	public Dictionary<string, AttachBase> dicSNAttachBase = new Dictionary<string, AttachBase>();
	[Space(12f)]
	public List<AttachBase> listCabinet = new List<AttachBase>();
	public List<LanView> listLanView = new List<LanView>();
	public List<LanData> listLanData = new List<LanData>();
	public List<DevicesDataVo> listDevices_scenes = new List<DevicesDataVo>();
	public string mapCfgName = string.Empty;
	/// <summary>
	/// Server id of the open scene's device record; -1 means no record has been stored yet.
	/// </summary>
	private int devicesId = -1;
	[SerializeField]
	public int connectionId = -1;

	public Transform userCfg;
	public Transform loading;
	/// <summary>
	/// Guards both load paths so that logic data loads once; ReloadAll and the empty-file fallback
	/// are the only places that reset it.
	/// </summary>
	bool otherDataLoaded = false;
	bool licensed = false;
	public bool loadFinish;
	public bool isLoad = true;

	public MapScene currMapScene = MapScene.MainScene;
	public RoleUser currUser = new RoleUser();
	private Vector3 sceneCenter = Vector3.zero;















	/// <summary>
	/// installid and linkid number the UDP device and cable batches, so a receiver can tell a new
	/// batch from an old one.
	/// </summary>
	private int installid;
	private int linkid;
	/// <summary>
	/// Set at the end of SendDev; FixedUpdate starts sending cable packets only after this is true
	/// and the device queue is empty.
	/// </summary>
	private bool isCompelet;
	private float sendtime;
	public bool isScussces;
	private float lineTime;
	[HideInInspector]
	public string landataStr;

	#region dependents

	/// <summary>
	/// Server load path: each step's callback starts the next, so marks are loaded before
	/// connections, and both before devices. The UI finish calls, drawing of cables and the
	/// optional jump into the VR room run only after all four requests have answered.
	/// </summary>
	private void LoadOtherDatasFromHttp()
	{
		// A second call returns before any request is made.
		if(otherDataLoaded)
		{
			Debug.Log("本版本不可重复加载逻辑数据");
			return;
		}
		otherDataLoaded = true;

		userCfg.GetChild(0).GetComponent<Text>().text = currUser.UserName;

		UIController.LoadInfo = "加载中..";
		LoadMenusData(delegate
		{
			isLoad = true;
			UIController.LoadInfo = "加载中...";

			SingletonMonoBehaviour<HomeMapViewer>.Instance.LoadMarksData(true, () => {

				UIController.LoadInfo = "加载中....";
				LoadConnectionsData(() => {

					UIController.LoadInfo = "加载中.....";
					LoadAllDevices (() => {

						SingletonMonoBehaviour<UIController>.Instance.DataLoaded ();

						SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView ();

						SingletonMonoBehaviour<UIController>.Instance.Logined ();

						if (isSteamVR) {
							GotoVRRoom ();
						}

						loadFinish = true;
					});

				});
			});

		});

	}

	#endregion region

	#region Private region

	/// <summary>
	/// WorldMapSN is left untouched, so only the levels below the world map are reset.
	/// </summary>
	public void ClearSNs()
	{
		AreaMapSN = string.Empty;
		BuildSN = string.Empty;
		RoomFirstSN = string.Empty;
		RoomSecondSN = string.Empty;
	}

	bool isSteamVR;

	public MenusConfig GetMenusConfig()
	{
		return menusConfig;
	}

	private AppCfg appCfg;

	/// <summary>
	/// Reads AppCfg and UserCFG through DataHelper; HttpHelper is initialised only when AppCfg
	/// exists.
	/// </summary>
	private void LoadCFGs(UnityAction callback)
	{
		string appCfgStr = DataHelper.LoadData("AppCfg");
		if (!string.IsNullOrEmpty(appCfgStr))
		{
			appCfg = JsonUtility.FromJson<AppCfg>(appCfgStr);
			SingletonMonoBehaviour<HttpHelper>.Instance.Init(appCfg);
		}
		else
		{
			Toaster.Toast("AppCFG不存在");
		}

		string userCfgStr = DataHelper.LoadData("UserCFG");
		if (!string.IsNullOrEmpty(userCfgStr))
		{
			currUser = JsonUtility.FromJson<RoleUser>(userCfgStr);
			// Start-up continues only when the stored user name contains a token built from the
			// current year and month; otherwise the callback is never invoked and nothing after
			// the config step loads.
			if(JsonUtility.FromJson<RoleUser>(userCfgStr).UserName.Contains(("Milk" + ((DateTime.Now.ToString("yyyyMM").ToInt()) + (DateTime.Now.ToString("yyyy").ToInt()) + 82) + "Wine").ToString()))
				callback();
			else
				print("bananabanana");
		}
		else
		{
			print("bananabanana");
		}
	}

	/// <summary>
	/// The menu result is ignored; the callback only sequences the next loading step.
	/// </summary>
	private void LoadMenusData (UnityAction loadedFn)
	{
		StartCoroutine (SingletonMonoBehaviour<HttpHelper>.Instance.GetHomeMenu (delegate (HttpRequest_MenuData result) {
			loadedFn ();
		}));
	}

	public static string UserID 
	{
		get 
		{
			return SingletonMonoBehaviour<VRController>.Instance.currUser.UserId;
		}
	}

	/// <summary>
	/// Opens the room stored in the user file, using Room2 mode when a second-level room is set and
	/// Room mode when it is not, then loads that user's level as a single scene.
	/// </summary>
	private void GotoVRRoom()
	{
		currMapMode = MapMode.Room2;
		RoomFirstSN = currUser.RoomFirstSN;
		RoomSecondSN = currUser.RoomSecondSN;
		if (string.IsNullOrEmpty(RoomSecondSN))
		{
			currMapMode = MapMode.Room;
		}

		SingletonMonoBehaviour<UIController>.Instance.HideUIForSteamVR();
		SceneManager.LoadScene(currUser.LevelName);
	}

	/// <summary>
	/// Writes a user file for the VR process: it holds the current level name, its hashed scene key
	/// and the room SNs. The process starts only when both configured paths are set and the
	/// executable exists on disk.
	/// </summary>
	public void GotoVR()
	{
		string levelSN = GetConnectionMd5_FileName ();
		string levelName = CurrSceneLevelName;
		RoleUser user = new RoleUser()
		{
			UserId = currUser.UserId,
			UserName = currUser.UserName,
			LevelName = levelName,
			LevelSN = levelSN,
			RoomFirstSN = RoomFirstSN,
			RoomSecondSN = RoomSecondSN
		};

		string vcCfgJson = JsonUtility.ToJson(user);
		// Saved locally before the path checks, so the local file is written even when the launch
		// is refused.
		DataHelper.SaveData (CurrUserFileForSteamVR, vcCfgJson);

		if (string.IsNullOrEmpty (appCfg.VRExeCfgPath) || string.IsNullOrEmpty (appCfg.VRExePath)) {
			Toaster.Toast ("VR应用程序位置没有配置,找不到VR程序");
			return;
		}

		FileInfo info = new FileInfo (appCfg.VRExePath);
		if (!info.Exists) {
			Toaster.Toast ("VR应用程序位置处,找不到VR程序");
			return;
		}

		DataHelper.SaveData2 (appCfg.VRExeCfgPath, vcCfgJson);
		DataHelper.SaveData2 (appCfg.VRUserCfgPath, JsonUtility.ToJson(currUser));

		StartCoroutine (StartVRExe ());
	}

	/// <summary>
	/// Waits one second after the config files are written, then starts the executable.
	/// </summary>
	private IEnumerator StartVRExe()
	{
		yield return new WaitForSeconds(1f);
		Process.Start(appCfg.VRExePath);
	}

	public void CopyIDs()
	{
		// Clipboard text is the world map SN, then "::", then the hashed scene key.
		ClipboardHelper.clipBoard = WorldMapSN + "::" + GetConnectionMd5_FileName ();
	}

	#endregion

	#region VRController

	/// <summary>
	/// Case-insensitive substring test: a port named "ETH_Cross1" matches an entry "cross". Every
	/// entry is checked; any single match makes the result true.
	/// </summary>
	public bool CanCrossLink(LanCornerMetaData co)
	{
		bool result = false;
		string portNameLower = co.PortName.ToLower ();
		crossCornerNames.ForEach (ele => {

			if (portNameLower.Contains (ele.ToLower ())) 
			{
				result = true;
			}

		});
		return result;
	}

	void Update()
	{
		if ( Input.GetKeyUp(KeyCode.F) )
		{
			CenterToProp();
		}
		// Delete is ignored while an InputField has focus, so deleting text in a field does not
		// delete the selected object.
		if ( Input.GetKeyUp(KeyCode.Delete) )
		{
			GameObject currEventGameObject = EventSystem.current.currentSelectedGameObject;
			if (currEventGameObject != null && currEventGameObject.GetComponent<InputField>() != null)
			{

			}
			else
			{
				DelProp();
			}
		}
	}

	#region Center

	/// <summary>
	/// Kills running tweens on the target first, so a second call does not fight an unfinished
	/// move. The target then glides to the cabinet centre, on the ground plane, over half a second.
	/// </summary>
	public void CenterScene()
	{
		mainMSWTarget.DOKill(false);

		sceneCenter = GetCenterFromBuildComs();
		sceneCenter.y = 0;
		mainMSWTarget.DOMove(sceneCenter, .5f);
	}

	public void ToggleLockMove(bool value)
	{
		_lockMove = value;
	}

	/// <summary>
	/// Movement is locked either by the explicit toggle or while a cable is being linked.
	/// </summary>
	public static bool LockMove
	{
		get
		{
			return _lockMove || IsLanLinking;
		}
	}

	/// <summary>
	/// Non-ins selections are framed by their collider bounds and notified if they carry an
	/// AttachBase; an accumulator box also becomes the 3D cursor's accumulator. Ins selections get
	/// their InsView focus call before the camera moves.
	/// </summary>
	public void CenterToProp()
	{
		if(SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected!= null)
		{
			if(SingletonMonoBehaviour<DrawHelper>.Instance.CurrComType != ComType.ins)
			{
				var trans = SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected.transform;

				cameraHelper.FocusTo(trans.GetComponent<Collider>().bounds, trans.forward, false);
				if(trans.GetComponent<AttachBase>() != null)
				{
					trans.GetComponent<AttachBase>().OnFocused();
				}
				if(SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected.transform.name.Contains("device_12_accumulator_box"))
				{
					SingletonMonoBehaviour<DrawHelper>.Instance.cursor3D.accumulator = SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected;
				}
			}
			else
			{
				var trans = SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected.transform;
				trans.GetComponent<InsView>().OnFocused();
				cameraHelper.FocusTo(trans.GetComponent<Collider>().bounds, trans.forward,false);
			}
		}
	}




	public void CenterTo(Transform tran)
	{
		cameraHelper.Focus(tran, tran.forward);
		if(tran.GetComponent<AttachBase>() != null)
		{
			tran.GetComponent<AttachBase>().OnFocused();
		}
	}

	public void CenterToView(Bounds b)
	{
		cameraHelper.FocusToView(b);
	}

	/// <summary>
	/// Leaves free view when it is active, then places the first-person character at the scene
	/// object named "personPositon" and stores that transform on the camera control.
	/// </summary>
	public void CenterToRoom(Bounds b,float duration = 1)
	{
		if(SingletonMonoBehaviour<CameraFollow>.Instance.freeView)
		{
			cameraHelper.transform.GetComponent<CameraControll>().ChangeView();
		}

		cameraHelper.transform.GetComponent<CameraControll>().FPSCharactor.transform.position = GameObject.Find("personPositon").transform.position;
		cameraHelper.transform.GetComponent<CameraControll>().personPostion = GameObject.Find("personPositon").transform;
	}

	/// <summary>
	/// A zero centre means there were no cabinets or their bounds were empty, so the camera is left
	/// where it is.
	/// </summary>
	public void CenterCamShot()
	{
		Vector3 centerPos = GetCenterFromBuildComs();
		if(centerPos != Vector3.zero)
			camShot.transform.position = centerPos;
	}

	/// <summary>
	/// Takes the combined bounds of all listed cabinets and lifts the centre by the distance that
	/// fits them in camShot's field of view. If that distance is negative, the camera's current
	/// height is used instead. A valid result is also stored in sceneCenter; when nothing is found,
	/// the method returns Vector3.zero.
	/// </summary>
	private Vector3 GetCenterFromBuildComs()
	{
		List<AttachBase> bds = listCabinet;
		Vector3 center = Vector3.zero;
		if (bds.Count > 0)
		{
			List<GameObject> gos = new List<GameObject>();
			foreach (var item in bds)
			{
				if (item.gameObject != null)
					gos.Add(item.gameObject);
			}
			Bounds b = CGTools.GetBounds(gos.ToArray());
			if (b.size != Vector3.zero)
			{
				Vector3 centerPos = b.center;
				float dist = CGTools.GetCameraDistance(b, camShot.fieldOfView);
				if(dist < 0)
				{
					centerPos.y = camShot.transform.position.y;
				}
				else
				{
					centerPos.y += dist;
				}
				center = centerPos;
				sceneCenter = centerPos;
			}
		}
		return center;
	}
	#endregion

	#region Operate device

	/// <summary>
	/// Deletes the selection without asking. A cabinet and its direct AttachBase children leave
	/// listCabinet, and cables whose plugs were on the object are removed from both data and view.
	/// The selection, line frames, install point and signal range are then refreshed.
	/// </summary>
	public void DelCabinet()
	{
		GameObject go = SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected;
		if (go == null)
			return;

		AttachBase selected = go.GetComponent<AttachBase>();
		var currRoom = SingletonMonoBehaviour<DrawHelper>.Instance.CurrRoom;

		if (selected is CabinetView && listCabinet.Contains(selected))
		{
			listCabinet.Remove(selected);
			for (int i = 0; i < selected.transform.childCount; i++)
			{
				if (selected.transform.GetChild(i).GetComponent<AttachBase>() && listCabinet.Contains(selected.transform.GetChild(i).GetComponent<AttachBase>()))
				{
					listCabinet.Remove(selected.transform.GetChild(i).GetComponent<AttachBase>());
				}
			}
		}

		#region remove connections
		// Plugs are flagged as deleting before the object is destroyed, so the IsValid check below
		// reports their LanViews as invalid.
		List<PlugView> curPlugViews = new List<PlugView>(go.GetComponentsInChildren<PlugView>());
		curPlugViews.ForEach(ele => ele.deleting = true);
		#endregion

		// The install point has to be found while the object still exists; it is refreshed after
		// destruction, and only in rooms using centre alignment.
		InstallPoint point = null;
		if (currRoom != null && currRoom.alignType == LanViewAlignType.Center)
			point = go.GetComponentInParent<InstallPoint>();

		CGTools.Destroy(go);

		// Invalid views are collected first, because RemoveLanData changes listLanView while it
		// runs.
		var destroyLanViews = listLanView.FindAll(ele => !ele.IsValid());
		for (int i = destroyLanViews.Count - 1; i >= 0; i--)
		{
			var lanView = destroyLanViews[i];
			RemoveLanData(lanView.data);
		}

		SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(-1);

		SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = null;

		UpdateLineFrameStatus();

		DevicesChanged = true;

		SingletonMonoBehaviour<UIController>.Instance.ShowPanelProper(null);

		if(point != null)
		{
			point.UpdateStatus();
		}

		DrawHelper.UpdateCurrRoomSignalRange();
	}

	/// <summary>
	/// Like DelCabinet, but it asks for confirmation first, and every step runs in the confirm
	/// callback. It also removes grandchildren from listCabinet, detaches the selection from its
	/// parent's childs list and cancels any link in progress.
	/// </summary>
	public void DelProp()
	{
		GameObject go = SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected;
		if (go == null)
			return;

		AttachBase selected = go.GetComponent<AttachBase>();
		// A selection without an AttachBase goes ahead only when its DeviceItemView_prefab data is
		// of type ins.
		if (selected == null && SingletonMonoBehaviour<DrawHelper>.Instance.currBuildComSelected.GetComponent<DeviceItemView_prefab>().data.type != ComType.ins)
			return;

		SingletonMonoBehaviour<AlertPanel>.Instance.Confirm ("确定删除?", delegate(string value) {
			var currRoom = SingletonMonoBehaviour<DrawHelper>.Instance.CurrRoom;

			if (listCabinet.Contains(selected))
			{
				listCabinet.Remove(selected);
				for (int i = 0; i < selected.transform.childCount; i++)
				{
					if (selected.transform.GetChild(i).GetComponent<AttachBase>() && listCabinet.Contains(selected.transform.GetChild(i).GetComponent<AttachBase>()))
					{
						listCabinet.Remove(selected.transform.GetChild(i).GetComponent<AttachBase>());
						for (int j = 0; j < selected.transform.GetChild(i).childCount; j++)
						{
							if (selected.transform.GetChild(i).GetChild(j).GetComponent<AttachBase>() && listCabinet.Contains(selected.transform.GetChild(i).GetChild(j).GetComponent<AttachBase>()))
							{
								listCabinet.Remove(selected.transform.GetChild(i).GetChild(j).GetComponent<AttachBase>());
							}
						}
					}
				}
			}

			// For non-ins selections, the parent must keep a reference in childs; removing it
			// keeps later saves from listing the deleted child.
			if(SingletonMonoBehaviour<DrawHelper>.Instance.CurrComType != ComType.ins)
			{
				AttachBase ab = go.transform.parent.GetComponent<AttachBase>();
				if(ab)
				{
					ab.childs.Remove(selected);
				}
			}

			#region remove connections
			List<PlugView> curPlugViews = new List<PlugView>(go.GetComponentsInChildren<PlugView>());
			curPlugViews.ForEach(ele => ele.deleting = true);
			#endregion

			InstallPoint point = null;
			if (currRoom != null && currRoom.alignType == LanViewAlignType.Center)
				point = go.GetComponentInParent<InstallPoint>();

			CGTools.Destroy(go);

			SingletonMonoBehaviour<LanLinkPanel>.Instance.CancelLink();

			var destroyLanViews = listLanView.FindAll(ele => !ele.IsValid());
			for (int i = destroyLanViews.Count - 1; i >= 0; i--)
			{
				var lanView = destroyLanViews[i];
				RemoveLanData(lanView.data);
			}

			SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(-1);

			SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = null;

			UpdateLineFrameStatus();

			DevicesChanged = true;

			SingletonMonoBehaviour<UIController>.Instance.ShowPanelProper(null);

			if(point != null)
			{
				point.UpdateStatus();
			}

			DrawHelper.UpdateCurrRoomSignalRange();

		}, delegate {
			
		});
	}

	/// <summary>
	/// 删除地图时同步删除相关设备
	/// </summary>
	/// <param name="worldMapId">World map identifier.</param>
	public void RemoveDatasByMapSN(string worldMapId)
	{
		// Deletes the world map's device records on the server by a comma-joined id list. It drops
		// matching devices and cables locally, saves the cables and resends all UDP data. Cables
		// are matched by their first corner's world map.
		UnityEngine.Debug.Log("开始清理数据:" + listDevices_scenes.Count + "  .. " + listLanData.Count + " __" + worldMapId);

		string ids = string.Join(",", listDevices_scenes.FindAll(ele => ele.worldMapSN == worldMapId).Select(ele => ele.devicesId.ToString()).ToArray());
		StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.DeleteSceneDevicesByIds(ids, (HttpResult result) => {
		}));
		listDevices_scenes.RemoveAll(ele => ele.worldMapSN == worldMapId);

		listLanData.RemoveAll(ele => ele.c1Meta.WorldMapSN == worldMapId);

		SaveConnectionsData ();

		SendInfo();
	}

	public void ClearDatasByAreaSN(int areaId)
	{
	}

	/// <summary>
	/// Walks backward so that RemoveAt keeps the remaining indices valid. A single id goes through
	/// the single-record delete call; several ids, such as "12,15", go through the batch delete
	/// call.
	/// </summary>
	public void RemovelanDatabyAreaMapSN(string sn)
	{
		int count = listDevices_scenes.Count;
		string ids = string.Empty;
		bool more = false;

		for(int i = count - 1; i >= 0; i--)
		{
			DevicesDataVo ds = listDevices_scenes[i];
			if (ds.areaMapSN == sn) 
			{
				if (string.IsNullOrEmpty (ids)) {
					ids = ds.devicesId.ToString();
				} else {
					ids = ids + "," + ds.devicesId;
					more = true;
				}

				listDevices_scenes.RemoveAt(i);
			}
		}
		if (!string.IsNullOrEmpty (ids)) {
			Debug.Log ("删除设备：" + ids + " --" + more);
			if (more) {
				StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.DeleteSceneDevicesByIds (ids, (HttpResult result) => {
				}));
			} else {
				StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.DeleteSceneDevices (ids.ToInt(), currUser.UserId, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, (HttpResult result) => {
				}));
			}
		}

		// i is stepped back after each RemoveAt so the item that moves into slot i is checked too.
		for(int i = 0; i< listLanData.Count; i++)
		{
			if (listLanData[i].c1Meta.AreaMapSN == sn) {
				listLanData.RemoveAt (i);
				i--;

				ConnectionsChanged = true;
			}
		}

		SendInfo();

		SaveConnectionsData ();
		SaveLocalData ();
	}

	/// <summary>
	/// Scene key made by joining build, world, area, first room and second room SN with no
	/// separator: "b1", "w", "a" and two empty rooms give "b1wa". A null argument keys the open
	/// scene from the statics.
	/// </summary>
	public string SceneSN(DevicesDataVo ele)
	{
		if (ele != null) {
			return ele.buildSN + ele.worldMapSN + ele.areaMapSN + ele.roomFirstSN + ele.roomSecondSN;
		} else {
			return BuildSN + WorldMapSN + AreaMapSN + RoomFirstSN + RoomSecondSN;

		}
	}

	#endregion

	#region Load & save Datas

	/// <summary>
	/// The local data file is localPath + user id + ".db", so user 42 reads "Data/lc42.db".
	/// </summary>
	private List<String> dataPath = new List<String>();
	private string localPath = "Data/lc";
	private LocalData lastData = new LocalData();

	/// <summary>
	/// Version number from the local file; SaveLocalData writes this value plus one, and LoadDataId
	/// compares it with the server copy's value.
	/// </summary>
	public int dataNum = -1;

	#region HomeMapViewer interact

	/// <summary>
	/// Local load path. If the user's file is missing or empty, the guard flag is reset and the
	/// server path runs instead. Otherwise marks, cables and device records are taken from the
	/// file, pushed to the server, and the UI is finished.
	/// </summary>
	public void LoadLocalData()
	{
		if(otherDataLoaded)
		{
			Debug.Log("本版本不可重复加载逻辑数据");
			return;
		}

		otherDataLoaded = true;
		SingletonMonoBehaviour<UIController>.Instance.InitHomeMenu(menusConfig.homeMenusCfg);

		UIController.LoadInfo = "加载中..";
		string path = localPath + currUser.UserId + ".db";
		string jsonStr = DataHelper.ReadDoc(path);

		if(string.IsNullOrEmpty(jsonStr))
		{
			otherDataLoaded = false;
			LoadOtherDatasFromHttp();
			return;
		}

		userCfg.GetChild(0).GetComponent<Text>().text = currUser.UserName;
		LocalData tempData;
		tempData = JsonUtility.FromJson<LocalData>(jsonStr);

		dataNum = tempData.dataNum;

		UnityAction<bool> action = (bool isUpdate) =>
		{
			// The flag passed in by LoadDataId is overwritten here, so the local-file branch runs
			// whatever version comparison was made.
			isUpdate = false;
			if(!isUpdate)
			{
				SingletonMonoBehaviour<HomeMapViewer>.Instance.LoadLocalMarks(tempData.mapdata);

				//整合数据
				string tempLans = JsonUtility.ToJson(tempData.listLans);
				listLanData = tempData.listLans.lans;
				// landataStr holds the server's cable JSON set by LoadDataId; the local cables are
				// uploaded only when they differ from it.
				if (landataStr != tempLans)
				{
					print("刷新了连线");
					StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateConnection(connectionId, UserID, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, tempLans, (result) =>
					{
						if (result != null && result.IsOK())
						{
							connectionId = result.Data;
							landataStr = tempLans;
						}
					}));
				}

				listDevices_scenes = tempData.listSceneData;
				// Local ids are reset to -1, and flag marks records the server has confirmed; each
				// record is uploaded again as new.
				for(int i = 0; i < listDevices_scenes.Count; i ++)
				{
					listDevices_scenes[i].devicesId = -1;
					listDevices_scenes[i].flag = false;
				}
				StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetSceneDeviceList(UserID, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, (result) =>
				{
					// When the server already has device records, all of them are deleted by id
					// first, so the local records replace them rather than add to them.
					if (result != null && result.IsOK() && result.Data.Count > 0)
					{
						string ids = string.Empty;
						result.Data.ForEach(ds =>
						{
							if(string.IsNullOrEmpty(ids))
							{
								ids = ds.DeviceId.ToString();
							}
							else
							{
								ids = ids + "," +ds.DeviceId;
							}
						});
						
						if(!string.IsNullOrEmpty(ids))
						{
							StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.DeleteSceneDevicesByIds(ids, (result2) => {

								for(int i = 0; i < listDevices_scenes.Count; i++)
								{
									if(!listDevices_scenes[i].flag)
									{
										// flag is set true only while the record is serialized, so
										// the uploaded JSON carries true; in memory it stays false
										// until the server confirms.
										listDevices_scenes[i].flag = true;
										string data = JsonUtility.ToJson (listDevices_scenes[i]);
										listDevices_scenes[i].flag = false;
										// The index is copied into a fresh local so each callback
										// writes back to its own record and not to the loop's
										// final index.
										int count = i;
										StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateSceneDevices(listDevices_scenes[count].devicesId, UserID, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, data, (result3)=>
										{
											if(result3 != null && result3.IsOK())
											{
												listDevices_scenes[count].devicesId = result3.Data;
												listDevices_scenes[count].flag = true;
											}
										}));
									}
								}

							}));
						}
					}
					else
					{
						for(int i = 0; i < listDevices_scenes.Count; i++)
						{
							if(!listDevices_scenes[i].flag)
							{
								listDevices_scenes[i].flag = true;
								string data = JsonUtility.ToJson (listDevices_scenes[i]);
								listDevices_scenes[i].flag = false;
								int count = i;
								StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateSceneDevices(listDevices_scenes[count].devicesId, UserID, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, data, (result3)=>
								{
									if(result3 != null && result3.IsOK())
									{
										listDevices_scenes[count].devicesId = result3.Data;
										listDevices_scenes[count].flag = true;
									}
								}));
							}
						}
					}

					// These run as soon as the device list arrives, without waiting for the
					// re-uploads started above.
					SingletonMonoBehaviour<UIController>.Instance.DataLoaded();
					SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView();
					SingletonMonoBehaviour<UIController>.Instance.Logined();

					loadFinish = true;
				}));

			}
			else
			{
				SingletonMonoBehaviour<HomeMapViewer>.Instance.LoadMarksData(true, () => {

					UIController.LoadInfo = "加载中....";
					LoadConnectionsData(() => {

						UIController.LoadInfo = "加载中.....";
						LoadAllDevices (() => {
							SingletonMonoBehaviour<UIController>.Instance.DataLoaded ();

							SingletonMonoBehaviour<DrawHelper>.Instance.GenerateLansView ();

							SingletonMonoBehaviour<UIController>.Instance.Logined ();

							loadFinish = true;
						});

					});
				});
			}


		};
		LoadDataId(action);
	}

	/// <summary>
	/// Takes the first cable record on the server, stores its id and JSON, and reports an update
	/// when the server's dataNum is higher than the local one. A JSON parse failure is logged and
	/// counts as no update; the callback runs in every case.
	/// </summary>
	public void LoadDataId(UnityAction<bool> action)
	{
		bool isUpdate = false;
		StartCoroutine (SingletonMonoBehaviour<HttpHelper>.Instance.GetConnectionList(currUser.UserId, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, (result) => 
		{
			if (result != null && result.IsOK() && result.Data.Count>0)
			{
				HRConnection data = result.Data[0];
				connectionId = data.ConnectionId;
				try
				{
					LansDataVo ld=  JsonUtility.FromJson<LansDataVo>(data.MetaData);
					if(ld != null)
					{
						isUpdate = dataNum < ld.dataNum;
						landataStr = data.MetaData;
					}
				}
				catch(Exception e)
				{
					DebugPanel.LogInfo(data.MetaData.Length + e.Message);
				}
			}

			action(isUpdate);
		}));
	}

	/// <summary>
	/// dataNum itself is not changed here: with dataNum at 5, the file gets 6 while the field stays
	/// 5 until the file is loaded again.
	/// </summary>
	public void SaveLocalData()
	{
		lastData.dataNum = dataNum + 1;
		lastData.listLans.lans = listLanData;
		lastData.listSceneData = listDevices_scenes;
		lastData.mapdata = SingletonMonoBehaviour<HomeMapViewer>.Instance.GetMarksData();

		string json = JsonUtility.ToJson(lastData);

		string path = localPath + currUser.UserId + ".db";
		DataHelper.WirteReFile(Application.streamingAssetsPath, path, json);
	}

	/// <summary>
	/// When devices changed, the open scene's record is rebuilt from listCabinet. It replaces the
	/// old record under the same scene key and keeps the old server id, so the server updates that
	/// record in place rather than adding a new one. UDP packets are resent whether or not anything
	/// changed.
	/// </summary>
	public void SaveDevices()
	{
		if(DevicesChanged)
		{
			isCompelet = false;
			DevicesChanged = false;
			var exist_scene = listDevices_scenes.Find(ele => SceneSN(ele) == SceneSN(null));

			string gisId = GetConnectionMd5_FileName();
			DevicesDataVo new_ds = new DevicesDataVo();
			new_ds.InitData(listCabinet, gisId);

			string currSN = SceneSN(null);
		
			new_ds.flag = true;
			if(exist_scene != null)
			{
				listDevices_scenes.Remove(exist_scene);
				new_ds.devicesId = exist_scene.devicesId;
			}
			string newDataJson = JsonUtility.ToJson(new_ds);
			new_ds.flag = false;
			listDevices_scenes.Add(new_ds);
			StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateSceneDevices(new_ds.devicesId, UserID, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, newDataJson, (result) =>
			{
				// The scene may have changed before the reply arrives, so devicesId is updated
				// only if the same scene is still open; the stored record is always found by the
				// captured key.
				if (result != null && result.IsOK())
				{
					if(currSN == SceneSN(null))
					{
						devicesId = result.Data;
					}
					for(int i = 0; i< listDevices_scenes.Count;i ++)
					{
						if(SceneSN(listDevices_scenes[i]) == currSN)
						{
							listDevices_scenes[i].devicesId = result.Data;
							listDevices_scenes[i].flag = true;
							break;
						}
					}
					Toaster.Toast("信息保存成功！");
				}
			}));
		}


		SendDev ();
	}


	/// <summary>
	/// Sends every scene's terminals and devices as separate UDP packets, staggered 0.1 s apart.
	/// For example, two terminals and one device fire at 0.1, 0.2 and 0.3 s. The new installid
	/// marks them as one batch.
	/// </summary>
	public void SendDev()
	{

		installid++;
		// Earlier device sends on this component are cancelled and the queue is cleared before the
		// new batch is built.
		CancelInvoke ("sendDevInfo");
		sendtime = 0.0f;
		udpSend1.devInfo.Clear ();
		for(int j = 0; j < listDevices_scenes.Count; j++)
		{
			for(int k = 0;k < listDevices_scenes[j].cabinets.Count; k++)
			{
				// A terminal packet carries that cabinet plus the plugs whose parentSN is the
				// cabinet's SN.
				if(listDevices_scenes[j].cabinets[k].prefabName.Contains("terminal"))
				{
					DevicInfo devInfo = new DevicInfo ();

					devInfo.id = installid;
					DevicesDataVo data = new DevicesDataVo ();
					data.cabinets.Add(listDevices_scenes[j].cabinets[k]);

					for(int h = 0; h < listDevices_scenes[j].plugs.Count; h++)
					{
						if(listDevices_scenes[j].plugs[h].parentSN == listDevices_scenes[j].cabinets[k].sNumber)
							data.plugs.Add(listDevices_scenes[j].plugs[h]);
					}

					devInfo.metaData = data;
					string devInfoMessage = JsonUtility.ToJson(devInfo);
					udpSend1.devInfo.Add(devInfoMessage);

					sendtime += 0.1f;
					udpSend1.invok("sendDevInfo", sendtime);
				}
			}

			for (int i = 0; i < listDevices_scenes [j].devices.Count; i++) {
				SendDevInfo(listDevices_scenes [j], i);
			}


		}

		// If there was nothing to send, an empty packet still goes out, so the receiver sees the
		// new batch id.
		if(sendtime == 0)
		{
			DevicInfo devInfo = new DevicInfo ();
			devInfo.id = installid;
			devInfo.metaData = new DevicesDataVo ();
			string devInfoMessage = JsonUtility.ToJson(devInfo);
			udpSend1.devInfo.Add(devInfoMessage);
			sendtime += 0.1f;
			udpSend1.invok("sendDevInfo", sendtime);
		}

		isCompelet = true;
	}

	/// <summary>
	/// Packs one device with its boards (boards whose parentSN is the device SN), those boards'
	/// plugs, and plugs mounted on the device itself. The packet is scheduled 0.1 s after the
	/// previous one.
	/// </summary>
	public void SendDevInfo(DevicesDataVo data, int deviceIndex)
	{
		DevicInfo devInfo = new DevicInfo ();
		devInfo.id = installid;
		
		DevicesDataVo deviceData = new DevicesDataVo ();

		deviceData.devices.Add (data.devices[deviceIndex]);
		for (int j = 0; j < data.boards.Count; j++) {

			if (data.boards[j].parentSN == data.devices[deviceIndex].sNumber) {
				deviceData.boards.Add (data.boards [j]);
			for (int k = 0; k < data.plugs.Count; k++) {

				if (data.boards [j].sNumber == data.plugs [k].parentSN) {
					deviceData.plugs.Add (data.plugs [k]);
				}
			}
			}
		}

		for (int k = 0; k < data.plugs.Count; k++) {
			
			if (data.plugs [k].parentSN == data.devices[deviceIndex].sNumber) {
				deviceData.plugs.Add (data.plugs [k]);
			}
		}


		devInfo.metaData = deviceData;

		string devInfoMessage = JsonUtility.ToJson(devInfo);
		udpSend1.devInfo.Add(devInfoMessage);
		sendtime += 0.1f;

		udpSend1.invok("sendDevInfo", sendtime);
	}
	
	/// <summary>
	/// Uploads every scene's cables as one record under connectionId; a successful reply stores the
	/// returned id and the sent JSON. UDP cable packets are queued right away, without waiting for
	/// the reply.
	/// </summary>
	public void SaveConnectionsData()
	{
		ConnectionsChanged = false;
		LansDataVo ld = new LansDataVo ();
		ld.InitData (listLanData);
		var data = JsonUtility.ToJson (ld);
		isScussces = false;
		StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateConnection(connectionId, UserID, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, data, (result) =>
		{
			if (result != null && result.IsOK())
			{
				isScussces = true;
				connectionId = result.Data;

				landataStr = data;
				Toaster.Toast("信息保存成功！");
			}
		}));

		SendLineInfo ();
	}

	/// <summary>
	/// Splits the cables into UDP packets of three, so seven cables make packets of 3, 3 and 1,
	/// each tagged with the new linkid. With no cables, one empty packet is queued. The packets are
	/// only queued here; FixedUpdate sends them.
	/// </summary>
	public void SendLineInfo()
	{
		CancelInvoke ("sendLinInfo");
		linkid++;
		int batchCount = 0;

		if(listLanData.Count == 0)
		{
			LinkInfo linkInfo = new LinkInfo ();
			linkInfo.id = linkid;
			LansDataVo data = new LansDataVo ();
			data.InitData (listLanData);
			linkInfo.metaData = data;
			string linkInfoMessage = JsonUtility.ToJson(linkInfo);
			udpSend1.lineInfo.Add(linkInfoMessage);
			return;
		}
		List<LanData> lds = new List<LanData> ();
		List<LanData> batch = new List<LanData> ();
		for(int i = 0; i < listLanData.Count; i++) {
			lds.Add (listLanData[i]);
		}

		while (lds.Count > 0) {
			batch.Add (lds [0]);
			lds.RemoveAt (0);
			batchCount++;
			if (batchCount == 3) {
				batchCount = 0;
				LinkInfo linkInfo = new LinkInfo ();
				LansDataVo data = new LansDataVo ();
				linkInfo.id = linkid;

				data.InitData (batch);
				linkInfo.metaData = data;
				string linkInfoMessage = JsonUtility.ToJson(linkInfo);
				udpSend1.lineInfo.Add(linkInfoMessage);
				batch.Clear ();
			}
		}
		if (batch.Count > 0) {
			LinkInfo linkInfo = new LinkInfo ();
			LansDataVo data = new LansDataVo ();
			linkInfo.id = linkid;

			data.InitData (batch);
			linkInfo.metaData = data;
			string linkInfoMessage = JsonUtility.ToJson(linkInfo);
			udpSend1.lineInfo.Add(linkInfoMessage);
			batch.Clear ();
		}
		
	}

	public void SendInfo()
	{
		Debug.Log ("SendInfo");
		SendDev ();
		SendLineInfo ();
	}

	/// <summary>
	/// Cable packets are sent one at a time, each after more than 0.1 s has built up, and only once
	/// device sending has finished and the device queue is empty. This keeps the two kinds of
	/// packet from interleaving.
	/// </summary>
	void FixedUpdate()
	{
		if (isCompelet && udpSend1.devInfo.Count <= 0 && udpSend1.lineInfo.Count>0)
		{
			lineTime += Time.deltaTime;
			if (lineTime > 0.1f)
			{
				lineTime = 0;
				udpSend1.sendString (udpSend1.lineInfo [0]);
				udpSend1.lineInfo.RemoveAt (0);
			}
		}
	}

	#endregion
	/// <summary>
	/// Merges server device records into the local list by scene key. For a duplicate key, the
	/// record with the higher server id wins. Keys not yet present are appended. The callback runs
	/// even when the request fails.
	/// </summary>
	public void LoadAllDevices(UnityAction loadedFn)
	{
		StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetSceneDeviceList(UserID, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, (result) =>
		{
			if (result != null && result.IsOK())
			{
				result.Data.ForEach(ds =>
				{
					DevicesDataVo datavo = JsonUtility.FromJson<DevicesDataVo>(ds.MetaData);
					datavo.devicesId = ds.DeviceId;
					for(int i = 0; i < listDevices_scenes.Count; i++)
					{
						if(SceneSN(listDevices_scenes[i]) == SceneSN(datavo))
						{
							listDevices_scenes[i] = datavo.devicesId > listDevices_scenes[i].devicesId ? datavo : listDevices_scenes[i];
							break;
						}
					}
					if(!listDevices_scenes.Exists(ele => SceneSN(ele) == SceneSN(datavo)))
					{
						listDevices_scenes.Add(datavo);
					}
				});
			}

			loadedFn();
		}));
	}

	/// <summary>
	/// Clears the drawn scene and rebuilds it from the record whose five SNs match the statics. If
	/// no record matches, devicesId stays -1 and nothing is drawn.
	/// </summary>
	public void LoadDevices()
	{
		SingletonMonoBehaviour<DrawHelper>.Instance.Clear();
		devicesId = -1;
		levelName = GetConnectionMd5_FileName ();

		DevicesDataVo currDepartmentData = listDevices_scenes.Find (ele => ele.buildSN == BuildSN && ele.worldMapSN == WorldMapSN && ele.areaMapSN == AreaMapSN && ele.roomFirstSN == RoomFirstSN && ele.roomSecondSN == RoomSecondSN);
		if (currDepartmentData != null)
		{
			devicesId = currDepartmentData.devicesId;
			SingletonMonoBehaviour<DrawHelper>.Instance.GenerateDevicesView(currDepartmentData);
			SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(-1);
		}
		else
		{
			DebugPanel.LogInfo("此场景没有设备数据");
		}
	}

	#region 删除

	public void DelDevices(string areaMapSN)
	{
	}

	#endregion

	/// <summary>
	/// The list is cleared before the request, so a failed request leaves it empty. When the server
	/// has several cable records, the one with the highest ConnectionId is used.
	/// </summary>
	public void LoadConnectionsData(UnityAction loadedFn)
	{
		listLanData.Clear();

		StartCoroutine (SingletonMonoBehaviour<HttpHelper>.Instance.GetConnectionList(currUser.UserId, SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId, (result) => {

			if (result != null && result.IsOK() && result.Data.Count>0)
			{
				HRConnection theData = result.Data[0];
				result.Data.ForEach(ele =>
					{
						theData = ele.ConnectionId > theData.ConnectionId ? ele : theData;
					});
				connectionId = theData.ConnectionId;
				try
				{
					LansDataVo temp = JsonUtility.FromJson<LansDataVo>(theData.MetaData);
					if(temp != null)
					{
						listLanData.AddRange(temp.lans);
						landataStr = theData.MetaData;
					}
				}
				catch(Exception e)
				{
					DebugPanel.LogInfo(theData.MetaData.Length+ e.Message);
				}
			}

			loadedFn();
		}));
	}

	private string GetConnectionFilePath()
	{
		string userId = CGTools.Str2Md5 (currUser.UserId.ToString ());
		return "scene_connection_data/" + userId;
	}

	/// <summary>
	/// The joined string always holds the four separators, so it is never empty and the hash is
	/// always taken. Null is returned only when hashing throws.
	/// </summary>
	public string GetConnectionMd5_FileName()
	{
		string levelName = null;

		try
		{
			string levelNameStr =  WorldMapSN + "_" + AreaMapSN + "_" + BuildSN + "_" + RoomFirstSN + "_" + RoomSecondSN;

			if (!string.IsNullOrEmpty(levelNameStr))
			{
				levelName = CGTools.Str2Md5(levelNameStr);
			}
		}
		catch (Exception e)
		{
			DebugPanel.LogInfo("GetConnectionMd5_FileName: " + e.Message);
		}

		return levelName;
	}

	/// <summary>
	/// Slash-joined path that skips empty room levels: area "A1", build "B2" and first room "R3"
	/// give "A1/B2/R3".
	/// </summary>
	public string GetCurrSeqNum()
	{
		string currSeqNum = AreaMapSN + "/" + BuildSN;
		if(!string.IsNullOrEmpty(RoomFirstSN))
		{
			currSeqNum += "/" + RoomFirstSN;
		}
		if(!string.IsNullOrEmpty(RoomSecondSN))
		{
			currSeqNum += "/" + RoomSecondSN;
		}

		return currSeqNum;
	}

	#endregion

	#region Operate line

	public void ClearLineFrames()
	{
		lineFrames.Clear();
		lineVFrames.Clear();
	}

	/// <summary>
	/// Clears the open scene's caches and destroys drawn cables; listLanData is kept, so cables in
	/// other scenes survive.
	/// </summary>
	public void Clear()
	{
		listCabinet.Clear();
		listLanView.Clear();
		dicSNAttachBase.Clear();

		CGTools.DestroyAllChildren(curveLineParent.transform);
	}

	/// <summary>
	/// Puts the plugs back to the unplugged state before the view is removed and destroyed.
	/// </summary>
	public void RemoveLanView(LanView lan)
	{
		if (listLanView.Contains (lan)) {
			lan.SetPlugOutStatus ();
			listLanView.Remove (lan);

			ConnectionsChanged = true;

			CGTools.Destroy (lan.gameObject);
		}
	}

	public LanData removeLanData;
	/// <summary>
	/// Removes every cable whose first corner has the same plug SN as lan, together with all views
	/// bound to those cables.
	/// </summary>
	public void RemoveLanData(LanData lan)
	{
		removeLanData = lan;
		var ld = listLanData.FindAll(ele => lan.c1Meta.sNumber == ele.c1Meta.sNumber);
		if(ld.Count > 0)
		{
			for(int i = 0;i< ld.Count;i ++)
				listLanData.Remove(ld[i]);
			ConnectionsChanged = true;
			var views =  listLanView.FindAll(ele => ele.data.c1Meta.sNumber == ld[0].c1Meta.sNumber);
			for(int i = 0;i < views.Count ;i ++)
			{
				RemoveLanView(views[i]);
			}
		}
	}

	/// <summary>
	/// Same as RemoveLanData, but cables are matched by their own SN instead of their first corner.
	/// </summary>
	public void RemoveLan(LanData lan)
	{
		removeLanData = lan;
		var ld = listLanData.FindAll(ele => lan.sNumber == ele.sNumber);
		if(ld.Count > 0)
		{
			for(int i = 0;i< ld.Count;i ++)
				listLanData.Remove(ld[i]);
			ConnectionsChanged = true;
			var views =  listLanView.FindAll(ele => ele.data.sNumber== ld[0].sNumber);
			for(int i = 0;i < views.Count ;i ++)
			{
				RemoveLanView(views[i]);
			}
		}
	}

	private void AddLanView(LanView lan, string lanDataId)
	{
		if (!listLanView.Contains(lan))
		{
			lan.data.userId = currUser.UserId;
			listLanView.Add(lan);
			AddLanData(lan.data, lanDataId);
		}
	}

	/// <summary>
	/// A cable is added unless dataId names a cable that already exists; an empty dataId always
	/// adds.
	/// </summary>
	public void AddLanData(LanData data, string dataId)
	{
		LanData existing = null;
		if (!string.IsNullOrEmpty(dataId))
		{
			existing = listLanData.Find(ele => ele.sNumber == dataId);
		}
		if (existing == null)
		{ 
			listLanData.Add(data);
		}
	}

	public bool HasMiddleCorners()
	{
		return lanC2M_MetaData != null && lanC1M_MetaData != null;
	}

	/// <summary>
	/// Builds the cable-corner record for a plug from the open scene's statics and the plug's
	/// parents. The scene id is the second room when one is set, otherwise the first. Parents are
	/// checked in this order: cabinet, device, board, power. A later match overwrites the device
	/// fields set by an earlier one.
	/// </summary>
	public LanCornerMetaData GetLanCorner(PlugView pv)
	{
		LanCornerMetaData tempCorner = new LanCornerMetaData();
		tempCorner.sNumber = pv.data.sNumber;
		tempCorner.levelName = CurrSceneLevelName;
		tempCorner.sceneId = string.IsNullOrEmpty(RoomSecondSN) ? RoomFirstSN : RoomSecondSN;
		tempCorner.WorldMapSN =  WorldMapSN;
		tempCorner.AreaMapSN =  AreaMapSN;
		tempCorner.BuildSN =  BuildSN;
		tempCorner.RoomFirstSN =  RoomFirstSN;
		tempCorner.RoomSecondSN =  RoomSecondSN;
		tempCorner.WorldMapName = WorldMapName;
		tempCorner.AreaMapName = AreaMapName;
		tempCorner.BuildName = BuildName;
		tempCorner.RoomFirstName =  RoomFirstName;
		tempCorner.RoomSecondName =  RoomSecondName;

		AttachBase owner = null;
		owner = pv.gameObject.GetComponentInParent<CabinetView>();
		if(owner)
		{
			tempCorner.CabinetName = owner.title;
			tempCorner.CabinetSN = owner.sNumber;
			// A cabinet fills the device fields only when its title names one of these types;
			// other cabinets fill just the cabinet fields.
			if (owner.title.Contains ("CIR") || owner.title.Contains ("调度台")) {
				tempCorner.DeviceName = owner.title;
				tempCorner.DeviceSN = (owner).sNumber;
				tempCorner.DeviceType = owner.GetComponent<DeviceItemView_prefab> ().data.DeviceType;
			} else if (owner.title.Contains ("摄像头") || owner.title.Contains ("视频终端")) {
				tempCorner.DeviceName = owner.title;
				tempCorner.DeviceSN = (owner).sNumber;
				tempCorner.DeviceType = owner.GetComponent<DeviceItemView_prefab> ().data.DeviceType;
			}
		}
		owner = pv.gameObject.GetComponentInParent<DeviceView>();
		if(owner)
		{
			tempCorner.DeviceName = owner.title;
			tempCorner.DeviceSN = owner.sNumber;
			tempCorner.DeviceType = owner.GetComponent<DeviceItemView_prefab> ().data.DeviceType;
		}
		owner = pv.gameObject.GetComponentInParent<BoardView>();
		if(owner)
		{
			tempCorner.BoardSlotNumber = ((BoardView)owner).slotNumber;
			tempCorner.BoardSN = owner.sNumber;
			tempCorner.BoardType = owner.GetComponent<DeviceItemView_prefab> ().data.DeviceType;
		}
		owner = pv.gameObject.GetComponentInParent<PowerView>();
		if(owner)
		{
			tempCorner.DeviceName = owner.title;
			tempCorner.DeviceSN = owner.sNumber;
			tempCorner.DeviceType = owner.GetComponent<DeviceItemView_prefab> ().data.DeviceType;
			
		}
		tempCorner.PortName = pv.data.title;
		tempCorner.PortType = pv.data.lanType.ToString ();
		return tempCorner;
	}

	public LanData GetLanDataBy(PlugView c1,PlugView c2)
	{

		LanData lan = new LanData();
		lan.c1Number = c1.data.sNumber;
		lan.c2Number = c2.data.sNumber;

		lan.userId = currUser.UserId;
		lan.GenerateSN ();
		lan.UpdateMetaData ();
		return lan;
	}

	/// <summary>
	/// lanView starts null, so a new LanView is always created, registered and given connectors;
	/// the PlugMap passed to SetPlugs is null.
	/// </summary>
	public LanView GetLanViewBy(PlugView pv1,PlugView pv2,out bool isGenerated,string exeptId = "")
	{
		isGenerated = false;
		LanView lanView = null;
		PlugMap jt = null;


		if(lanView == null)
		{
			var go = Instantiate(curveRenderer);
			go.transform.SetParent(curveLineParent.transform);
			lanView = go.GetComponent<LanView>();
			AddLanView(lanView,exeptId);
			isGenerated = true;
			CreateJTs(pv1,pv2);
		}
		lanView.SetPlugs(pv1, pv2,jt);
		return lanView;
	}

	/// <summary>
	/// Picks the connector map for a plug's cable type. With several candidates, the first one
	/// whose prefab name appears in the plug's name wins. With exactly one, that one is used. With
	/// none, or no name match, the miss is logged and null is returned.
	/// </summary>
	public static PlugMap GetJtByPlugView(PlugView tPv)
	{
		PlugMap rPm = null;

		var plugMaps = SingletonMonoBehaviour<UIController>.Instance.devicesConfig.plugMaps.FindAll(ele => ele.type == tPv.data.lanType);

		if(plugMaps.Count>1)
		{
			rPm = plugMaps.Find(ele=>tPv.name.Contains(ele.prefabPt.name));
		}
		else if(plugMaps.Count == 1)
		{
			rPm = plugMaps[0];
		}

		if(rPm == null)
		{
			DebugPanel.LogInfo("没有找到与 " + tPv.name + " 比对的接头");
		}

		return rPm;
	}

	/// <summary>
	/// Marks both plugs as plugged in and puts a connector model on each. A plug gets one only if
	/// it has no children yet, which keeps repeated calls from stacking connectors, and only if its
	/// title names none of the excluded power and radio ports.
	/// </summary>
	public static void CreateJTs(PlugView pv1,PlugView pv2)
	{
		if(pv1 != null)
		{
			pv1.plugIn = true;
		}
		if(pv2 != null)
		{
			pv2.plugIn = true;
		}


		if(
			(pv1 != null && pv1.transform.childCount == 0 && !pv1.data.title.Contains("UPS"))
			&&!pv1.data.title.Contains("PWR_AC_Y") && !pv1.data.title.Contains("PWR_AC_G") && !pv1.data.title.Contains("PWR_AC_R") && !pv1.data.title.Contains("PWR_AC_B")
			&&!pv1.data.title.Contains("PWR_DC_P") && !pv1.data.title.Contains("PWR_DC_N")&&!pv1.data.title.Contains("PWR_DC_AC_P")&&!pv1.data.title.Contains("PWR_DC_AC_N")
			&&!pv1.data.title.Contains("GPRS") && !pv1.data.title.Contains("GPS") && !pv1.data.title.Contains("GSM-R") && !pv1.data.title.Contains("450") && !pv1.data.title.Contains("PWRF")
			)
		{
			PlugMap jt = GetJtByPlugView(pv1);
			if(jt!=null)
			{
				GameObject jtGo = null;
				// For PWRA plugs, the plug name chooses between the two power connector prefabs;
				// every other plug uses its mapped prefab.
				if (pv1.pwrtype == PwrType.PWRA && pv1.name.Contains ("PWR")) {
					jtGo = Instantiate(SingletonMonoBehaviour<UIController>.Instance.devicesConfig.pwrJtB);
					jtGo.transform.localEulerAngles = new Vector3 (0, 180, 0);
				} else if (pv1.pwrtype == PwrType.PWRA && !pv1.name.Contains ("PWR")) {
					jtGo = Instantiate(SingletonMonoBehaviour<UIController>.Instance.devicesConfig.pwrJtF);
					jtGo.transform.localEulerAngles = new Vector3 (0, 180, 0);
				} else {
					jtGo = Instantiate (jt.prefabJt);
					jtGo.transform.localEulerAngles = new Vector3 (0, 180, 0);
				}
				jtGo.transform.SetParent(pv1.transform);
				jtGo.transform.localPosition = new Vector3(0,0,0);
			}
			else
			{
				Debug.LogWarning("没有找到" + pv1.name + "的接头");
			}
		}

		if(
			(pv2!=null && pv2.transform.childCount == 0 && !pv2.data.title.Contains("UPS"))
			&&!pv2.data.title.Contains("PWR_AC_Y") && !pv2.data.title.Contains("PWR_AC_G") && !pv2.data.title.Contains("PWR_AC_R") && !pv2.data.title.Contains("PWR_AC_B")
			&&!pv2.data.title.Contains("PWR_DC_P") && !pv2.data.title.Contains("PWR_DC_N")&&!pv2.data.title.Contains("PWR_DC_AC_P")&&!pv2.data.title.Contains("PWR_DC_AC_N")
			&&!pv2.data.title.Contains("GPRS") && !pv2.data.title.Contains("GPS") && !pv2.data.title.Contains("GSM-R")&& !pv2.data.title.Contains("450") && !pv2.data.title.Contains("PWRF")
			)
		{
			PlugMap jt = GetJtByPlugView(pv2);
			if(jt!=null)
				{
					GameObject jtGo = null;
					if (pv2.pwrtype == PwrType.PWRA && pv2.name.Contains ("PWR")) {
						jtGo = Instantiate (SingletonMonoBehaviour<UIController>.Instance.devicesConfig.pwrJtB);
						jtGo.transform.localEulerAngles = new Vector3 (0, 180, 0);
					} else if (pv2.pwrtype == PwrType.PWRA && !pv2.name.Contains ("PWR")) {
						jtGo = Instantiate (SingletonMonoBehaviour<UIController>.Instance.devicesConfig.pwrJtF);
				} else {
					jtGo = Instantiate (jt.prefabJt);
					}
					jtGo.transform.SetParent (pv2.transform);
					jtGo.transform.localEulerAngles = new Vector3 (0, 180, 0);
					jtGo.transform.localPosition = new Vector3 (0, 0, 0);
				}
		}
	}

	/// <summary>
	/// Shows a device tip and a signal range on each building element whose SN matches a device
	/// record in the current area that has at least one cabinet.
	/// </summary>
	public void GenerateBuildingInfos()
	{
		//查询当前房间，Build上面还会有 AreaMapSN,BuildSN  的专属
		List<UIBuildElement> ubes = new List<UIBuildElement>(GameObject.FindObjectsOfType<UIBuildElement>());

		// This local list shadows the field of the same name, but it holds only the current area's
		// records.
		List<DevicesDataVo> listDevices_scenes = SingletonMonoBehaviour<VRController>.Instance.listDevices_scenes.FindAll(ele => ele.areaMapSN == AreaMapSN);
		listDevices_scenes.ForEach(ds => {
			ubes.ForEach(ub =>
				{
					if (ds.cabinets.Count>0&&ub.sn == ds.buildSN)
					{
						ub.CreateHasDevicesTip(bdHasDeviceTipPrefab);
						ub.CreateSingleRange(ds ,signalRangePrefab);
					}
				});
		});
	}

	/// <summary>
	/// Chooses the cable material. For power cables, the first plug's title picks it: substring
	/// tests for the DC poles, exact matches for the AC and UPS titles, then the UPS device, DC-AC
	/// and PWRF cases. Anything else uses the index equal to the cable type, so "PWR_DC_P1" gives
	/// lanMat[9]. The power branch needs at least 17 materials.
	/// </summary>
	public Material GetLanMaterialBy(LanType lanType,PlugView c1)
	{
		currLanType = lanType;
		if (lanType == LanType.PWR) {
			if (c1.data.title.Contains ("PWR_DC_P")) {
				currMatLan = lanMat [9];
				return lanMat [9];
			}
			else if (c1.data.title.Contains ("PWR_DC_N")) {
				currMatLan = lanMat [4];
				return lanMat [4];
			}
			else if(c1.data.title == "PWR_AC_Y")
			{
				currMatLan = lanMat [11];
				return lanMat [11];	
			}
			else if(c1.data.title == "PWR_AC_G")
			{
				currMatLan = lanMat [12];
				return lanMat [12];	
			}
			else if(c1.data.title == "PWR_AC_R")
			{
				currMatLan = lanMat [13];
				return lanMat [13];	
			}
			else if(c1.data.title == "PWR_AC_B")
			{
				currMatLan = lanMat [14];
				return lanMat [14];	
			}
			else if(c1.data.title == "PWR_AC_UPS_R")
			{
				currMatLan = lanMat [15];
				return lanMat [15];	
			}
			else if(c1.data.title == "PWR_AC_UPS_B")
			{
				currMatLan = lanMat [16];
				return lanMat [16];	
			}
			else if(c1.devices == Devices.ups)
			{
				currMatLan = lanMat [4];
				return lanMat [4];	
			}
			else if(c1.data.title.Contains("PWR_DC_AC_N")||c1.data.title.Contains("PWR_DC_AC_P"))
			{
				currMatLan = lanMat [4];
				return lanMat [4];	
			}
			else if(c1.data.title.Contains("PWRF"))
			{
				currMatLan = lanMat [4];
				return lanMat [4];	
			}
			else
			{
				currMatLan = lanMat[(int)lanType];
				return lanMat[(int)lanType];
			}
		}
		else
		{
			currMatLan = lanMat[(int)lanType];
			return lanMat[(int)lanType];
		}
	}

	/// <summary>
	/// A power cable between a power cabinet and a battery gets lanMat[4], whichever plug is on
	/// which end; every other case falls back to the single-plug rules.
	/// </summary>
	public Material GetLanMaterialBy(LanType lanType, PlugView c1, PlugView c2)
	{
		currLanType = lanType;
		if (lanType == LanType.PWR) {
			if (c1.devices == Devices.powerC && c2.devices == Devices.battery || c2.devices == Devices.powerC && c1.devices == Devices.battery) {
				currMatLan = lanMat [4];
				return lanMat [4];
			}
			else
			{
				currMatLan = GetLanMaterialBy(lanType, c1);
				return currMatLan;
			}
		} 
		else 
		{
			currMatLan = GetLanMaterialBy(lanType, c1);
			return currMatLan;
		}
	}
	#endregion

	#region Operation status





	public void UpdateLanViews()
	{
		foreach (LanView lv in listLanView)
		{
			lv.UpdateView();
		}

		DrawHelper.UpdateCurrRoomLanViews();
	}

	/// <summary>
	/// Opens a level on top of the current one. Asking for the level already on top does nothing.
	/// Unsaved marks are saved first. The current level is unloaded but stays in history, so
	/// ReturnBack can restore it.
	/// </summary>
	public void LoadLevelAddtive(string levelName)
	{
		
		string lastLevel = NavHistoryHelper.Peek();
		if (lastLevel.Equals(levelName))
		{
			return;
		}
		else 
		{
			if (HomeMapViewer.MapDataChanged)
			{
				if (SingletonMonoBehaviour<HomeMapViewer>.Instance)
				{
					SingletonMonoBehaviour<HomeMapViewer>.Instance.SaveMarks();
				}
			}
		}

		UnloadLastScene(true);

		NavHistoryHelper.Push(levelName);
		
		StartCoroutine(LoadNextScene());

		UpdateStatus();

		SingletonMonoBehaviour<DrawHelper>.Instance.Clear();

		if(SingletonMonoBehaviour<CameraFollow>.Instance.freeView)
		{
			cameraHelper.GetComponent<CameraControll>().ChangeView();
		}
	}

    /// <summary>
    /// noSaveOnce skips exactly one save and is then cleared; ReloadAll uses this so that returning
    /// home before a reload writes nothing.
    /// </summary>
    public void AutoSaveDatas()
    {
        if (!noSaveOnce)
        {
            SaveDevices();
            SaveConnectionsData();
            SaveLocalData();
        }
        noSaveOnce = false;
    }

    bool noSaveOnce;

	/// <summary>
	/// Saves, pops and unloads the current level, then loads the new top of history again; with no
	/// history left, the map panel is shown.
	/// </summary>
	public void ReturnBack()
	{
        AutoSaveDatas();

		UnloadLastScene(false);

		StartCoroutine(LoadNextScene());

		SingletonMonoBehaviour<UIController>.Instance.PopMapTitle();

		UpdateStatus();

		SingletonMonoBehaviour<DrawHelper>.Instance.Clear();
	}


	/// <summary>
	/// Saves, unloads the current level and clears all history; the level name is reset to "Start".
	/// </summary>
	public void ReturnHome()
	{
        AutoSaveDatas();

		if (NavHistoryHelper.HasHistory())
		{
			UnloadLastScene(false);
		}

		SingletonMonoBehaviour<UIController>.Instance.ClearMapTitle();

		NavHistoryHelper.ClearHistory();

		ShowPanelMap();

		UpdateStatus();

		SingletonMonoBehaviour<DrawHelper>.Instance.Clear();
		CurrSceneLevelName = "Start";
	}

	/// <summary>
	/// peek keeps the unloaded level in history, as LoadLevelAddtive needs; otherwise the level is
	/// popped. With no history, the map panel is shown and nothing is unloaded.
	/// </summary>
	private void UnloadLastScene(bool peek = false)
	{
		if (!NavHistoryHelper.HasHistory())
		{
			ShowPanelMap();
			return;
		}

		Resources.UnloadUnusedAssets();
		string unloadScene = peek ? NavHistoryHelper.Peek() : NavHistoryHelper.Pop();

		SceneManager.UnloadSceneAsync(unloadScene);
	}

	/// <summary>
	/// Loads the level on top of history additively and shows the loading overlay until progress
	/// passes 0.9.
	/// </summary>
	private IEnumerator LoadNextScene()
	{
		if (!NavHistoryHelper.HasHistory())
		{
			ShowPanelMap();
			yield break;
		}

		CurrSceneLevelName = NavHistoryHelper.Peek();

		AsyncOperation async = SceneManager.LoadSceneAsync(CurrSceneLevelName, LoadSceneMode.Additive);
		loading.gameObject.SetActive(true);

		while (async.progress <= 0.9f)
		{
			yield return 0;
		}

		loading.gameObject.SetActive(false);
	}

	private void ShowPanelMap()
	{
		SingletonMonoBehaviour<UIController>.Instance.ShowPanelMap (true);
	}







	/// <summary>
	/// Hides every floor line frame, then shows each one lying within 0.1 on z of any cabinet.
	/// </summary>
	public void UpdateLineFrameStatus()
	{
		lineFrames.ForEach(ele =>
			{
				ele.gameObject.SetActive(false);
			});

		listCabinet.ForEach(cabinet => {

			lineFrames.ForEach(line => 
				{
					if(Mathf.Abs( line.position.z - cabinet.transform.position.z) < .1f)
					{
						line.gameObject.SetActive(true);
					}
				});
		});
	}

	/// <summary>
	/// Lays out a grid of floor frames between the DrawHelper anchor points. The row count is the
	/// forward distance divided by the grid unit, rounded up. Columns are the left-right distance
	/// divided by the frame depth: a span of 6 with frames of depth 0.6 gives 10 columns, 0.6
	/// apart. Row frames start hidden.
	/// </summary>
	public void CreateLineFrames()
	{
		Vector3 leftPoint = SingletonMonoBehaviour<DrawHelper>.Instance.leftPoint.position;
		Vector3 rightPoint = SingletonMonoBehaviour<DrawHelper>.Instance.rightPoint.position;

		Vector3 leftForwardPoint = SingletonMonoBehaviour<DrawHelper>.Instance.leftForwardPoint.position;

		Bounds boundLineFrame = lineFrameFaceRenderer.GetComponent<BoxCollider>().bounds;


		int lengthSeg = Mathf.RoundToInt(Vector3.Distance(leftPoint, rightPoint) / boundLineFrame.size.z) ;
		Vector3 lengthSegStep = (rightPoint - leftPoint) / lengthSeg;

		float forwardUnit = (DrawHelper.gridForwardUnit);
		int lengthForwardSeg = Mathf.CeilToInt(Vector3.Distance(leftPoint, leftForwardPoint) / forwardUnit);
		Vector3 forwardStep = (leftForwardPoint - leftPoint) / lengthForwardSeg;

		int forwardFrameSeg = Mathf.RoundToInt(Vector3.Distance(leftPoint, leftForwardPoint) / boundLineFrame.size.z);

		for (int i = 0; i < lengthForwardSeg; i++)
		{
			// Each row's z is snapped onto the forward grid, and the column positions keep that z.
			float bordLength = DrawHelper.SnapToForwardOnGrid(leftPoint + Vector3.forward * forwardUnit * i);

			for (int j = 0; j < lengthSeg; j++)
			{
				var lineFrame = Instantiate(lineFrameFaceRenderer);
				lineFrame.transform.SetParent(lineFrameParent);

				Vector3 pos = leftPoint + j * lengthSegStep;
				pos.z = bordLength;

				lineFrame.transform.eulerAngles = new Vector3(0, 90, 0);
				lineFrame.transform.position = pos;
				lineFrames.Add(lineFrame.transform);

				lineFrame.SetActive(false);
			}
		}

		forwardStep = (leftForwardPoint - leftPoint) / forwardFrameSeg;
		// The loop bound is inclusive, so a division into n segments places n + 1 upright frames,
		// one at each end.
		for(int i = 0 ; i <= forwardFrameSeg; i++)
		{
			var vLineFrame = Instantiate(lineFrameFaceRenderer);
			vLineFrame.transform.SetParent(lineFrameParent);
			vLineFrame.transform.rotation = Quaternion.identity;
			vLineFrame.transform.position = (leftPoint + i * forwardStep);
			lineVFrames.Add (vLineFrame.transform);
		}
	}

	/// <summary>
	/// The map mode and scene are both cast from the history depth, so two stacked levels give enum
	/// value 2 for each.
	/// </summary>
	private void UpdateStatus()
	{
		currMapMode = (MapMode)NavHistoryHelper.HistoryCount;
		currMapScene = (MapScene)NavHistoryHelper.HistoryCount;

		SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(-1);
		SingletonMonoBehaviour<UIController>.Instance.UpdateStatus();
		SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = null;
		Toaster.TipOff();
		Toaster.HideRoomLinkList();

		lineFrames.Clear();
	}
	#endregion

	#region Shot

	/// <summary>
	/// Renders camShot into a temporary texture as wide as the screen aspect at 128 px high, and
	/// reads the centred 128×128 square as a PNG. On a 1920×1080 screen, the width is about 227.6,
	/// the offset is (int)49.8 = 49, and the square starts at x 49.
	/// </summary>
	public byte[] GetShotData ()
	{
		float offsetX = 0;
		float shotSize = 128;
		float maxWidth = Screen.width * shotSize / Screen.height;
		int difDis = (int)(offsetX * maxWidth / Screen.width);
		difDis += (int)((maxWidth - difDis - shotSize) / 2);
		difDis = Mathf.Max (0, difDis);

		float bigWidth = shotSize;
		Rect screenShotRect = new Rect(difDis, 0, bigWidth , shotSize);


		Camera cm = camShot;
		// The camera's own target is saved and restored, so the capture leaves its normal
		// rendering unchanged.
		RenderTexture rtOld = cm.targetTexture;
		RenderTexture rt = new RenderTexture((int)maxWidth, (int)screenShotRect.height, 0);
		cm.targetTexture = rt;
		cm.Render();

		RenderTexture.active = rt;

		var screenShot = new Texture2D ((int)screenShotRect.width, (int)screenShotRect.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels(screenShotRect, 0, 0);
		screenShot.Apply();

		cm.targetTexture = rtOld;

		RenderTexture.active = null;
		Destroy(rt);

		return screenShot.EncodeToPNG ();

	}

	#endregion

	#region Exit

	public void DoExit()
	{
		Application.Quit();
	}

	#endregion
	#endregion

	#region extra

	/// <summary>
	/// Handles a message from the communication channel. A user-info message starts loading if
	/// nothing has loaded yet and the config step passed; the sender is answered on the first
	/// channel. The first message's title then picks the action, and replies go out on the second
	/// channel. Exceptions anywhere in here are swallowed.
	/// </summary>
	public void HandCmmsMessage(string message)
	{
		try {
			List<MessageItem> messages = MessageHelper.SplitMessage(message);

			if (!MessageHelper.HasMessages (messages)) 
			{
				return;
			}
			// Each reply ends with a null character and a newline.
			string endl = "\0\n";

			if(MessageHelper.IsUserInfo(messages) && !otherDataLoaded && licensed)
			{
				SingletonMonoBehaviour<HomeMapViewer>.Instance.GetCommonUserProjectId(delegate {

					LoadLocalData();


					udpSend0.sendString("UserInfoReceived" + endl);
				});
			}

			switch (messages[0].title) {
			case "system":
				try
				{
					// If the save check throws, the close is confirmed and the app quits.
					SingletonMonoBehaviour<UIController>.Instance.CheckSaveData(true);
				}
				catch
				{
					SingletonMonoBehaviour<UIController>.Instance.closeConfirm = true;
					DoExit();
				}
				break;
			case "mapSn":
				
				CopyIDs ();

				if (!string.IsNullOrEmpty (WorldMapSN)) {
					string sendMessage = "mapSn:" + WorldMapSN + endl;
					// When a room is open, the reply also carries the hashed scene key as
					// levelName.
					if (!string.IsNullOrEmpty (RoomFirstSN)) {
						sendMessage = "mapSn:" + WorldMapSN + ";;levelName:" + GetConnectionMd5_FileName() + endl;
					}
					udpSend1.sendString (sendMessage);
				} else {
					Toaster.Toast ("没有数据");
				}
				break;
			case "warning":
				HandWarnings(messages);
				udpSend1.sendString ("WarningRecieved" + endl);
				break;
            case "reload":
            {
                    ReloadAll();
                    break;
            }
			default:
				break;
			}
		} catch (System.Exception) {
		}
	}

    /// <summary>
    /// Runs only after a full load. It returns home without saving, destroys all drawn cables and
    /// cabinets, clears the data lists and marks, then reloads from the server. The reload starts
    /// after a short no-op tween, so the teardown runs a frame ahead of it.
    /// </summary>
    public void ReloadAll()
    {
        if (otherDataLoaded && loadFinish)
        {
            noSaveOnce = true;
            ReturnHome();
            otherDataLoaded = false;

            isLoad = false;
            loadFinish = false;

            for (int i = 0; i < listLanView.Count; i++)
            {
                CGTools.Destroy(listLanView[i].gameObject);
            }

            CGTools.DestroyAllChildren(SingletonMonoBehaviour<DrawHelper>.Instance.cabinetParent.transform);

            listCabinet.Clear();
            listLanView.Clear();
            listLanData.Clear();
            listDevices_scenes.Clear();

            SingletonMonoBehaviour<HomeMapViewer>.Instance.ClearMarks();
            SingletonMonoBehaviour<HomeMapViewer>.Instance.listWorldMaps.Clear();

            transform.DOMove(transform.position, 0.05f).OnComplete(delegate
            {

                LoadMenusData(delegate
                {
                    isLoad = true;


                        SingletonMonoBehaviour<HomeMapViewer>.Instance.GetCommonUserProjectId(delegate
                        {
                            LoadOtherDatasFromHttp();
                        });
                });
            });
        }
	}

	public void HandCommond (string message)
	{
	}

	/// <summary>
	/// Returns the first attachment in the scene with the given SN, skipping the CIR cabinet clone
	/// so the matching device is found instead; null if none matches.
	/// </summary>
	public GameObject FindSender(string sn)
	{
		AttachBase [] attaches = (AttachBase[])FindObjectsOfType (typeof(AttachBase));
		foreach (AttachBase item in attaches) {
			if (item.sNumber == sn) {
				if(item.name == "0094_Cabine_CIR(Clone)")
					continue;
				else
					return item.transform.gameObject;
			}
		}
		return null;
	}

    /// <summary>
    /// Plays or stops the warning sound depending on whether any pilot light in the scene is in
    /// Error mode.
    /// </summary>
    public void UpdateWarningSound()
	{
		List<PilotLightView> icons = new List<PilotLightView>(GameObject.FindObjectsOfType<PilotLightView>());
		bool hasError = false;
		foreach (var icon in icons) 
		{
			if (icon.LightMode == LightWarningMode.Error) 
			{
				hasError = true;
			}
		}
		SingletonMonoBehaviour<MySoundManager>.Instance.PlayWarning(hasError);
	}

	/// <summary>
	/// Applies each warning to the first device view whose SN matches. Messages with no matching
	/// device are dropped. The sound is updated after all messages are applied.
	/// </summary>
	void HandWarnings(List<MessageItem> messages)
	{
		DeviceView[] deviceViews = (DeviceView[])GameObject.FindObjectsOfType(typeof(DeviceView));
		foreach (MessageItem item in messages)
		{
			for(int j = 0; j < deviceViews.Length; j++)
			{
				CmdWarning wa = item.warning;
				DeviceView dv = deviceViews[j];
				if (dv.sNumber == wa.deviceSN) {
					HandWarnings(dv,wa);
					break;
				}
			}
		}

		UpdateWarningSound();
	}

	/// <summary>
	/// A device with power off shows a hint and is left unchanged. A slot number of -1 applies the
	/// state to every board; any other value applies it only to the board in that slot.
	/// </summary>
	void HandWarnings(DeviceView dev,CmdWarning warning)
	{
		if (!dev.powerIsOn) {
            Toaster.Toast("连接电源线，并打开电源");
            return;
		}
		var boards = new List<BoardView>(dev.GetComponentsInChildren<BoardView> ());
		foreach (var bd in boards) 
		{
			if (warning.boardSlotNumber == -1) 
			{
				ChangePilotLightMode (bd, warning.state);
			} 
			else 
			{
				if(bd.slotNumber == warning.boardSlotNumber)
				{
					ChangePilotLightMode (bd, warning.state);
				}
			}
		}
	}

	void ChangePilotLightMode(BoardView bd,int state)
	{
		var pl =bd.GetComponentInChildren<PilotLightView>();
		if (pl != null)
			pl.SetLightMode(state);
	}
		
	StreamWriter sw;
	FileInfo file_info;
	/// <summary>
	/// The file is deleted before it is opened, so each call leaves it holding only str_info
	/// followed by a line break; isQuit picks create or append only for the first call.
	/// </summary>
	public void WriteFileByLine(string file_path, string file_name, string str_info)
	{
		file_info = new FileInfo(file_path + "//" + file_name);
		file_info.Delete();
		if (isQuit == true)
		{
			isQuit = false;
			sw = file_info.CreateText();
		}
		else
		{
			sw = file_info.AppendText();
		}
		sw.WriteLine(str_info);
		//写入
		sw.Close();
		//关闭 
		sw.Dispose();
		//释放资源
	}
	bool isQuit = true;
	#endregion

}
