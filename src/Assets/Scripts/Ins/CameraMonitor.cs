/*
 * Every frame, matches this object's CabinetView serial number against VRController.camList to
 * decide whether its camera feed is connected. Once connected, it turns the camera object on and
 * gives its child Camera a render texture. isRepeat records that the camera is already active with
 * a texture, so the setup runs only when the connection is up and has not already been done.
 */
using UnityEngine;

public class CameraMonitor : MonoBehaviour
{
    public Transform cam;
    public Transform camSelectItem;
    public Transform content;
    public bool isConnect;
    public bool isRepeat;
    public bool isTrue;
    void Start()
    {
    }

    void Update()
    {
        CameraMonitorDisPlay();
    }
    public void CameraMonitorDisPlay()
    {
        FindCameraConnect();
        if (isConnect && !isRepeat)
        {
            cam.gameObject.SetActive(true);
            RenderTexture renderTexture = cam.GetComponentInChildren<Camera>().targetTexture;
            if (renderTexture == null)
            {
                // A texture is created only when the child Camera has none. It is 800×700 with
                // depth 0, meaning no depth buffer.
                renderTexture = new RenderTexture(800, 700, 0);
            }
            cam.GetComponentInChildren<Camera>().targetTexture = renderTexture;
            isRepeat = true;
        }
    }
    /// <summary>
    /// 判断摄像头是否连接
    /// </summary>
    public void FindCameraConnect()
    {
        for (int i = 0; i <= SingletonMonoBehaviour<VRController>.Instance.camList.Count - 1; i++)
        {
            // Every entry with a matching serial is checked, so if several share it, the last one
            // decides isConnect. Without a CabinetView, nothing here changes.
            if (GetComponent<CabinetView>() && SingletonMonoBehaviour<VRController>.Instance.camList[i].camSN == GetComponent<CabinetView>().sNumber)
            {
                // Accepts "1" or "true" in any case as connected, and "0" or "false" as
                // disconnected. Any other value leaves isConnect as it was.
                if (SingletonMonoBehaviour<VRController>.Instance.camList[i].camIsConnect == "1" || SingletonMonoBehaviour<VRController>.Instance.camList[i].camIsConnect.ToLower() == "true")
                {
                    isConnect = true;
                }
                else if (SingletonMonoBehaviour<VRController>.Instance.camList[i].camIsConnect == "0" || SingletonMonoBehaviour<VRController>.Instance.camList[i].camIsConnect.ToLower() == "false")
                {
                    isConnect = false;
                    cam.gameObject.SetActive(false);
                }
            }
        }
        // isRepeat is recomputed from the camera's actual state on every call. If the camera is
        // turned off elsewhere while still connected, setup runs again on the next frame.
        if (cam.gameObject.activeSelf && cam.GetComponentInChildren<Camera>().targetTexture != null)
        {
            isRepeat = true;
        }
        else
        {
            isRepeat = false;
        }
    }
}
