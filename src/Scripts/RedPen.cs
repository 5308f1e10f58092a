/*
 * Lets the user pick up a probe pen and drop it onto a power port with the mouse. Each frame, a
 * left click casts a ray against layer 17. Hitting this object arms the pen through isMove.
 * Hitting a recognised port while armed places the pen there, records that port as the
 * multimeter's pwrPortA, and disarms it. FixedPen then keeps this object snapped just in front of
 * the chosen port every frame. The multimeter component is looked up two parents above this
 * object.
 */
using UnityEngine;


/// <summary>
/// 测电笔运行时候的参数
/// </summary>
public class RedPen : MonoBehaviour
{
    /// <summary>
    /// 红笔对象
    /// </summary>
    public GameObject redPen;

    /// <summary>
    /// 此脚本为表明可以移动了
    /// </summary>
    public bool isMove;
    /// <summary>
    /// 与红笔互动的插口
    /// </summary>
    public Transform currentPlugview;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // Ray runs before FixedPen so a port chosen this frame is snapped to in the same frame.
        Ray();
        FixedPen();
    }
    /// <summary>
    /// 射线检测，点击红笔即可移动红笔
    /// 点击插口，红笔即可放下
    /// </summary>
    public void Ray()
    {
        // Only the frame the left button goes down counts, so holding the button does not repeat a
        // placement.
        if (Input.GetMouseButtonDown(0))
        {
            // Camera.main must exist (a camera tagged MainCamera), or the ray cannot be built.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;

            // The mask 1 << 17 limits the ray to layer 17 within 100 units, so the pen and every
            // port must be on that layer to be hit.
            if (Physics.Raycast(ray, out hit, 100, 1 << 17))
            {
                // Any hit other than this object is treated as a possible port. Names not matched
                // below are ignored and leave isMove unchanged.
                if (hit.collider.gameObject != this.gameObject)
                {
                    // Each port branch repeats the same steps: set pwrPortA, remember the port,
                    // place redPen 0.00005 units out along the port's forward axis, aim it at the
                    // port, and clear isMove. If the pen was not clicked first, isMove is false
                    // and nothing happens.
                    if (hit.collider.name == "powersource")
                    {
                        if (isMove)
                        {
                            //重复赋值
                            transform.parent.parent.GetComponent<multimeter>().pwrPortA = hit.collider.gameObject;
                            //现在交互的插口是谁
                            currentPlugview = hit.collider.transform;
                            //重复赋值
                            redPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                            //朝向应该是什么样的,(获取cube的forword*一个向前的位移)
                            redPen.transform.LookAt(hit.transform.position);
                            //改变了，自己也不运动了
                            isMove = false;
                        }
                    }
                    else if (hit.collider.name == "UPS")        //点击UPS的插口
                    {
                        if (isMove)
                        {
                            //重复赋值
                            transform.parent.parent.GetComponent<multimeter>().pwrPortA = hit.collider.gameObject;
                            //现在交互的插口是谁
                            currentPlugview = hit.collider.transform;
                            //重复赋值
                            redPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                            //朝向应该是什么样的,(获取cube的forword*一个向前的位移)
                            redPen.transform.LookAt(hit.transform.position);
                            //改变了，自己也不运动了
                            isMove = false;
                        }
                    }
                    else if (hit.collider.name == "PWR")         //点击pc的插口
                    {
                        // Unlike the other branches, PWR ports also shift redPen by a fixed
                        // world-space offset after aiming. Its final spot is therefore off the
                        // port's forward axis.
                        if (isMove)
                        {
                            //重复赋值
                            transform.parent.parent.GetComponent<multimeter>().pwrPortA = hit.collider.gameObject;
                            //现在交互的插口是谁
                            currentPlugview = hit.collider.transform;
                            //重复赋值
                            redPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                            //朝向应该是什么样的,(获取cube的forword*一个向前的位移)
                            redPen.transform.LookAt(hit.transform.position);
                            //有一定的偏移量            
                            redPen.transform.position = redPen.transform.position + new Vector3(0.007f, -0.004894f, 0);
                            //改变了，自己也不运动了
                            isMove = false;
                        }
                    }
                    else if (hit.collider.name == "PWRP" || hit.collider.name == "PWRM")      //交流
                    {
                        // PWRP and PWRM share this branch, and PWRCP and PWRCM share the next.
                        // Both follow the powersource steps.
                        if (isMove)
                        {
                            //重复赋值
                            transform.parent.parent.GetComponent<multimeter>().pwrPortA = hit.collider.gameObject;
                            //现在交互的插口是谁
                            currentPlugview = hit.collider.transform;
                            //重复赋值
                            redPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                            //朝向应该是什么样的,(获取cube的forword*一个向前的位移)
                            redPen.transform.LookAt(hit.transform.position);
                            //改变了，自己也不运动了
                            isMove = false;
                        }

                    }
                    else if (hit.collider.name == "PWRCP" || hit.collider.name == "PWRCM")      //直流
                    {
                        if (isMove)
                        {
                            //重复赋值
                            transform.parent.parent.GetComponent<multimeter>().pwrPortA = hit.collider.gameObject;
                            //现在交互的插口是谁
                            currentPlugview = hit.collider.transform;
                            //重复赋值
                            redPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                            //朝向应该是什么样的,(获取cube的forword*一个向前的位移)
                            redPen.transform.LookAt(hit.transform.position);
                            //改变了，自己也不运动了
                            isMove = false;
                        }
                    }

                }
                else
                {
                    //触摸自己改变状态
                    isMove = true;
                    // Clicking the pen arms it even when it is already armed. Within this class,
                    // only a port click disarms it.
                    Toaster.Toast("已选择笔");
                }
            }
        }
    }
    /// <summary>
    /// 吸附一个map中的插口，让现在的笔始终和自己的插口保持一致
    /// </summary>
    public void FixedPen()
    {
        //当前的笔头不是空
        if (currentPlugview != null)
        {
            //保持和自己对象一致
            transform.position = currentPlugview.position + currentPlugview.forward * 0.00005f;
        }

    }
}
