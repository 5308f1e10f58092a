/*
 * Mirrors the newest entry of the shared accident list into a warning banner every frame: while
 * the list has entries the first child is shown and filled through SetData, and once the list is
 * empty that child is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrWarn : MonoBehaviour
{

    public Transform warnAmount;
    public Transform warn;
    public Transform dataTime;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (SingletonMonoBehaviour<Accident>.Instance.listAccident.Count > 0)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            // Rebuilt each frame, so it shows the current clock rather than when the accident
            // arrived; the parts are not zero-padded, so 9:05:03 prints as 9:5:3.
            string time = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString()
                    + "   " + System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString();
            // The last list element is taken as the newest, and the count text is always 1
            // followed by the fixed label, whatever the list length.
            SetData((1) + ("紧急告警"), SingletonMonoBehaviour<Accident>.Instance.listAccident[SingletonMonoBehaviour<Accident>.Instance.listAccident.Count - 1], time);
        }
        else {
            transform.GetChild(0).gameObject.SetActive(false);
        }

    }


    public void SetData(string amount, string history, string data)
    {

        warnAmount.GetComponent<Text>().text = amount;
        warn.GetComponent<Text>().text = history;
        dataTime.GetComponent<Text>().text = data;
    }

    public void SetDatas(string history, string data)
    {
        warn.GetComponent<Text>().text = history;
        dataTime.GetComponent<Text>().text = data;
    }


}
