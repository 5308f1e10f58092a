/*
 * Shared helpers: null-tolerant destroying, clearing children, setting emission colour, reading
 * the pointer and MD5 hashing. It also frames objects for a camera: GetBounds merges the boxes of
 * objects, and GetCameraDistance, which CameraHelper uses, turns a box and a field of view into a
 * viewing distance.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CGTools
{
    public static void Destroy(GameObject go)
    {
        if (go != null)
        {
            Object.Destroy(go);
        }
    }

    public static void Destroy(Transform t)
    {
        if (t != null)
        {
            Object.Destroy(t.gameObject);
        }
    }

    public static void DestroyAllChildren(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        // Walks backwards and detaches each child first, because Object.Destroy only takes effect
        // at the end of the frame; detaching removes the child from its parent at once.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    public static void ChangeMatEmission(MeshRenderer rd, Color color)
    {
        if (rd != null)
        {
            // Reading rd.material gives this renderer its own copy of the material, so other
            // objects sharing the material keep their colour.
            rd.material.SetColor("_EmissionColor", color);
        }
    }

    public static Vector3 GetScreenPosition()
    {
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(0).position;
        }
        return Input.mousePosition;
    }

    public static Vector2 GetMouseMoveDelta()
    {
        return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
    }

    public static string Str2Md5(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
            // BitConverter gives upper-case pairs separated by dashes; dropping the dashes and
            // lowering the case gives a 32-character lower-case hex string.
            return System.BitConverter.ToString(bytes).Replace("-", "").ToLower();
        }
    }

    public static Bounds GetBounds(GameObject[] gos)
    {
        List<Bounds> list = new List<Bounds>();
        foreach (GameObject go in gos)
        {
            if (go == null)
            {
                continue;
            }
            Collider[] cols = go.GetComponentsInChildren<Collider>();
            // An object without colliders counts as a zero-size box at its position.
            if (cols.Length == 0)
            {
                list.Add(new Bounds(go.transform.position, Vector3.zero));
            }
            foreach (Collider col in cols)
            {
                list.Add(col.bounds);
            }
        }
        // Starting from the first box keeps the origin out of the result; with no boxes at all, a
        // zero box at the origin is returned.
        Bounds bounds = list.Count > 0 ? list[0] : new Bounds();
        foreach (Bounds b in list)
        {
            bounds.Encapsulate(b);
        }
        return bounds;
    }

    public static float GetCameraDistance(Bounds bounds, float fov)
    {
        float radius = bounds.extents.magnitude;
        // Treats the box as a sphere of radius half its diagonal. Extents (1,1,1) give a radius of
        // about 1.73, and with fov 60 the distance is 1.73 / sin 30° ≈ 3.46.
        return radius / Mathf.Sin(fov * 0.5f * Mathf.Deg2Rad);
    }
}
