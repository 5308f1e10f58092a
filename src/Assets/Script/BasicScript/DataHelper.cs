/*
 * Static helpers that read, write, list and delete text files, mostly under Unity's streaming
 * assets folder, plus a coroutine that loads a local image into a texture. Config names are given
 * without an extension and resolved to "<name>.db" under that folder. SaveData, LoadData and
 * ReadDoc call Init to set the folder. DelFile and ListFiles use whatever folder the last Init
 * call set. The read helpers treat text of six characters or fewer as no content.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using System.Text;

public class DataHelper
{
    #region
    public static bool DATA_CHANGED = false;

    /// <summary>
    /// Holds a texture and its path for other code to pick up; ClearTempInfo resets both to null.
    /// </summary>
    public static Texture TempTexture = null;
    public static string TempTexturePath = null;
    #endregion

    /// <summary>
    /// Shared by every method: each call that sets fileName overwrites the previous name.
    /// </summary>
    static string fileName = string.Empty;
    static string filefolder = string.Empty;

    public static string SoftName = string.Empty;

    /// <summary>
    /// Sets the base folder that GetJsonFileFullPath, ReadDoc, ChangeExtension and ListFiles
    /// combine paths with.
    /// </summary>
    public static void Init()
    {
        filefolder = Application.streamingAssetsPath;
    }

    /// <summary>
    /// 如果文件不存在,则创建
    /// </summary>
    public static void SaveData(string cfgFile, string data)
    {
        fileName = cfgFile;
        Init();
        string jsonfilePath = GetJsonFileFullPath(fileName);

        // The false append flag overwrites an existing file, and Encoding.UTF8 makes StreamWriter
        // write a byte order mark first.
        using (TextWriter dFile = new StreamWriter(jsonfilePath, false, Encoding.UTF8)) //如果文件存在,则覆盖
        {
            dFile.Write(data);
        }

    }

    /// <summary>
    /// Writes to the path exactly as given, with no folder prefix and no .db extension.
    /// </summary>
    public static void SaveData2(string absolutePath, string data)
    {
        using (TextWriter w = new StreamWriter(absolutePath, false, Encoding.UTF8)) //如果文件存在,则覆盖
        {
            w.Write(data);
        }

    }

    /// <summary>
    /// Returns null for an empty name, a missing file, or short content; for example a file holding
    /// only "{}" yields null.
    /// </summary>
    public static string LoadData(string cfgFile)
    {
        fileName = cfgFile;
        Init();

        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }

        string jsonfilePath = GetJsonFileFullPath(fileName);
        FileInfo jsonFile = new FileInfo(jsonfilePath);
        if (!jsonFile.Exists)
        {
            Debug.LogWarning(cfgFile + " not Exists");
            return null;
        }

        using (TextReader dFile = new StreamReader(jsonfilePath))
        {
            string dataString = dFile.ReadToEnd();
            if (dataString.Length > 6)
            {
                return dataString;
            }
        }

        return null;
    }

    #region
    /// <summary>
    /// The StreamWriter is given no encoding, so it writes UTF-8 without a byte order mark.
    /// </summary>
    public static void WirteReFile(string file_path, string file_name, string str_info)
    {
        StreamWriter writer = new StreamWriter(file_path + "//" + file_name, false);

        writer.Write(str_info);

        writer.Close();

        writer.Dispose();
    }

    /// <summary>
    /// Only builds the .db form of the path under filefolder and logs both paths; no file is
    /// renamed.
    /// </summary>
    public static void ChangeExtension(string tempPath)
    {
        if (tempPath.Length == 0)
        {
            return;
        }
        string tempPath0 = filefolder + "/" + tempPath;
        string tempPath1 = Path.ChangeExtension(tempPath0, ".db");

        Debug.Log(tempPath0 + ">><<" + tempPath1);
    }
    #endregion

    /// <summary>
    /// Uses descrFile as given, without adding .db. Returns null when the file is missing, but an
    /// empty string when the text is short or reading throws.
    /// </summary>
    public static string ReadDoc(string descrFile)
    {
        fileName = descrFile;
        Init();

        string returnStr = string.Empty;

        string combined = Path.Combine(filefolder, fileName);


        FileInfo fileInfo = new FileInfo(combined);
        if (!fileInfo.Exists)
        {
            Debug.LogWarning(combined + " not Exists");
            return null;
        }

        try
        {
            using (TextReader dFile = new StreamReader(combined))
            {
                string dataString = dFile.ReadToEnd();
                if (dataString.Length > 6)
                {
                    returnStr = dataString;
                }
            }
        }
        catch (System.Exception ex)
        {
            DebugPanel.LogInfo("ReadDoc ex2 : " + ex.Message);
        }


        return returnStr;
    }

    /// <summary>
    /// No folder prefix and no try/catch, so a missing file throws to the caller.
    /// </summary>
    public static string SimpleRead(string path)
    {
        string returnStr = string.Empty;

        using (TextReader dFile = new StreamReader(path))
        {
            string dataString = dFile.ReadToEnd();
            if (dataString.Length > 6)
            {
                returnStr = dataString;
            }
        }

        return returnStr;
    }

    static string GetJsonFileFullPath(string pre)
    {
        // For example "cfg/user" becomes "<folder>/cfg/user.db"; with an empty folder the result
        // is the relative "cfg/user.db".
        return Path.Combine(filefolder, pre + ".db");
    }

    public static void ClearTempInfo()
    {
        TempTexture = null;
        TempTexturePath = null;
    }

    /// <summary>
    /// Polls once per frame until the request finishes. On an error it stops without invoking
    /// callback, so the caller gets no texture.
    /// </summary>
    public static IEnumerator LoadLocalTexture(string path, UnityAction<Texture2D> callback)
    {
        string finalPath = "file://" + Path.Combine(Application.streamingAssetsPath, path);

        WWW www = new WWW(finalPath);
        while (!www.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }

        Texture2D tTexture = new Texture2D(www.texture.width, www.texture.height);
        www.LoadImageIntoTexture(tTexture);
        callback.Invoke(tTexture);
    }

    public static void DelFile(string path)
    {
        fileName = path;
        // Does not call Init, so the path depends on an earlier Init.
        string chrPath = GetJsonFileFullPath(path);
        if (File.Exists(chrPath))
        {
            File.Delete(chrPath);
        }
        else
        {
            Toaster.Toast("文件不存在");
        }
    }

    /// <summary>
    /// Searches only the top level of the folder and matches the suffix case-sensitively. Returns
    /// full paths, or an empty list when the folder is missing.
    /// </summary>
    public static List<string> ListFiles(string folder, string after)
    {
        string path = Path.Combine(filefolder, folder);
        List<string> returnList = new List<string>();
        if (Directory.Exists(path))
        {
            string[] files = Directory.GetFiles(path);

            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].EndsWith(after))
                {
                    returnList.Add(files[i]);
                }
            }
        }
        return returnList;
    }

}
