using UnityEngine;

/// <summary>
/// Holds only an integer value set in the inspector and has no behaviour of its own.
/// </summary>
public class Point : MonoBehaviour {

    public int point;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
