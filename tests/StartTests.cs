using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartStopsAtTheLicenceCheckWithTheLoginPanelUp()
    {
        Engine.StartScene();
        EngineLoop.Run(1f);
        var ui = GameObject.Find("Controllers/UIRoot");
        Assert.True(Engine.Logged("bananabanana"));
        Assert.True(ui.transform.Find("panelLogin").gameObject.activeSelf);
        Assert.False(ui.transform.Find("btnEnter").gameObject.activeSelf);
        Assert.Equal("加载中.", ui.transform.Find("txtLoginWarning").GetComponent<Text>().text);
        Assert.False(SingletonMonoBehaviour<VRController>.Instance.loadFinish);
    }

    [Fact]
    public void BehindTheCheckTheDataComesFromTheServerAndTheLoginPanelHides()
    {
        var vr = Engine.LoggedIn();
        Assert.Equal("default_projecId_0001", SingletonMonoBehaviour<HomeMapViewer>.Instance.ProjectId);
        Assert.Equal("user1001", vr.currUser.UserName);
        Assert.False(GameObject.Find("Controllers/UIRoot").transform.Find("panelLogin").gameObject.activeSelf);
    }
}
