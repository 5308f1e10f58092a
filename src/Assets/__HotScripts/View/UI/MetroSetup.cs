using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Start and Update have empty bodies, so this component has no effect.
/// </summary>
public class MetroSetup : MonoBehaviour {

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }
}
