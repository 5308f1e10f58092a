using UnityEngine;
using DG.Tweening;

public class TestCameraPosition : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Fires only on the frame A goes down, not while it is held.
	    if(Input.GetKeyDown(KeyCode.A))
        {
        }
	}
}
