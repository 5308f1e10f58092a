/*
 * Turns pointer presses on a scene object into selection, context-menu and double-click actions.
 * OnPointerDown records the time and position and, for non-right buttons, turns off scroll zoom
 * and camera follow. OnPointerUp turns them back on and, if the pointer moved less than 10 pixels,
 * selects the object; on a right click it also opens the object's property panel. Two presses
 * within 0.2 seconds run DoubleClickHandler, whose flag makes the next release skip turning them
 * back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 触发的事件
/// </summary>
public class InstallFocus : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Transform installCamera;  //虚拟相机
    private bool isDoubleClick;
    /// <summary>
    /// Starts far in the past so the first press can never fall inside the 0.2 second double-click
    /// window.
    /// </summary>
    protected float lastTime = -2000000.0f;
    protected Vector2 lastPointerPos = Vector2.zero;

    // Use this for initialization
    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// 单击事件
    /// </summary>
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // After a double click the flag is consumed here, so scroll and follow stay off from the
        // press until a later release that is not flagged.
        if (!isDoubleClick)
        {
            MouseScrollWheel.SetEnable(true);
            CameraFollow.SetEnable(true);
        }
        else
            isDoubleClick = false;

        Vector2 currentPosition = eventData.position;
        // Measured in screen pixels from the press position: a release 6 pixels away counts as a
        // click, while one 15 pixels away is treated as a drag and selects nothing.
        if (Vector2.Distance(currentPosition, lastPointerPos) < 10)
        {
            if (SingletonMonoBehaviour<DrawHelper>.Instance)    //绘制类
            {
                SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = gameObject;  //是否选择建筑物
            }
            if (GameObjectEx.IsMouseRightButton(eventData)) //如果是鼠标右击
            {
                print("fdsf");
                SingletonMonoBehaviour<UIController>.Instance.ShowPanelProper(gameObject);
            }
        }
    }

    //道具的聚焦事件
    public void OnPointerDown(PointerEventData eventData)
    {
        if (Time.timeSinceLevelLoad - lastTime < 0.2f)
        {
            DoubleClickHandler();
        }

        // Stores this transform in UIController.cam on every press, right clicks included.
        SingletonMonoBehaviour<UIController>.Instance.cam = transform;  ///将相机切换到Camera
        lastTime = Time.timeSinceLevelLoad;
        lastPointerPos = eventData.position;
        if (!GameObjectEx.IsMouseRightButton(eventData))    //标签中设备选择
        {
            MouseScrollWheel.SetEnable(false);
            CameraFollow.SetEnable(false);
        }
    }

    protected virtual void DoubleClickHandler()
    {
        // The flag is set even when no VRController exists, so the release still skips turning
        // scroll and follow back on.
        isDoubleClick = true;
        if (SingletonMonoBehaviour<VRController>.Instance)
        {
            SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(0, true);
            SingletonMonoBehaviour<VRController>.Instance.CenterTo(transform);
        }

    }
}
