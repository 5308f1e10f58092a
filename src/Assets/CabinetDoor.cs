/*
 * Swings a cabinet door about its local Y axis between the closed and open yaw with 0.7-second
 * DOTween rotations, and tracks its state in a private flag.
 */
using DG.Tweening;
using UnityEngine;

public class CabinetDoor : MonoBehaviour {
    public float yawClose;              //开始角度
    public float yawOpen = -123;        //打开角度
    bool close = true;

    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// 这个东西是给射线用的
    /// </summary>
    public void ToggleDoor()
    {
        // Stopping the running tween lets a quick second toggle reverse from the current angle.
        transform.DOKill();
        if(close)
        {
            transform.DOLocalRotate(new Vector3(0, yawOpen, 0),0.7f);
        }
        else
        {
            transform.DOLocalRotate(new Vector3(0, yawClose, 0), 0.7f);
        }
        close = !close;
    }
    /// <summary>
    /// 这个是给DrawHelper用的
    /// </summary>
    public void OpenDoor()
    {
        if(close)
        {
            transform.DOKill();
            transform.DOLocalRotate(new Vector3(0, yawOpen, 0), 0.7f);
            close = false;
        }
    }
}
