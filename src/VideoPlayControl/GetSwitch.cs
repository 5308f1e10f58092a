using UnityEngine;

/// <summary>
/// Only holds references set in the inspector; it has no behaviour of its own.
/// </summary>
public class GetSwitch : MonoBehaviour {

	// Use this for initialization
	public GameObject allSwicth;
    public Transform layoutParent;

    void Start () {
	}

    // Update is called once per frame
    void Update()
    {
    }
}
