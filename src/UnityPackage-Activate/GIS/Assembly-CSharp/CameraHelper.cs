/*
 * Frames a point or a box by backing the rig away from its centre along forward until the box fits
 * the child camera's field of view. When MouseScrollWheel has a target, the move goes to
 * MouseScrollWheel.MoveTargetTo instead.
 */
using UnityEngine;

/// <summary>
/// 相机对焦：把设备或整个视图移到视野中央
/// </summary>
public class CameraHelper : MonoBehaviour
{
    public float defaultDistance = 2f;

    public void FocusTo(Bounds bounds, Vector3 forward, bool immediate)
    {
        MoveTo(bounds.center, forward, GetDistance(bounds));
    }

    public void Focus(Transform target, Vector3 forward)
    {
        // Only a collider on the target itself is used, not one on its children.
        Collider cc = target.GetComponent<Collider>();
        if (cc != null)
        {
            FocusTo(cc.bounds, forward, false);
        }
        else
        {
            MoveTo(target.position, forward, defaultDistance);
        }
    }

    public void FocusToView(Bounds bounds)
    {
        FocusTo(bounds, transform.forward, false);
    }

    float GetDistance(Bounds bounds)
    {
        Camera cam = GetComponentInChildren<Camera>();
        return CGTools.GetCameraDistance(bounds, cam != null ? cam.fieldOfView : 60f);
    }

    void MoveTo(Vector3 center, Vector3 forward, float distance)
    {
        // A zero-size box gives radius 0, so defaultDistance is used instead.
        if (distance <= 0)
        {
            distance = defaultDistance;
        }
        MouseScrollWheel wheel = MouseScrollWheel.Instance;
        if (wheel != null && wheel.target != null)
        {
            MouseScrollWheel.MoveTargetTo(center, distance, null);
            return;
        }
        // Centre (0,0,0), forward (0,0,1) and distance 3 put the rig at (0,0,-3).
        transform.position = center - forward * distance;
        transform.LookAt(center);
    }
}
