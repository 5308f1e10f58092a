/*
 * Sets the width, height or size of a UI element's RectTransform and skips null or non-UI targets;
 * SetEulerAngles turns a transform about z to point from one 2D point to another.
 */
using UnityEngine;

public static class UIHelper
{
    public static void SetUIWidth(Component target, float width)
    {
        RectTransform rt = GetRect(target);
        if (rt != null)
        {
            // sizeDelta is the visible size only when the anchors meet; with stretched anchors it
            // adds to the anchored area.
            rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
        }
    }

    public static void SetUIHeight(Component target, float height)
    {
        RectTransform rt = GetRect(target);
        if (rt != null)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        }
    }

    public static void SetUISize(Component target, Vector2 size)
    {
        RectTransform rt = GetRect(target);
        if (rt != null)
        {
            rt.sizeDelta = size;
        }
    }

    static RectTransform GetRect(Component target)
    {
        // A plain Transform casts to null here, so the setters skip it.
        return target == null ? null : target.transform as RectTransform;
    }

    public static void SetEulerAngles(Transform target, Vector2 from, Vector2 to)
    {
        // From (0,0) to (0,1) gives 90 degrees, and to (-1,0) gives 180.
        float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
        target.eulerAngles = new Vector3(0, 0, angle);
    }
}
