using UnityEngine;

/// <summary>
/// 摄像头所挂的杆/墙，子物体1为电缆下线点
/// </summary>
public class CameraInstall : MonoBehaviour
{
    public Transform cameraPole;
}
