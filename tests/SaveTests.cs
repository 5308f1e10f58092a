/*
 * Exercises room saving from end to end: posting devices and connections, the user check before a
 * device post, the per-user local file, the quit prompt for unsaved work, the save button's
 * cooldown, the data file helpers and nearest-point math on a segment. Several tests set static
 * fields on VRController and MessageHelper, which outlive a single test, so the first test resets
 * the serial numbers it set before it returns.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Builds the per-user local file path. For uid "7303" it ends in
    /// StreamingAssets/Data/lc7303.db, which is the file the local-data test reads back; the quit
    /// test expects the file for 1001 not to exist.
    /// </summary>
    static string Local(string uid) { return Engine.DataPath + "/StreamingAssets/Data/lc" + uid + ".db"; }

    /// <summary>
    /// Creates a rack cabinet whose DeviceItemView_prefab carries DeviceType "rack" and registers
    /// it in the controller's cabinet list, which the device-saving tests expect to see serialized
    /// into the first scene entry.
    /// </summary>
    static DeviceView Cabinet(VRController vr, string sn)
    {
        var cab = Engine.New<DeviceView>("Cab", new GameObject("cabinets").transform);
        cab.sNumber = sn;
        cab.prefabName = "rack_01";
        cab.gameObject.AddComponent<DeviceItemView_prefab>().data = new DeviceItemData { DeviceType = "rack" };
        vr.listCabinet.Add(cab);
        return cab;
    }

    [Fact]
    public void SavingTheRoomPostsItsDevicesAndConnections()
    {
        var vr = J.Up("7301");
        // lastUid matches the uid used above; the second test uses a different value and expects
        // the post to be refused.
        MessageHelper.lastUid = "7301";
        VRController.WorldMapSN = "W"; VRController.AreaMapSN = "A";
        Cabinet(vr, "C1");
        vr.listLanData.Add(J.Lan("L1"));
        SingletonMonoBehaviour<UIController>.Instance.SaveRoomData();
        // A positive devicesId marks the scene entry as posted; the success flag and toast must
        // follow, and DevicesChanged must be cleared afterwards.
        Assert.True(Engine.RunUntil(() => vr.listDevices_scenes.Count == 1 && vr.listDevices_scenes[0].devicesId > 0));
        Assert.True(Engine.RunUntil(() => vr.isScussces));
        Assert.True(Engine.Logged("Toast: 信息保存成功！"));
        Assert.False(VRController.DevicesChanged);
        Assert.Contains("C1", J.Rest("SceneDevice/GetSceneDeviceList", "7301"));
        Assert.Contains("L1", J.Rest("connection/GetConnectionList", "7301"));
        Assert.Equal(vr.listDevices_scenes[0].levelName, vr.GetConnectionMd5_FileName());
        // Static serial numbers persist across tests, so they are reset here.
        vr.ClearSNs(); VRController.WorldMapSN = "";
    }

    [Fact]
    public void RoomDevicesAreOnlyPostedForTheUserTheSimulatorConfirmedAndOnlyWhenChanged()
    {
        var vr = J.Up("7302");
        // With a mismatched uid, the test expects an error log, no posted device, and a devicesId
        // that stays -1.
        MessageHelper.lastUid = "someone";
        Cabinet(vr, "C2");
        VRController.DevicesChanged = true;
        vr.SaveDevices();
        // The condition is never true, so this only runs until its 1f limit, which gives any post
        // time to land before the checks.
        Engine.RunUntil(() => false, 1f);
        Assert.True(Engine.Logged("userID出错了"));
        Assert.DoesNotContain("C2", J.Rest("SceneDevice/GetSceneDeviceList", "7302"));
        Assert.Equal(-1, vr.listDevices_scenes[0].devicesId);
        // After the cabinet list is emptied, another SaveDevices call is still expected to leave
        // C2 in the first scene entry's JSON.
        vr.listCabinet.Clear();
        vr.SaveDevices();
        Assert.Contains("C2", JsonUtility.ToJson(vr.listDevices_scenes[0]));
    }

    [Fact]
    public void TheLocalFileHoldsLansScenesAndMapWithTheNextDataNumber()
    {
        var vr = J.Up("7303");
        vr.listLanData.Add(new LanData { sNumber = "L3", lanType = LanType.PWR });
        vr.listDevices_scenes.Add(new DevicesDataVo { levelName = "S3" });
        vr.SaveLocalData();
        var data = JsonUtility.FromJson<LocalData>(File.ReadAllText(Local("7303")));
        // The file stores the controller's dataNum plus one, not its current value.
        Assert.Equal(vr.dataNum + 1, data.dataNum);
        Assert.Equal("L3", data.listLans.lans[0].sNumber);
        Assert.Equal("S3", data.listSceneData[0].levelName);
        Assert.Equal("7303", data.mapdata.user.UserId);
        // JsonUtility writes an enum as its integer value, so the raw text holds the number for
        // PWR.
        Assert.Contains("\"lanType\":" + (int)LanType.PWR, File.ReadAllText(Local("7303")));
    }

    [Fact]
    public void QuittingWithUnsavedWorkAsksFirstAndBeforeLoadingWritesNothing()
    {
        var vr = J.Up("7304");
        vr.listLanData.Add(J.Lan("L4"));
        // With unsaved LAN data, the first Quit is held back by a confirm alert, while L4 is still
        // expected to reach the connection list.
        Application.Quit();
        Assert.False(Application.isQuitting);
        Assert.Equal("<color=#ff0000>数据还未全部保存,确定要现在退出吗?</color>", J.UI("AlertPanel").GetComponent<AlertPanel>().txtConfirm.text);
        Assert.True(Engine.RunUntil(() => J.Rest("connection/GetConnectionList", "7304").Contains("L4")));
        J.UI("AlertPanel").GetComponent<AlertPanel>().DoOKConfirmAction();
        Assert.True(Application.isQuitting);
        J.Up();
        Application.Quit();
        Assert.True(Application.isQuitting);
        Assert.False(File.Exists(Local("1001")));
    }

    [Fact]
    public void ASaveButtonComesBackFiveSecondsAfterUse()
    {
        Engine.Fresh();
        var save = Engine.New<BtnSave>("Save");
        save.gameObject.AddComponent<Button>();
        // Expected timeline: btn shows at once and the Button stays disabled at 4.9 s; by 5.1 s
        // the Button is enabled again and btn is hidden.
        save.ContrlSave(false);
        Assert.True(save.btn.activeSelf);
        EngineLoop.Run(4.9f);
        Assert.False(save.GetComponent<Button>().enabled);
        EngineLoop.Run(0.2f);
        Assert.True(save.GetComponent<Button>().enabled);
        Assert.False(save.btn.activeSelf);
    }

    [Fact]
    public void DataFilesAreWrittenReadListedAndDeleted()
    {
        Engine.Fresh();
        DataHelper.SaveData("Data/t1", "{\"a\":12345}");
        DataHelper.SaveData("Data/t2", "{}");
        Assert.Equal("{\"a\":12345}", DataHelper.LoadData("Data/t1"));
        // A file holding only "{}" reads back as null from LoadData but as an empty string from
        // ReadDoc, while a missing file gives null from both.
        Assert.Null(DataHelper.LoadData("Data/t2"));
        Assert.Null(DataHelper.LoadData("Data/none"));
        Assert.Equal("", DataHelper.ReadDoc("Data/t2.db"));
        Assert.Null(DataHelper.ReadDoc("Data/none.db"));
        Assert.Equal(2, DataHelper.ListFiles("Data", ".db").Count);
        DataHelper.DelFile("Data/t2");
        // The second delete finds no file and logs the missing-file toast.
        DataHelper.DelFile("Data/t2");
        Assert.True(Engine.Logged("Toast: 文件不存在"));
    }

    [Fact]
    public void ASegmentGivesTheNearestPointAndItsDistanceOrMaxBeforeItsStart()
    {
        var seg = new Segment { point0 = new GameObject("p0").transform, point1 = new GameObject("p1").transform };
        seg.point0.position = new Vector3(1, 0, 0);
        seg.point1.position = new Vector3(5, 0, 0);
        // (3,2,0) projects onto the segment from (1,0,0) to (5,0,0) at (3,0,0), 2 units away.
        seg.Calc(new Vector3(3, 2, 0));
        Assert.Equal(new Vector3(3, 0, 0), seg.pPoint);
        Assert.Equal(2f, seg.distPoint);
        // (9,3,0) lies past point1, so the nearest point clamps to (5,0,0), and the distance is
        // sqrt(4² + 3²) = 5.
        seg.Calc(new Vector3(9, 3, 0));
        Assert.Equal(new Vector3(5, 0, 0), seg.pPoint);
        Assert.Equal(5f, seg.distPoint);
        seg.point0.position = Vector3.zero;
        // With point0 at the origin, (-4,1,0) lies before the start, so distPoint is
        // float.MaxValue rather than a clamped distance.
        seg.Calc(new Vector3(-4, 1, 0));
        Assert.Equal(float.MaxValue, seg.distPoint);
    }
}
