using UnityEngine;

public class Tempature : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The integer form of Random.Range excludes the upper bound, so the value shown is 20 to
        // 34, picked once at start.
        GetComponent<UnityEngine.UI.Text>().text = Random.Range(20, 35) + "℃";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
