/*
 * Hides this plane's mesh on start and places it at (0, -0.15, 0).
 */
using UnityEngine;

public class navMesh_plane : MonoBehaviour {
    private void Start()
    {
        GetComponent<MeshRenderer>().enabled = false;
        this.transform.position = new Vector3(0, -0.15f, 0);
    }
}
