// Stand-in for the Asset Store's Curve Line Renderer (asset not available here): keeps its vertices and puts them into its mesh.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CurveLineRenderer : MonoBehaviour
{
    public List<Vector3> vertices = new List<Vector3>();

    void Awake()
    {
        if (GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
        if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
    }

    public void ClearVertices()
    {
        vertices.Clear();
        Rebuild();
    }

    public void SetVertices(List<Vector3> points)
    {
        vertices.AddRange(points);
        Rebuild();
    }

    void Rebuild()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf == null) mf = gameObject.AddComponent<MeshFilter>();
        if (mf.mesh != null) mf.mesh.vertices = vertices.ToArray();
    }
}
