using UnityEngine;

public static class UIHelper
{
    public static void SetUIWidth(RectTransform rt, float width)
    {
        if (rt == null)
        {
            return;
        }
        Vector2 size = rt.sizeDelta;
        size.x = width;
        rt.sizeDelta = size;
    }

    public static void SetUIHeight(Component target, float height)
    {
        RectTransform rt = target == null ? null : target.transform as RectTransform;
        if (rt == null)
        {
            return;
        }
        Vector2 size = rt.sizeDelta;
        size.y = height;
        rt.sizeDelta = size;
    }

    public static void SetUISize(Transform target, Vector2 size)
    {
        RectTransform rt = target as RectTransform;
        if (rt != null)
        {
            rt.sizeDelta = size;
        }
    }

    public static void SetEulerAngles(Transform target, Vector2 from, Vector2 to)
    {
        float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
        target.eulerAngles = new Vector3(0, 0, angle);
    }
}
