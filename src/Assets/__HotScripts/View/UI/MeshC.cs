using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshC : MonoBehaviour {
    void Update() {
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;
        int z_index = -1;
        float z_max = 0;
        for(int i = 0; i < vertices.Length; i++) {
            if(z_max < vertices[i].z) {
                z_max = vertices[i].z;
                z_index = i;
            }
        }
        if(z_index >= 0) {
            vertices[z_index] += new Vector3(0, 0, z_max);
        }

        mesh.vertices = vertices;
        mesh.RecalculateNormals();
    }
}
