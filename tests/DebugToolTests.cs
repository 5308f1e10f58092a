/*
 * Tests four debug helpers against the simulated scene: the F7 log panel, the Delet device cleanup
 * through HttpHelper, the TestHighLight, TestRotation and Save scripts, and MeshC's one-time
 * vertex change. Key presses and scene scripts act only once EngineLoop runs frames, so those
 * steps are followed by Run or Frame before their results are asserted.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Debug log panel, REST cleanup, test scripts.
public class DebugToolTests
{
    [Fact]
    public void F7TogglesTheDebugPanelAndLogLinesCollect()
    {
        Engine.StartScene();
        var panel = GameObject.Find("Controllers/UIRoot/DebugPanel").GetComponent<DebugPanel>();
        Assert.False(panel.innerPanel.activeSelf);
        // The key is read during the loop's frames, so a short run is needed before the inner
        // panel becomes active.
        Input.PressKey(KeyCode.F7);
        EngineLoop.Run(0.05f);
        Assert.True(panel.innerPanel.activeSelf);
        DebugPanel.LogInfo("one");
        DebugPanel.LogInfo("two");
        // Lines are joined with a single newline and no newline follows the last one.
        Assert.Equal("one\ntwo", panel.txtDebug.text);
        panel.ClearInfo();
        Assert.Equal("", panel.txtDebug.text);
        Input.PressKey(KeyCode.F7);
        EngineLoop.Run(0.05f);
        Assert.False(panel.innerPanel.activeSelf);
    }

    [Fact]
    public void DeletFetchesTheTestUsersDevicesAndDeletesThemByIds()
    {
        Engine.Rest();
        Engine.StartScene();
        var http = SingletonMonoBehaviour<HttpHelper>.Instance;
        var tool = Engine.New<GetInterNetInfor>("NetTool");
        tool.Delet();
        // With no devices stored yet, the first Delet only fetches the list, and the missing
        // "11111" log line shows that no delete step ran.
        Assert.True(Engine.RunUntil(() => Engine.Logged("GetSceneDeviceList"), 5f));
        EngineLoop.Run(0.2f);
        Assert.False(Engine.Logged("11111"));
        MessageHelper.lastUid = "11110000";
        int before = EngineLoop.Log.Count;
        int posted = 0;
        // Two devices are posted under the uid just set on MessageHelper; posted counts the
        // callbacks, so the wait ends only after both have run.
        for (int i = 0; i < 2; i++) tool.StartCoroutine(http.AddOrUpdateSceneDevices(-1, "11110000", "33333", "55555555", r => posted++));
        Assert.True(Engine.RunUntil(() => posted == 2, 5f));
        tool.Delet();
        // On failure, the message lists only the log lines written after before was taken.
        Assert.True(Engine.RunUntil(() => Engine.Logged("11111"), 10f), string.Join(" / ", EngineLoop.Log.Skip(before)));
        int n = 0;
        // Reading the list back and getting zero entries shows the removal reached the device list
        // and not just the log.
        tool.StartCoroutine(http.GetSceneDeviceList("11110000", "33333", r => n = r.Data.Count));
        Assert.True(Engine.RunUntil(() => n == 0, 5f));
    }

    [Fact]
    public void TestScriptsOutlineTurnAndReadTheirData()
    {
        Engine.StartScene();
        var hl = new GameObject("Lit").AddComponent<HighlightingSystem.Highlighter>();
        hl.gameObject.AddComponent<TestHighLight>();
        var rot = Engine.New<TestRotation>("Turner");
        // Data.txt holds "1,2!" and "3,4" on two lines; Save reads it during the run below, which
        // gives two points, the second near (3,4) as the ranges allow.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Data.txt"), "1,2!" + System.Environment.NewLine + "3,4");
        var save = Engine.New<Save>("Saver");
        EngineLoop.Run(0.1f);
        Assert.True(hl.constantly && hl.constantColor == Color.green);
        // Each unit is a quarter turn: +1 gives 90, then -2 gives 90 - 180 = -90, which Unity
        // reports as 270.
        rot.TestRotate(1);
        Assert.Equal(90f, rot.transform.eulerAngles.y, 1);
        rot.TestRotate(-2);
        Assert.Equal(270f, rot.transform.eulerAngles.y, 1);
        Assert.Equal(2, save.v2.Count);
        Assert.InRange(save.v2[1].x, 2f, 4f);
        Assert.InRange(save.v2[1].y, 3f, 5f);
        // The data file is removed so later runs start without it; Lines.txt is removed the same
        // way at the end.
        File.Delete(Path.Combine(Application.streamingAssetsPath, "Data.txt"));
        save.WriteFileByLine(Application.streamingAssetsPath, "Lines.txt", "one");
        save.WriteFileByLine(Application.streamingAssetsPath, "Lines.txt", "two");
        // Two calls leave two lines, so WriteFileByLine appends rather than overwrites.
        Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Lines.txt")));
        File.Delete(Path.Combine(Application.streamingAssetsPath, "Lines.txt"));
    }

    [Fact]
    public void MeshCDoublesItsFarthestVertexOnceNotOnEachFrame()
    {
        Engine.StartScene();
        var blob = Engine.New<MeshFilter>("Blob");
        // Blob's farthest vertex is (0,0,2); Flat holds (1,0,0) and (0,0,-3).
        blob.mesh.vertices = new[] { new Vector3(0, 0, 1), new Vector3(0, 0, 2) };
        blob.gameObject.AddComponent<MeshC>();
        var flat = Engine.New<MeshFilter>("Flat");
        flat.mesh.vertices = new[] { new Vector3(1, 0, 0), new Vector3(0, 0, -3) };
        flat.gameObject.AddComponent<MeshC>();
        // Three frames pass so that a change made every frame would show: doubling on each frame
        // would leave (0,0,16) instead of (0,0,4).
        EngineLoop.Frame();
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Equal(new Vector3(0, 0, 4), blob.mesh.vertices[1]);
        Assert.Equal(new Vector3(0, 0, 1), blob.mesh.vertices[0]);
        // Flat's (0,0,-3) stays as it was.
        Assert.Equal(new Vector3(0, 0, -3), flat.mesh.vertices[1]);
    }
}
