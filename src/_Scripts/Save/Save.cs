/*
 * Loads a point list at startup and writes text files line by line. ReadData reads
 * StreamingAssets/Data.txt through WWW and splits it into records ending in "!" plus a newline.
 * Each record is parsed as x,y and stored in v2 with up to ±1 of random jitter on each axis.
 * WriteFileByLine recreates the file on its first call and appends on later ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Save : MonoBehaviour
{

    private StreamWriter sw;
    private FileInfo file_info;
    public List<Vector2> v2 = new List<Vector2>();
    private bool isQuit = true;

    void Start()
    {


        StartCoroutine(ReadData());




    }

    // Update is called once per frame
    void Update()
    {



    }
    public void WriteFileByLine(string file_path, string file_name, string str_info)
    {

        file_info = new FileInfo(file_path + "//" + file_name);

        // isQuit starts true, so only the first write in this component's lifetime deletes and
        // recreates the file.
        if (isQuit)
        {
            isQuit = false;
            file_info.Delete();
            sw = file_info.CreateText();
        }
        else
        {
            sw = file_info.AppendText();
        }

        sw.WriteLine(str_info);
        sw.Close();
        sw.Dispose();
    }


    public IEnumerator ReadData()
    {
        v2.Clear();
        float y = Random.Range(-10f, 10f);
        WWW www = new WWW("file://" + Application.dataPath + "/StreamingAssets/Data.txt");
        yield return www;

        string result = www.text;

        string[] lines = StringUtil.Split(result, "!" + System.Environment.NewLine);

        for (int i = 0; i < lines.Length; i++)
        {
            string[] xy = StringUtil.Split(lines[i], ",");



            // Each record needs two comma-separated numbers; float.Parse throws on anything else,
            // ending the coroutine.
            Vector2 point = new Vector2(float.Parse(xy[0]) + Random.Range(-1f, 1f), float.Parse(xy[1]) + Random.Range(-1f, 1f));
            v2.Add(point);
        }


    }
}
