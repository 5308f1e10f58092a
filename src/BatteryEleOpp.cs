using UnityEngine;

public class BatteryEleOpp : MonoBehaviour {

    /// <summary>
    /// Other end of the same battery; the voltage walk jumps here to cross it.
    /// </summary>
    public Transform oppsiteBattery;
    public bool isPositive;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
