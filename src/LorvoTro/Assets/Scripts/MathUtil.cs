/*
 * Finds the nearest point on a line segment and its distance from a point.
 */
using UnityEngine;

public static class MathUtil
{
    public static Vector3 ProjectPointOnLineSegment(Vector3 linePoint1, Vector3 linePoint2, Vector3 point)
    {
        Vector3 line = linePoint2 - linePoint1;
        float sqrLength = Vector3.Dot(line, line);
        if (sqrLength == 0)
        {
            return linePoint1;
        }
        // t is the fraction along the segment, clamped to 0..1. For ends (0,0,0) and (2,0,0) and
        // point (3,1,0), t = 6/4 = 1.5, which clamps to 1, giving (2,0,0) at a distance of about
        // 1.41.
        float t = Mathf.Clamp(Vector3.Dot(point - linePoint1, line) / sqrLength, 0, 1);
        return linePoint1 + line * t;
    }

    public static float GetPointDistanceToSegment(Vector3 linePoint1, Vector3 linePoint2, Vector3 point)
    {
        return Vector3.Distance(point, ProjectPointOnLineSegment(linePoint1, linePoint2, point));
    }
}
