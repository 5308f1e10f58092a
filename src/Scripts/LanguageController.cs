/*
 * Switches on-screen text between Chinese and English. Awake loads a JSON dictionary of
 * Chinese-to-English pairs and a mode file, refreshes every active TextPlus, and shows textObjects
 * only in Chinese mode. TextPlus calls CandETranslate to convert text in the current direction,
 * and ChangeLanguage flips the mode at runtime and repeats the refresh. The dictionary is static
 * and starts empty, so until ReadLanguage runs, all text passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 语言管理器， 包括显示文字的调用转换，重载字库等工具。
/// 挂载在Canvas根节点上
/// </summary>
public class LanguageController : SingletonMonoBehaviour<LanguageController>
{
    /// <summary>
    /// 当前语言配置
    /// </summary>
    public Language lanType;
    LanguageData lanData = new LanguageData();

    /// <summary>
    /// Keys are Chinese text and values English, as CandETranslate uses them: English mode looks up
    /// by key, and Chinese mode searches the values.
    /// </summary>
    public static Dictionary<string, string> CtoEDic = new Dictionary<string, string>();

    static string languagePath = "Base/Language/LanguagePack.txt";
    static string languageType = "ResultRecord/bkCount.dat";

    public List<GameObject> textObjects;
    public DevicesConfig dev;
    /// <summary>
    /// Returns the input unchanged when no pair matches. For example, with a pair X→Y, English mode
    /// turns X into Y through a direct key lookup. After switching back, Chinese mode turns Y into
    /// X through a linear scan of the values.
    /// </summary>
    public string CandETranslate(string tempValue)
    {
        if (lanType == Language.Chinese)
        {
            var key = CtoEDic.FirstOrDefault(x => x.Value == tempValue).Key;
            // FirstOrDefault on a dictionary yields a default pair with a null key when nothing
            // matches, so a null key means not found.
            if (key != null)
            {
                return key;
            }
        }
        else
        {
            if (CtoEDic.ContainsKey(tempValue))
            {
                return CtoEDic[tempValue];
            }
        }
        return tempValue;
    }

    /// <summary>
    /// Editor helper that changes no files. For each object with a DeviceItemView_prefab, it reads
    /// the description file, using the .db variant in English mode, and prints the path and length
    /// of any text over 340 characters.
    /// </summary>
    [ContextMenu("改变文件类型")]
    public void ChangeExtension()
    {
        for (int i = 0; i < dev.objects.Count; i++)
        {
            if (dev.objects[i].GetComponent<DeviceItemView_prefab>())
            {
                string descrFile = dev.objects[i].GetComponent<DeviceItemView_prefab>().data.descrFile;
                if (lanType == Language.English && descrFile != null)
                {
                    descrFile = descrFile.Replace(".txt", ".db");
                }
                string t = string.Empty;
                if (!string.IsNullOrEmpty(descrFile))
                {
                    t = DataHelper.ReadDoc(descrFile);
                    if (t != null)
                    {
                        if (t.Length > 340)
                        {
                            print(descrFile + ">>><<<" + t.Length);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Renames a file under a fixed desktop folder to the same name with a .db extension. An empty
    /// argument returns at once, and any exception from File.Move is swallowed after printing the
    /// source path.
    /// </summary>
    static public void ChangeExtension(string tempPath)
    {
        if (tempPath.Length == 0)
        {
            return;
        }
        string fromPath = "C:/Users/Administrator/Desktop/" + tempPath;
        string toPath = Path.ChangeExtension(fromPath, ".db");  // Desktop/StreamingAssets/10001/1001/1003.txt
        try
        {
            File.Move(fromPath, toPath);
        }
        catch
        {
            print(fromPath);
        }
    }

    /// <summary>
    /// 一键添一键添加加TextPlus组件。
    /// </summary>
    [ContextMenu("添加Textplus")]
    public void GetAllText()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so hidden UI text gets a TextPlus
        // too. Objects that already have one are skipped, so running this twice adds no
        // duplicates.
        var gameObjects = Resources.FindObjectsOfTypeAll<GameObject>();
        foreach (var item in gameObjects)
        {
            if (!item.GetComponent<TextPlus>() && item.GetComponent<Text>())
            {
                item.AddComponent<TextPlus>();
            }
        }
    }
    /// <summary>
    /// 切换语言
    /// </summary>
    [ContextMenu("切换语言")]
    public void ChangeLanguage()
    {
        // The mode is flipped before refreshing because each Reflash translates using the new
        // mode. Inactive TextPlus objects are not found here; they refresh themselves in OnEnable.
        lanType = lanType == Language.Chinese ? Language.English : Language.Chinese;
        var texts = FindObjectsOfType<TextPlus>();
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].Reflash();
        }

        for (int i = 0; i < textObjects.Count; i++)
        {
            textObjects[i].SetActive(lanType == Language.Chinese);
        }
        lanData.languageType = (int)lanType;
    }

    /// <summary>
    /// 读取语言包
    /// </summary>
    [ContextMenu("读取语言包")]
    public void ReadLanguage()
    {
        string data = DataHelper.ReadDoc(languagePath);
        CtoEDic = JsonMapper.ToObject<Dictionary<string, string>>(data);
        var t = ReadLanguageType(languageType);
        // A value whose remainder modulo 6 is 5 selects English, otherwise Chinese; for example 11
        // % 6 = 5 gives English and 12 % 6 = 0 gives Chinese.
        lanType = t.ToInt() % 6 == 5 ? Language.English : Language.Chinese;
        UIController.loginPath = lanType == Language.English ? "Base/LoginMap/LoginEnglish.png" : UIController.loginPath;
    }

    /// <summary>
    /// ReadLanguage runs first so the dictionary and mode exist before the refresh. This then
    /// repeats the refresh and textObjects steps of ChangeLanguage without flipping the mode.
    /// </summary>
    public void Awake()
    {
        ReadLanguage();
        var texts = FindObjectsOfType<TextPlus>();
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].Reflash();
        }

        for (int i = 0; i < textObjects.Count; i++)
        {
            textObjects[i].SetActive(lanType == Language.Chinese);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 输出语言类型文档
    /// </summary>
    [ContextMenu("输出语言类型文档")]
    static public string ReadLanguageType(string descrFile)
    {
        var a = descrFile;
        // The path is resolved against the parent directory of Application.dataPath, not inside
        // it. The method returns null when the file is absent and an empty string when reading
        // throws.
        string dataPath = Application.dataPath;
        string parentDir = Path.GetDirectoryName(dataPath);

        var t = string.Empty;
        string path = Path.Combine(parentDir, a);
        FileInfo DevicesFile = new FileInfo(path);
        if (!DevicesFile.Exists)
        {
            Debug.LogWarning(path + " not Exists");
            return null;
        }

        try
        {
            using (TextReader reader = new StreamReader(path))
            {
                string s = reader.ReadToEnd();
                t = s;
            }
        }
        catch (Exception ex)
        {
            DebugPanel.LogInfo("ReadDoc ex2 : " + ex.Message);
        }

        return t;
    }
}


public class LanguageData
{
    public int languageType;
}
