using UnityEngine;

/// <summary>
/// Data-only component. Its own Start and Update do nothing.
/// </summary>
public class VolType : MonoBehaviour {
    public type wire;
    public pwrtype type;
    public PwrDCategory pwr;
    public battery bat;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
