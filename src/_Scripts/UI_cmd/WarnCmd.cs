/*
 * Holds the three text slots of one warning row and fills them. SetData writes the count, the
 * warning and the time, while SetDatas keeps the count text and updates the other two.
 */
using UnityEngine;
using UnityEngine.UI;
public class WarnCmd : MonoBehaviour {

    public Transform warnAmount;
    public Transform warn;
    public Transform dataTime;

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {

        
	}


    public void SetData(string amount , string history, string data)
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
