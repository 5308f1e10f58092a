/*
 * Checks how LanguageController picks its starting language from a saved start count and how it
 * translates labels that carry TextPlus. Switching language re-translates labels when text is
 * assigned, in both directions, and toggles objects listed as Chinese-only. Further tests cover
 * the editor helpers that attach TextPlus and rename files, and the hover tip that library items
 * show through LanguagePoint. Label builds a labelled Text and Lang fetches the singleton
 * controller, so each test starts the scene first.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests
{
    /// <summary>
    /// The text is set before TextPlus is attached, so the assertions show what TextPlus does with
    /// text that is already present.
    /// </summary>
    static Text Label(string text)
    {
        var go = new GameObject("label");
        var t = go.AddComponent<Text>();
        t.text = text;
        go.AddComponent<TextPlus>();
        return t;
    }

    static LanguageController Lang() { return SingletonMonoBehaviour<LanguageController>.Instance; }

    [Fact]
    public void AStartCountOfFiveModuloSixStartsInEnglish()
    {
        // The count file lives in a ResultRecord folder beside the data folder, and the login path
        // is saved so it can be restored after the scene start rewrites it.
        string dir = Path.GetDirectoryName(Engine.DataPath) + "/ResultRecord", login = UIController.loginPath;
        Directory.CreateDirectory(dir);
        try
        {
            // A stored 11 gives 11 mod 6 = 5 and is expected to start in English; the later 12
            // gives 12 mod 6 = 0 and is expected to start in Chinese.
            File.WriteAllText(dir + "/bkCount.dat", "11");
            Engine.StartScene();
            Assert.Equal(Language.English, Lang().lanType);
            Assert.Equal("Base/LoginMap/LoginEnglish.png", UIController.loginPath);
            Assert.Equal("Devices", Label("设备").text);
            // CtoEDic is the static Chinese-to-English table that both the label translation and
            // this lookup rely on.
            Assert.Equal("Loading data!", LanguageController.CtoEDic["数据加载中！"]);
            File.WriteAllText(dir + "/bkCount.dat", "12");
            // The login path is reset before the second start so it begins from the same state as
            // the first, not from the English image path.
            UIController.loginPath = login;
            Engine.StartScene();
            Assert.Equal(Language.Chinese, Lang().lanType);
            Assert.Equal("设备", Label("设备").text);
        }
        finally { Directory.Delete(dir, true); UIController.loginPath = login; }
    }

    [Fact]
    public void SwitchingTranslatesEveryLabelBothWaysAndTogglesChineseOnlyObjects()
    {
        Engine.StartScene();
        Assert.Equal(Language.Chinese, Lang().lanType);
        var label = Label("电源");
        var chineseOnly = new GameObject("cn");
        // textObjects holds objects that are shown only in Chinese; ChangeLanguage hides them when
        // it switches to English and shows them again on the way back.
        Lang().textObjects = new List<GameObject> { chineseOnly };
        Lang().ChangeLanguage();
        Assert.Equal("Power", label.text);
        Assert.False(chineseOnly.activeSelf);
        // Once English is active, any later assignment is translated as well; text with no entry
        // in the table, such as "未译", is kept unchanged.
        label.text = "没有数据";
        Assert.Equal("No data", label.text);
        label.text = "未译";
        Assert.Equal("未译", label.text);
        Lang().ChangeLanguage();
        // Back in Chinese, assigning the English word gives the Chinese one, so the reverse
        // mapping is applied too.
        label.text = "Power";
        Assert.Equal("电源", label.text);
        Assert.True(chineseOnly.activeSelf);
    }

    [Fact]
    public void EditorToolsAddTextPlusToEveryTextAndReportFilesTheyCannotRename()
    {
        Engine.StartScene();
        var plain = new GameObject("plain").AddComponent<Text>();
        // GetAllText finds Text components without TextPlus and adds one; the Single check shows
        // that exactly one was attached.
        Lang().GetAllText();
        Assert.NotNull(plain.GetComponent<TextPlus>());
        Assert.Single(plain.GetComponents<TextPlus>());
        // A file that does not exist is not renamed; the full path it tried, built under a fixed
        // desktop folder, is written to the log.
        LanguageController.ChangeExtension("none/1003.txt");
        Assert.True(Engine.Logged("C:/Users/Administrator/Desktop/none/1003.txt"));
    }

    [Fact]
    public void HoveringALibraryItemShowsItsFullLabelAtTheItem()
    {
        Engine.StartScene();
        var point = Engine.New<LanguagePoint>("LanguagePoint");
        EngineLoop.Frame();
        Assert.False(point.page.activeSelf);
        var item = Engine.New<ShowLanguagePoint>("item");
        // With a null position, entering the item does not open the tip; once a transform is
        // given, the tip shows the title and moves to that transform's position.
        item.SetData("光纤配线架", null);
        EngineLoop.Pointer(item.gameObject, "enter");
        Assert.False(point.page.activeSelf);
        var at = new GameObject("at").transform;
        at.position = new Vector3(3, 4, 0);
        item.SetData("光纤配线架", at);
        EngineLoop.Pointer(item.gameObject, "enter");
        Assert.True(point.page.activeSelf);
        Assert.Equal("光纤配线架", point.title.text);
        Assert.Equal(at.position, point.transform.position);
        EngineLoop.Pointer(item.gameObject, "exit");
        Assert.False(point.page.activeSelf);
    }

    [Fact]
    public void AnItemDisabledAfterTheTipPanelDoesNotFail()
    {
        Engine.StartScene();
        var point = Engine.New<LanguagePoint>("LanguagePoint");
        var item = Engine.New<ShowLanguagePoint>("item");
        point.gameObject.SetActive(false); // the tip's panel hides first, or the scene unloads
        item.gameObject.SetActive(false);
        // Disabling the item after the tip panel is already inactive must not log an error from
        // its OnDisable.
        Assert.False(Engine.Logged("ShowLanguagePoint.OnDisable"));
    }
}
