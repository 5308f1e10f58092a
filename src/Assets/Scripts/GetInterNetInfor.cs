/*
 * Drives repeated requests against the scene device service through the HttpHelper singleton.
 * GetInter starts a loop in Update that sends one AddOrUpdateSceneDevices request at most every
 * 0.05 s until num1 reaches 500. Delet fetches the scene device list once, joins every DeviceId
 * into one comma-separated string and deletes them in a single request. On that success it sets
 * isDeleting, and Update then repeats the fetch-and-delete about every 0.02 s until a fetch
 * returns an empty list. GetInformation downloads the URL typed into the infor Text and prints the
 * response.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetInterNetInfor : MonoBehaviour
{

    /// <summary>
    /// 获取网址
    /// </summary>
    public Transform infor;

    // Use this for initialization
    void Start()
    {
        // time starts at 0.02, so once isDeleting is set the check in Update (time > 0.02 after
        // adding deltaTime) passes on the first frame.
        timer = 0;
        time = 0.02f;
    }

    // Update is called once per frame
    public float timer;
    public float time;
    public int num;
    bool isInter;

    /// <summary>
    /// num1 counts the add requests sent since GetInter and caps the add loop at 500.
    /// </summary>
    public int num1;
    void Update()
    {
        // The delete loop runs after Delet has found devices. It is cleared here only when a fetch
        // comes back OK with an empty list.
        if (isDeleting)
        {
            time += Time.deltaTime;
            if (time > 0.02f)
            {
                // A new fetch starts whenever the timer passes, without waiting for the earlier
                // one to answer, so several fetch and delete pairs can be in flight at once.
                StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetSceneDeviceList("11110000", "33333", (result) =>
                   {
                       if (result != null && result.IsOK())
                       {
                           if (result.Data.Count > 0)
                           {
                               int id = result.Data[0].DeviceId;
                               print(id);
                               string ids = string.Empty;
                               // The first id is written alone and later ids are prefixed with a
                               // comma; for example, ids 4, 7 and 9 give "4,7,9".
                               for (int i = 0; i < result.Data.Count; i++)
                               {
                                   if (string.IsNullOrEmpty(ids))
                                   {
                                       ids = result.Data[i].DeviceId.ToString();
                                   }
                                   else
                                   {
                                       ids = ids + "," + result.Data[i].DeviceId;
                                   }
                               }
                               StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.DeleteSceneDevicesByIds(ids, (result1) =>
                               {
                                   print(11111);
                               }));
                           }
                           else
                           {
                               // An empty list means nothing is left to delete, which ends the
                               // loop.
                               isDeleting = false;
                           }

                       }
                   }));
                time = 0;
            }
        }

        if (isInter)
        {
            if (num1 < 500)
            {
                timer += Time.deltaTime;
                // At most one request goes out per 0.05 s, and at most one per frame when frames
                // are longer than that, so 500 requests take at least 25 s.
                if (timer >= 0.05f)
                {
                    StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.AddOrUpdateSceneDevices(-1, "11110000", "33333", "55555555", (result) =>
                         {
                         }));
                    num1++;
                    timer = 0;
                }
            }

            // Once the cap is reached num1 stays at 500, so this prints every frame while isInter
            // is true.
            if (num1 == 500)
            {
                print(num1);
            }
        }
    }

    /// <summary>
    /// Starts or restarts the add loop; resetting num1 allows another 500 requests.
    /// </summary>
    public void GetInter()
    {
        isInter = true;
        num1 = 0;
    }
    bool isDeleting;
    /// <summary>
    /// Makes a one-shot fetch and delete. When the list is not empty it hands over to the delete
    /// loop in Update through isDeleting.
    /// </summary>
    public void Delet()
    {
        StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.GetSceneDeviceList("11110000", "33333", (result) =>
                   {
                       if (result != null && result.IsOK())
                       {
                           if (result.Data.Count > 0)
                           {
                               int count = result.Data.Count;
                               print(count);
                               string ids = string.Empty;
                               for (int i = 0; i < result.Data.Count; i++)
                               {
                                   if (string.IsNullOrEmpty(ids))
                                   {
                                       ids = result.Data[i].DeviceId.ToString();
                                   }
                                   else
                                   {
                                       ids = ids + "," + result.Data[i].DeviceId;
                                   }
                               }
                               print(ids);
                               StartCoroutine(SingletonMonoBehaviour<HttpHelper>.Instance.DeleteSceneDevicesByIds(ids, (result1) =>
                               {
                                   print(11111);
                               }));
                               // This is set in the callback, after the first delete request has
                               // been started.
                               isDeleting = true;
                           }
                           else
                           {
                               isDeleting = false;
                           }

                       }
                   }));
    }
    /// <summary>
    /// Must be run with StartCoroutine. The URL is read from the Text on infor at the moment the
    /// coroutine starts, and the WWW is disposed after its text is printed.
    /// </summary>
    public IEnumerator GetInformation()
    {
        string url = infor.GetComponent<UnityEngine.UI.Text>().text;
        using (WWW www = new WWW(url))
        {
            yield return www;
            print(www.text);
        }
    }
}
