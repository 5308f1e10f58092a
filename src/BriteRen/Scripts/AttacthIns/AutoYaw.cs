/*
 * Spins the object about its local up axis by speed degrees every frame.
 */
using UnityEngine;

/// <summary>
/// 让物体自转
/// </summary>
public class AutoYaw : MonoBehaviour {

    public float speed = 1;

    void Update () {
        transform.Rotate(Vector3.up, speed);
    }
}
