/*
 * A line segment between the world positions of two transforms. For one given position it caches
 * the nearest point on the segment and the distance to that point.
 */
using UnityEngine;

[System.Serializable]
public class Segment {
    public Transform point0;
    public Transform point1;
    [HideInInspector]
    public Vector3 pPoint;
    [HideInInspector]
    public float distPoint;

    public Vector3 ProjectPoint(Vector3 target) {
        return MathUtil.ProjectPointOnLineSegment(point0.position, point1.position, target);
    }

    public float DistanceToPoint(Vector3 target) {
        return MathUtil.GetPointDistanceToSegment(point0.position, point1.position, target);
    }

    public void Calc(Vector3 position) {
        pPoint = ProjectPoint(position);
        distPoint = Vector3.Distance(pPoint, position);
        // A projection that lands exactly on the origin is given the largest distance, so it sorts
        // after every other segment.
        if (pPoint == Vector3.zero) {
            distPoint = float.MaxValue;
        }
    }

    public void LogInfo() {
    }
}
