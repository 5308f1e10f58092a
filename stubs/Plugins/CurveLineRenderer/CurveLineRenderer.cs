// Stand-in for the Asset Store's Curve Line Renderer (asset not available here): keeps its vertices and puts them into its mesh.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CurveLineRenderer : MonoBehaviour
{
    public List<Vector3> vertices = new List<Vector3>();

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
        GetComponent<MeshFilter>().mesh.vertices = vertices.ToArray();
    }
}
