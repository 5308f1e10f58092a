/*
 * Each frame, keeps this object offset along the target's flattened forward direction.
 */
using UnityEngine;

public class PosTo : MonoBehaviour {
	public Transform target;
	public float forwardOffset=-0.3f;
	void Update () {
		Vector3 pos =target.forward;
		pos.y = 0;
		pos =pos.normalized;
		transform.position = target.position + pos*forwardOffset;
	}
}
