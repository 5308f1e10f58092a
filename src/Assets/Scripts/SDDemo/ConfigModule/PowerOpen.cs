using UnityEngine;

public class PowerOpen : MonoBehaviour
{
    public float rotateXOpen;   //旋转时X角度值
    public float rotateYOpen;   //旋转时Y角度值
    public float rotateZOpen;   //旋转时Z角度值
    [Space(3)]
    public float rotateXClose;  //闭合时旋转的值
    public float rotateYClose;
    public float rotateZClose;
    public GameObject powSourceSwitch;  //直流电源箱
    public bool close;    //关闭
    public bool isOpen;   //是否打开

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame, so isOpen is true only while the power source is open and close
        // is set.
        if (powSourceSwitch.GetComponent<PowerSource>().isOpen && close)
        {
            isOpen = true;
        }
        else
        {
            isOpen = false;
        }

    }

    /// <summary>
    /// 打开或者关闭开关
    /// </summary>
    public void OpenOrClosePower()
    {
        // The pose is chosen from close before it flips: when close is true the Close angles are
        // applied and close becomes false.
        if (close)
        {
            // Sets world rotation, not local, so the switch's pose ignores its parent's rotation.
            transform.rotation = Quaternion.Euler(rotateXClose, rotateYClose, rotateZClose);   //关闭时按旋转Euler中的值进行旋转
        }
        else
        {
            transform.rotation = Quaternion.Euler(rotateXOpen, rotateYOpen, rotateZOpen);   //开关打开时按旋转Euler中的值进行旋转
        }
        close = !close; //打开或关闭开关
    }

    private void CheckUPSLineRight()
    {
    }
}
