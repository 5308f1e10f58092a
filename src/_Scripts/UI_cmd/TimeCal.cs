using UnityEngine;

public class TimeCal : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Rebuilt every frame without padding, so 09:05:03 shows as "9:5:3".
        GetComponent<UnityEngine.UI.Text>().text = System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString();
	}
}
