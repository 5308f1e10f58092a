/*
 * On start, pushes this object's chosen speed into the CameraFollow singleton and sets its
 * moveSpeed. Slowly gives 0.03, middle gives 2, and any other value gives 5.
 */
using UnityEngine;

/// <summary>
/// 更改镜头的旋转速度
/// </summary>
public class CameraTran : MonoBehaviour
{
    public tranSpeed tranCamera;
    void Start()
    {
        CameraFollow.Instance.tranSpeed = tranCamera;
        if (tranCamera == tranSpeed.slowly)
        {
            CameraFollow.Instance.moveSpeed = 0.03F;
        }
        else if (tranCamera == tranSpeed.middle)
        {
            CameraFollow.Instance.moveSpeed = 2F;
        }
        else
        {
            CameraFollow.Instance.moveSpeed = 5F;
        }

    }
    void Update()
    {

    }

}
