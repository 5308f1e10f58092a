/*
 * Lets the user select, drag and place a device with the mouse. Update raycasts left and right
 * clicks to show or hide the device's camera child at index 1, and turns highlighting off when
 * something else is selected. OnMouseButtonDown selects the device when the ray hits an object
 * with the same name. OnMouseDrag then moves the selected model at its current camera depth.
 * Touching an untagged collider records a snap point, and OnMouseButtonUp uses it to snap a single
 * device onto it or to send a cabinet (isCab) back to where OnMouseDown stored it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 拖动控制
/// </summary>
public class RotateAndDragGameobject : MonoBehaviour
{
    private bool isClick;
    private Vector3 startPos;
    private Vector3 endPos;
    private float clickBeginTime;
    private float interval = 0.01f;
    [HideInInspector]
    public Transform model;
    public Transform devicesFocus;
    private RaycastHit hit;
    private Vector3 currPosition;
    private Vector3 newPosition;
    private Vector3 dragPos;
    public static Stack<Transform> currentModel = new Stack<Transform>();
    public bool isOnDrag = true;
    public bool isFocus = true;
    private Vector3 worldAxis;
    private bool canDrag = true;
    public bool isCab;
    private bool upMousePos;
    private GameObject sorptionPoint;
    public bool showCamera;

    public virtual void Start()
    {

    }

    private void Update()
    {
        OnMouseButtonDown();
        OnMouseButtonUp();
        //鼠标左键点击设备显示摄像机
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Clicking this device opens its camera view; clicking another object tagged ins
                // closes it, and any other hit leaves it unchanged.
                if (hit.collider.transform == this.transform)
                {
                    showCamera = true;
                    transform.GetChild(1).gameObject.SetActive(true);
                    Accident.Instance.isOpen = true;
                }
                else if (hit.collider.transform != this.transform && hit.collider.tag == "ins")
                {
                    showCamera = false;
                    transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
        //右键取消灭火器弹框
        if (Input.GetMouseButtonDown(1))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.transform == this.transform)
                {
                    showCamera = false;
                    transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }

        // Enforced every frame, so the camera child cannot stay visible while showCamera is false.
        if (!showCamera)
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        // Highlighting stays off whenever this object is not DrawHelper's current selection.
        if (this.gameObject.GetComponent<HighlightableObject>() != null && DrawHelper.Instance.currBuildComSelected != gameObject)
        {
            this.gameObject.GetComponent<HighlightableObject>().enabled = false;
            this.gameObject.GetComponent<HighlightableObject>().ConstantOff();
        }
    }
    public void OnMouseButtonDown()
    {
        //设备聚焦  设备
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                // Matching is by name, not by reference, so clicking another object with the same
                // name also selects this device.
                if (hit.collider.name == transform.name)
                {
                    isOnDrag = false;
                    isFocus = true;
                    CameraFollow.Instance.mPanelIsOpen = true;
                    DrawHelper.Instance.CurrBuildComSelected = gameObject;
                    model = gameObject.transform;
                    isClick = false;
                }
                else
                {
                    // A click on anything else leaves model null, so OnMouseDrag has nothing to
                    // move until this device is clicked again.
                    model = null;
                }
                if (hit.collider.gameObject.tag.Contains("Devices"))
                {
                    devicesFocus = hit.collider.transform;
                    // When this device has just been selected, a Devices-tagged hit clears the
                    // focus target and isFocus; that hit may be this device itself.
                    if (model != null && isFocus && devicesFocus != null)
                    {
                        devicesFocus = null;
                        isFocus = false;
                    }
                }
                else
                {
                    isOnDrag = true;
                }
                startPos = Input.mousePosition;
                clickBeginTime = Time.time;
            }
        }
    }

    public void OnMouseButtonUp()
    {

        if (Input.GetMouseButtonUp(0))
        {
            CameraFollow.Instance.mPanelIsOpen = false;
            CameraFollow.Instance.isDrag = false;
            isOnDrag = true;
            // upMousePos is true only while an untagged collider is touching, as set by
            // OnCollisionStay.
            if (upMousePos)
            {
                // A single device snaps to the touched point; a cabinet goes back to where its
                // drag began.
                if (sorptionPoint != null && !isCab)
                {
                    transform.position = sorptionPoint.transform.position;
                }
                else if (sorptionPoint != null && isCab && model != null)
                {
                    model.transform.position = dragPos;  //拖到其他设备区域，还是原来位置
                }
            }

            isClick = false;
        }
        if (isClick && Time.time - clickBeginTime > interval)
        {
            endPos = Input.mousePosition;
            if ((endPos - startPos).magnitude < 5)
            {
                return;
            }

            if (Mathf.Abs(endPos.x - startPos.x) < 5)
            {
                endPos.x = startPos.x;
            }

            if (Mathf.Abs(endPos.y - startPos.y) < 5)
            {
                endPos.y = startPos.y;
            }
            startPos = endPos;
        }
    }
    private void OnMouseDrag() //左键移动设备
    {

        if (Input.GetMouseButton(0))
        {
            CameraFollow.Instance.isDrag = true;
            try
            {
                // Keeps the model's screen depth so the conversion below returns a point at the
                // same distance from the camera. If model is unset the exception is swallowed and
                // the previous depth is reused.
                currPosition = Camera.main.WorldToScreenPoint(model.position);
            }
            catch { }
            //获取当前鼠标的位置  
            currPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, currPosition.z);
            //将坐标转换为真实坐标  
            //通过组件的 坐标偏移，获取坐标相应的偏移（相机）
            newPosition = Camera.main.ScreenToWorldPoint(currPosition);
            //设置物体的位置  
            try
            {
                model.transform.position = newPosition;
            }
            catch
            { }
        }
    }
    private void OnMouseDown()
    {
        // Remembered at press time as the return position for cabinets.
        dragPos = transform.position;
    }

    private void OnMouseUp()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (isCab)
            {
                // After a left-button release, cabinets return to their start position whatever
                // they touched.
                model.transform.position = dragPos;
            }
        }
    }
    /// <summary>
    /// 机框设备与单体设备放置
    /// </summary>
    /// <param name="collision"></param>
    public void OnCollisionStay(Collision collision)
    {
        // Untagged colliders are treated as placement points; the last one touched wins.
        if (collision.gameObject.tag == "Untagged")
        {
            upMousePos = true;
            sorptionPoint = collision.gameObject;
        }
    }
    public void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Untagged")
        {
            upMousePos = false;
            sorptionPoint = null;
        }
    }
    public virtual void OnMouseOver()
    {
    }
}
