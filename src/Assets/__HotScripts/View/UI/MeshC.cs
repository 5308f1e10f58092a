/*
 * Each frame rebuilds the mesh from its first-seen vertices, then doubles the z of the vertex with
 * the largest positive z.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshC : MonoBehaviour {
    // 原始顶点：每帧都从它算起，不在上一帧的结果上累加
    Vector3[] origin;
    void Update() {
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        if(origin == null) origin = mesh.vertices;
        Vector3[] vertices = (Vector3[])origin.Clone();
        int z_index = -1;
        float z_max = 0;
        for(int i = 0; i < vertices.Length; i++) {
            if(z_max < vertices[i].z) {
                z_max = vertices[i].z;
                z_index = i;
            }
        }
        // z_max starts at 0, so only positive z qualifies; for example, a max z of 0.5 becomes
        // 1.0.
        if(z_index >= 0) {
            vertices[z_index] += new Vector3(0, 0, z_max);
        }

        mesh.vertices = vertices;
        mesh.RecalculateNormals();
    }
}
