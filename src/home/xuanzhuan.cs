/*
 * Turns this object like a dial while the cursor is over it and the left button is held. On
 * release, it divides the object's local z angle by jiaodu and writes a scaled value into the
 * DrawSinLine on the Main Camera; mingzi chooses which value. Which side of the object's screen
 * position the cursor is on sets the turn direction.
 */
using UnityEngine;
using DG.Tweening;

public class xuanzhuan: MonoBehaviour
{
    private Vector3 StartPosition;
    private Vector3 previousPosition;
    private Vector3 offset;
    private Vector3 finalOffset;

    private bool isSlide;
    // 保存滑动的角度
    private float angle;
    private Vector2 zishen;

    public float zuida;
    public float zuixiao;
    private bool xuz;
    public string mingzi;
    private GameObject mainCamera;
    public float jiaodu;
    private float beishu;
    // Use this for initialization
    void Start()
    {
        // Computed only once, so the left or right side test uses the object's screen position at
        // Start.
        zishen = Camera.main.WorldToScreenPoint(transform.position); // camera.WorldToScreenPoint   方法实现 世界坐标 转屏幕坐标
        mainCamera = GameObject.Find("Main Camera");
    }
    // Update is called once per frame
    void Update()
    {

        // The press point is recorded even when the cursor is not over the object, so a drag that
        // starts elsewhere and then enters measures from that press.
        if (Input.GetMouseButtonDown(0))
        {
            StartPosition = Input.mousePosition;
            previousPosition = Input.mousePosition;
        }
        // xuz is set only between OnMouseEnter and OnMouseExit, so dragging works only while the
        // cursor is over this collider.
        if (xuz == true)
        {
            if (Input.GetMouseButton(0))
            {
                offset = Input.mousePosition - previousPosition;

                // Updating previousPosition every frame makes offset a per-frame delta.
                previousPosition = Input.mousePosition;

                // 场景中的物体各轴的旋转角度
                Vector3 myAngleX = new Vector3(offset.x, 0, 0);
                Vector3 myAngleY = new Vector3(0, offset.y, 0);
                // The cross product reduces to world z with the sign of offset.y, flipped on the
                // left side; for example, an offset of (3, 4) on the right side turns 5 degrees
                // about +z.
                if (Input.mousePosition.x - zishen.x > 0)
                {
                    transform.Rotate(Vector3.Cross(myAngleY, -Vector3.right).normalized, offset.magnitude, Space.World);
                }
                if (Input.mousePosition.x - zishen.x < 0)
                {
                    transform.Rotate(Vector3.Cross(myAngleY, -Vector3.left).normalized, offset.magnitude, Space.World);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Spans the whole drag from press to release.
                finalOffset = Input.mousePosition - StartPosition;

                isSlide = true;
                angle = finalOffset.magnitude;
                // localEulerAngles.z lies in 0 to 360; for example, z = 90 with jiaodu = 30 gives
                // beishu = 3.
                beishu = transform.localEulerAngles.z / jiaodu;

                if (mingzi == "lineHeight")
                {
                    // Each branch clears points2 before applying the new value; with beishu 3 the
                    // results are lineHeight 15, jiaoSpeed 1.5, initX 15 or initY 45.
                    mainCamera.GetComponent<DrawSinLine>().energyLine.points2.Clear();
                    mainCamera.GetComponent<DrawSinLine>().lineHeight = beishu * 5;
                    mainCamera.GetComponent<DrawSinLine>().changeFudu(mainCamera.GetComponent<DrawSinLine>().lineHeight);

                }
                if (mingzi == "jiaoSpeed")
                {
                    mainCamera.GetComponent<DrawSinLine>().energyLine.points2.Clear();
                    mainCamera.GetComponent<DrawSinLine>().jiaoSpeed = beishu / 2;
                    mainCamera.GetComponent<DrawSinLine>().changeZhouQi(mainCamera.GetComponent<DrawSinLine>().jiaoSpeed);
                }
                if (mingzi == "initX")
                {
                    mainCamera.GetComponent<DrawSinLine>().energyLine.points2.Clear();
                    mainCamera.GetComponent<DrawSinLine>().initX = beishu * 5;
                    mainCamera.GetComponent<DrawSinLine>().moveX(mainCamera.GetComponent<DrawSinLine>().initX);
                    Debug.Log("X  为" + mainCamera.GetComponent<DrawSinLine>().initX);
                }
                if (mingzi == "initY")
                {
                    mainCamera.GetComponent<DrawSinLine>().energyLine.points2.Clear();
                    mainCamera.GetComponent<DrawSinLine>().initY =beishu*15;
                    mainCamera.GetComponent<DrawSinLine>().moveY(mainCamera.GetComponent<DrawSinLine>().initY);
                    Debug.Log("Y  为" + mainCamera.GetComponent<DrawSinLine>().initY);
                }

            }
            if (isSlide)
            {
            }
        }

    }
    void Anglechange()
    {
        mainCamera.GetComponent<carSpeed2>().A = 5f;
    }

    /// <summary>
    /// Needs a collider on this object to fire.
    /// </summary>
    void OnMouseEnter()
    {
        xuz = true;

    }
    void OnMouseStay()
    {

    }
    void OnMouseExit()
    {

        xuz = false;

    }

}
