using UnityEngine;
using HighlightingSystem;

public class TestHighLight : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Needs a Highlighter on this object, which stays green from the first frame.
        GetComponent<Highlighter>().ConstantOn(Color.green);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
