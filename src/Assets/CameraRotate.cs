using UnityEngine;

public class CameraRotate : MonoBehaviour {

    public Transform FPSCamera;

	// Use this for initialization
	void Start () {
        // The first child of cameraHelper is taken as the camera. It must carry a
        // FirstPersonController.
        FPSCamera = VRController.Instance.cameraHelper.transform.GetChild(0);
        if (FPSCamera)
        {
            FPSCamera.transform.rotation = Quaternion.Euler(0, 180, 0);
            FPSCamera.GetComponent<FirstPersonController>().m_MouseLook.m_CharacterTargetRot = Quaternion.Euler(0, -60, 0);
        }
	}

	// Update is called once per frame
	void Update () {
	
	}
}
