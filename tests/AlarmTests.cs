/*
 * Drives the accident views through the engine loop and checks what they show. Each test starts a
 * scene and fills Accident.Instance.listAccident directly. The list, banner and history views then
 * build rows by copying a hidden template row. Their visibility and paging are read back from the
 * row children. Some checks follow calls made directly and others follow EngineLoop frames, so the
 * accident list is expected to be read again on update.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AlarmTests
{
    /// <summary>
    /// Builds the template row that the views copy: three Text children, with the middle one named
    /// "Text". It starts inactive, so the tests can tell which copies a view has turned on.
    /// </summary>
    static Transform Row(string name, params System.Type[] comps)
    {
        var row = PowerTests.Obj(name, null, comps).transform;
        // The history test reads the count text at child 0 and the accident text at child 1, so
        // the order of these children matters.
        for (int i = 0; i < 3; i++) PowerTests.Obj(i == 1 ? "Text" : "T" + i, row, typeof(Text));
        row.gameObject.SetActive(false);
        return row;
    }

    [Fact]
    public void AccidentListShowsOneRowPerAccidentAndARowFocusesItsDevice()
    {
        var vr = Engine.StartScene();
        // The first accident text ends with this cabinet's name and the second does not, so only
        // row 0 is expected to find a device to focus.
        var cab = PowerTests.Obj("电池组1", null).transform;
        Accident.Instance.listAccident.AddRange(new[] { "短路电池组1", "触电电源柜2" });
        Accident.Instance.currBuild.Add(cab);
        var list = PowerTests.Obj("listcmd", null, typeof(AccidentAll)).GetComponent<AccidentAll>();
        list.button = Row("buttoncmd", typeof(buttoncmd));
        var show = PowerTests.Obj("ShowAccident", null, typeof(ShowAccident)).GetComponent<ShowAccident>();
        show.listcmd = list.gameObject;
        // ShoworClose is a toggle: this first call opens the list and the call near the end of the
        // test closes it again.
        show.ShoworClose();
        Assert.True(list.gameObject.activeSelf);
        // Two accidents should give two rows, in list order.
        Assert.Equal(2, list.buttonParent.childCount);
        var row = list.buttonParent.GetChild(0).GetComponent<buttoncmd>();
        Assert.Equal("短路电池组1", row.transform.Find("Text").GetComponent<Text>().text);
        Assert.Equal(cab, row.currFocusBuild);
        // The second accident has no matching entry in currBuild, so its row gets no device and
        // stays null.
        Assert.Null(list.buttonParent.GetChild(1).GetComponent<buttoncmd>().currFocusBuild);
        row.FocusBuild();
        // Focusing a row selects its device through the DrawHelper singleton. This is the same
        // cabinet the row found when it was built.
        Assert.Equal(cab.gameObject, SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected);
        show.ShoworClose();
        Assert.False(list.gameObject.activeSelf);
    }

    [Fact]
    public void BannerAndCurrentListFollowTheAccidentsAndPage()
    {
        Engine.StartScene();
        var banner = PowerTests.Obj("CurrWarn", null, typeof(CurrWarn)).GetComponent<CurrWarn>();
        PowerTests.Obj("panel", banner.transform);
        // Puts the added panel ahead of any children the banner already has, so GetChild(0) refers
        // to the panel in every check below.
        banner.transform.GetChild(0).SetAsFirstSibling();
        var cur = PowerTests.Obj("ShowCurrentWarning", null, typeof(ShowCurrentWarning)).GetComponent<ShowCurrentWarning>();
        cur.warning = Row("warnRow", typeof(WarnCmd));
        // With no accidents, one frame is enough for the banner to hide its panel.
        EngineLoop.Frame();
        Assert.False(banner.transform.GetChild(0).gameObject.activeSelf);
        // Adds 17 accidents, more than the 15 rows the list is expected to build.
        for (int i = 0; i < 17; i++) Accident.Instance.listAccident.Add("欠压设备" + i);
        cur.ShowAllButton();
        EngineLoop.Frame();
        Assert.True(banner.transform.GetChild(0).gameObject.activeSelf);
        // The count text is expected to read "1紧急告警" even with 17 accidents, which is the same
        // text as row 0 of the current list. The accident text is the last one added, index 16.
        Assert.Equal("1紧急告警", banner.warnAmount.GetComponent<Text>().text);
        Assert.Equal("欠压设备16", banner.warn.GetComponent<Text>().text);
        Assert.Equal(15, cur.warnParent.childCount);
        // Shows one row per page: only the row for the current page is active.
        Assert.True(cur.warnParent.GetChild(0).gameObject.activeSelf && !cur.warnParent.GetChild(1).gameObject.activeSelf);
        Assert.Equal("1紧急告警", cur.warnParent.GetChild(0).GetComponent<WarnCmd>().warnAmount.GetComponent<Text>().text);
        // Going back from page 0 stays on page 0 and does not wrap around.
        cur.PrePage();
        Assert.Equal(0, cur.page);
        cur.NextPage();
        Assert.True(cur.warnParent.GetChild(1).gameObject.activeSelf && !cur.warnParent.GetChild(0).gameObject.activeSelf);
        // An accident added after the list was built is appended as one new row on the next frame,
        // so the count goes from 15 to 16. The list is not rebuilt.
        Accident.Instance.listAccident.Add("触电电源柜");
        EngineLoop.Frame();
        Assert.Equal(16, cur.warnParent.childCount);
        Assert.Equal("触电电源柜", cur.warnParent.GetChild(15).GetComponent<WarnCmd>().warn.GetComponent<Text>().text);
        Accident.Instance.listAccident.Clear();
        // Clearing is checked after 0.1 s of run time rather than a single frame. After that, both
        // the rows and the banner panel should be gone.
        EngineLoop.Run(0.1f);
        Assert.Equal(0, cur.warnParent.childCount);
        Assert.False(banner.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void OldWarningButtonComesBackWithTheHistoryPanelAndTheAccidentViewCloses()
    {
        Engine.StartScene();
        var btn = PowerTests.Obj("WarnBtn", null, typeof(WarnBtn)).GetComponent<WarnBtn>();
        // The button's scale follows whether the history panel is active: zero while it is hidden
        // and one once it is shown, each after a frame.
        btn.oldWarn.gameObject.SetActive(false);
        EngineLoop.Frame();
        Assert.Equal(Vector3.zero, btn.transform.localScale);
        btn.oldWarn.gameObject.SetActive(true);
        EngineLoop.Frame();
        Assert.Equal(Vector3.one, btn.transform.localScale);

        Accident.Instance.isOpen = true;
        var close = PowerTests.Obj("CloseFileView", null, typeof(CloseFileView)).GetComponent<CloseFileView>();
        // Closing the view should both hide its camera and clear the shared isOpen flag.
        close.CloseFieldofView();
        Assert.False(close.cam.gameObject.activeSelf || Accident.Instance.isOpen);
    }

    [Fact]
    public void HistoryListShowsTheFirstFifteenAccidentsOnePerPageFromTheMonitor()
    {
        Engine.StartScene();
        var hist = PowerTests.Obj("oldWarning", null, typeof(ShowHistoryWarning)).GetComponent<ShowHistoryWarning>();
        hist.warning = Row("warnRow");
        var mon = PowerTests.Obj("Monitor", null, typeof(monitorView)).GetComponent<monitorView>();
        // The monitor is disabled so that only the direct OldWarn calls below open the history.
        mon.enabled = false;
        mon.oldWarning = hist.transform;
        // Sixteen accidents, one more than the 15 rows the history is expected to hold.
        for (int i = 0; i < 16; i++) Accident.Instance.listAccident.Add("欠压设备" + i);
        mon.OldWarn();
        Assert.True(mon.oldWarnBtn.gameObject.activeSelf && hist.gameObject.activeSelf);
        Assert.Equal(15, hist.warnParent.childCount);
        // Rows are numbered from one, so row 14 reads "15紧急告警". Rows follow list order from the
        // oldest accident, unlike the banner, which shows the newest.
        Assert.Equal("15紧急告警", hist.warnParent.GetChild(14).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("欠压设备0", hist.warnParent.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.True(hist.warnParent.GetChild(0).gameObject.activeSelf && !hist.warnParent.GetChild(1).gameObject.activeSelf);
        // Twenty NextPage calls stop at the last page, 14, and do not run past the 15 rows.
        for (int i = 0; i < 20; i++) hist.NextPage();
        Assert.Equal(14, hist.page);
        Assert.True(hist.warnParent.GetChild(14).gameObject.activeSelf && !hist.warnParent.GetChild(0).gameObject.activeSelf);
        hist.PrePage();
        Assert.True(hist.warnParent.GetChild(13).gameObject.activeSelf);
        mon.OldWarn();                                                  // opened again: rebuilt, not appended
        EngineLoop.Frame();
        Assert.Equal(15, hist.warnParent.childCount);
        // Once the list is cleared, the open history drops all its rows on the next frame.
        Accident.Instance.listAccident.Clear();
        EngineLoop.Frame();
        Assert.Equal(0, hist.warnParent.childCount);
    }
}
