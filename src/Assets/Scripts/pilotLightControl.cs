/*
 * Colours indicator lights by setting the material colour of MeshRenderer lists. Start greys all
 * three lists. LightAlarm, LightNormal and LightWarning colour lt[0] red, lt[1] green and lt[2]
 * yellow, so those calls need lt to hold at least three renderers. PowerOnAll and PowerOff colour
 * a whole list at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class pilotLightControl : MonoBehaviour {

	public List<MeshRenderer> lt;
	public List<MeshRenderer> ltAlarmPowerSource;
	public List<MeshRenderer> ltAlarmUPS;
	/// <summary>
	/// Remembers the renderer lit by the last LightAlarm, LightNormal or LightWarning call.
	/// </summary>
	MeshRenderer targetRds;

	// Use this for initialization
	void Start () 
	{
		PowerOff (lt);
		PowerOff (ltAlarmPowerSource);
		PowerOff (ltAlarmUPS);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void LightWarning()
	{
		targetRds = lt [2];
		PowerOn (lt [2],Color.yellow);
	}

	public void LightNormal()
	{
		targetRds = lt [1];
		PowerOn (lt [1],Color.green);
	}

	public void LightAlarm()
	{
		targetRds = lt [0];
		PowerOn (lt [0],Color.red);
	}

	void PowerOn(MeshRenderer light,Color color)
	{
		light.material.color = color;
	}

	public void PowerOnAll(List<MeshRenderer>rt,Color color)
	{
		rt.ForEach (ele => 
			{
				ele.material.color = color;
		});
		
	}

	public void PowerOff(List<MeshRenderer>rt)
	{
		rt.ForEach (ele => 
			{
				ele.material.color = Color.grey;
		});
	}
}
