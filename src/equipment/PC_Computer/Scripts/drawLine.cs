/*
 * Records this object's world position about ten times a second and shows the points as a
 * LineRenderer trail while Linedrawing is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class drawLine : MonoBehaviour
{

    private Vector2 zz;
    private LineRenderer line;
    List<Vector3> pos = new List<Vector3>();
    Vector3[] path;
    float time = 0;
    /// <summary>
    /// Set in Awake, so it refers to whichever copy woke last.
    /// </summary>
    public static drawLine instance;

    public bool Linedrawing = true;
    void Awake()
    {
        instance = this;
        path = pos.ToArray();
        line = GetComponent<LineRenderer>();
        line.SetWidth(0.1f, 0.1f);
    }

    void Update()
    {
        if (Linedrawing)
        {
            time += Time.deltaTime;
            if (time > 0.1)
            {
                time = 0;
                pos.Add(this.transform.position);
                path = pos.ToArray();
            }
            if (path.Length != 0)
            {
                line.positionCount = path.Length;
                line.SetPositions(path);
            }
        }
    }

    /// <summary>
    /// Only the point list is emptied; the line keeps its old points until the next sample replaces
    /// the array.
    /// </summary>
    public void clear()
    {
        pos.Clear();
    }


}
