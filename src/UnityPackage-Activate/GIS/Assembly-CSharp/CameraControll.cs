/*
 * ChangeView flips between free view and first person. It inverts CameraFollow.freeView, enables
 * CameraFollow only in free view, and shows the FPS character only in first person, placing it at
 * personPostion on the way in.
 */
using UnityEngine;

/// <summary>
/// 自由视角与第一人称切换
/// </summary>
public class CameraControll : MonoBehaviour
{
    public GameObject FPSCharactor;
    /// <summary>
    /// 房间内人物的起始位置
    /// </summary>
    public Transform personPostion;

    public void ChangeView()
    {
        CameraFollow follow = CameraFollow.Instance;
        // Without a CameraFollow, the result is always free view.
        bool free = follow == null || !follow.freeView;
        if (follow != null)
        {
            follow.freeView = free;
        }
        CameraFollow.SetEnable(free);
        if (FPSCharactor != null)
        {
            FPSCharactor.SetActive(!free);
            if (!free && personPostion != null)
            {
                FPSCharactor.transform.position = personPostion.position;
            }
        }
    }
}
