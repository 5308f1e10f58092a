/*
 * Flies the camera in free view. Each LateUpdate moves it along its own local axes with WASD or
 * the arrow keys, and while the right mouse button is held it turns the camera with the mouse.
 * Nothing moves after SetEnable(false), or while freeView is off, isDrag is set or a panel is
 * open.
 */
using UnityEngine;

/// <summary>
/// 自由视角相机：WASD/方向键移动，右键转动视角
/// </summary>
public class CameraFollow : SingletonMonoBehaviour<CameraFollow>
{
    /// <summary>
    /// 自由视角是否开启（否则为第一人称）
    /// </summary>
    public bool freeView;
    /// <summary>
    /// 拖动物体时相机不动
    /// </summary>
    public bool isDrag;
    /// <summary>
    /// 当面板打开时，禁用鼠标拖动
    /// </summary>
    public bool mPanelIsOpen;
    public float moveSpeed = 2f;
    public float rotateSpeed = 3f;
    public tranSpeed tranSpeed = tranSpeed.middle;

    private bool mEnable = true;

    /// <summary>
    /// Does nothing while there is no instance.
    /// </summary>
    public static void SetEnable(bool value)
    {
        if (Instance != null)
        {
            Instance.mEnable = value;
        }
    }

    void LateUpdate()
    {
        if (!mEnable || !freeView || isDrag || mPanelIsOpen)
        {
            return;
        }
        // Opposite keys cancel out: holding D and A together gives 0 on x, so each axis is -1, 0
        // or 1.
        Vector3 move = new Vector3(Key(KeyCode.D, KeyCode.RightArrow) - Key(KeyCode.A, KeyCode.LeftArrow), 0,
            Key(KeyCode.W, KeyCode.UpArrow) - Key(KeyCode.S, KeyCode.DownArrow));
        transform.Translate(move * moveSpeed * Time.deltaTime, Space.Self);
        if (Input.GetMouseButton(1))
        {
            Vector3 angles = transform.eulerAngles;
            // Roll is forced to 0; moving the mouse up lowers x, which tilts the view upward.
            transform.eulerAngles = new Vector3(angles.x - Input.GetAxis("Mouse Y") * rotateSpeed, angles.y + Input.GetAxis("Mouse X") * rotateSpeed, 0);
        }
    }

    static float Key(KeyCode a, KeyCode b)
    {
        return Input.GetKey(a) || Input.GetKey(b) ? 1 : 0;
    }
}
