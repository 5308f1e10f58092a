/*
 * Sets the camera speed from a UI slider: the handler reads the first Slider among this object's
 * children and writes its value to CameraFollow's moveSpeed.
 */
using UnityEngine;

public class CamProperty : MonoBehaviour {
    public UnityEngine.UI.Slider sliderCam;

    private void Start() {

    }

    private void Update() {

    }

    /// <summary>
    /// onPitchChangeCamSpeed   Cam 变化速度
    /// </summary>
    /// <param name="value"></param>
    public void OnPitchChangeCamSpeed(float value) {
        value = transform.GetComponentInChildren<UnityEngine.UI.Slider>().value;
        SingletonMonoBehaviour<CameraFollow>.Instance.moveSpeed = value;
    }

}
