/*
 * Orbits a camera around a target transform in LateUpdate. Mouse movement or one finger turns into
 * yaw and pitch, the scroll wheel or a two-finger pinch into distance, and the right button or a
 * two-finger drag into panning of the target. LateUpdate calls RotateCamera, MoveCamera and
 * PanCamera in turn; they share the angles x and y, the distance, the computed rotation, and the
 * twoFingerPan flag that MoveCamera sets for PanCamera. The first pass through MoveCamera saves
 * the camera pose, and while CanInteraction is false the camera eases back to that pose. Static
 * helpers act on the singleton through Current to move the target, lock the distance or switch
 * input off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// Orbit camera script.
/// Attach to a camera and set the target
/// Mouse movement or one finger rotates the camera
/// Right mouse button or two fingers pan the target
/// Scroll wheel or pinch zooms camera

[AddComponentMenu("Camera-Control/WoW Camera")]
public class MouseScrollWheel : SingletonMonoBehaviour<MouseScrollWheel>
{
    /// <summary>
    /// Point being orbited and panned; LateUpdate returns at once while it is unassigned.
    /// </summary>
    public UnityEngine.Transform target;
    public bool invertScroll;
    /// <summary>
    /// Height offset added above the target when placing the camera; UpdateTransformManual tweens
    /// it back to orignTargetHeight.
    /// </summary>
    public float targetHeight = 0.1f;
    /// <summary>
    /// Current orbit radius, clamped to minDistance..maxDistance in MoveCamera each frame.
    /// </summary>
    public float distance = 2.0f;
    public float maxDistance = 20;
    public float minDistance = 1.5f;
    /// <summary>
    /// Mouse input is multiplied by these speeds and by a further 0.02 in RotateCamera; touch input
    /// skips them.
    /// </summary>
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
    /// <summary>
    /// Pitch limits in degrees, applied to y through ClampAngle.
    /// </summary>
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float zoomRate = 20.0f;
    public float rotationDampening = 3.0f;
    /// <summary>
    /// Lowest world height the target may sit at; LateUpdate lifts it back to this each frame.
    /// </summary>
    public float minY = 0.1f;
    public Text debugLabel;

    /// <summary>
    /// While false, RotateCamera eases the camera toward its saved pose and the rest of LateUpdate
    /// is skipped. The field is static, so it applies to every instance.
    /// </summary>
    public static bool CanInteraction = true;

    private bool mEnable = true;

    /// <summary>
    /// Yaw (x) and pitch (y) in degrees, accumulated from input and turned into rotation by
    /// RotateCamera.
    /// </summary>
    private float x = 0.0f;
    private float y = 0.0f;
    Vector3 defaultPosition;
    Quaternion defaultRotation;
    /// <summary>
    /// Set after the default pose is saved, so that the pose is captured only once.
    /// </summary>
    bool psCatched = false;
    /// <summary>
    /// 当面板打开时，禁用鼠标拖动
    /// </summary>
    public bool mPanelIsOpen = false;



    /// <summary>
    /// Lerp rate used while lockDistance is set; LockDistance replaces it.
    /// </summary>
    float spring = 3;
    float targetDistance = 2.0f;
    /// <summary>
    /// While true, MoveCamera eases distance toward targetDistance and ignores pinch and scroll
    /// input.
    /// </summary>
    bool lockDistance = false;
    Quaternion rotation;
    Vector3 position;
    [HideInInspector]
    public float orignTargetHeight = 0;
    bool isMobile;
    bool moveEnable = true;
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;
    /// <summary>
    /// Set by MoveCamera when two touches move the same way, read by PanCamera, and cleared at the
    /// top of each LateUpdate.
    /// </summary>
    bool twoFingerPan = false;

    void Awake()
    {
    }

    /// <summary>
    /// Seeds the angles from the starting orientation, so the first LateUpdate does not snap the
    /// view. Freezing Rigidbody rotation keeps physics from turning the camera away from these
    /// angles.
    /// </summary>
    void Start()
    {
        psCatched = false;
        if (orignTargetHeight == 0) orignTargetHeight = targetHeight;
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
        targetDistance = distance;

    }

    static public MouseScrollWheel Current
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Re-reads the angles and the real distance to the target after something else has moved the
    /// camera, so the next frame continues from there instead of jumping back.
    /// </summary>
    public void ResetParamManu()
    {
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        distance = Vector3.Distance(transform.position, target.position);
        lockDistance = false;
    }

    public void UpdateTransformManual(float theDistance)
    {
        position = transform.position;
        rotation = transform.rotation;
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        distance = theDistance;

        // Eases a changed targetHeight back to its starting value over one second through a
        // DOTween getter and setter.
        if (targetHeight != orignTargetHeight)
        {
            DOTween.To(() =>
            {
                return targetHeight;
            }, (float value) =>
            {
                targetHeight = value;
            }, orignTargetHeight, 1);
        }
    }

    public static void MoveTargetTo(Vector3 pos,float distance, UnityAction callback)
    {
        if (Current == null) return;

        // Kills earlier tweens on the camera component and on the target before new ones start.
        Current.DOKill();
        Current.target.DOKill();

        // Distance tweens over one second while the target moves in step, and MoveCamera still
        // clamps the tweened distance to its limits. The callback runs when the target's move
        // completes.
        DOTween.To(() =>
        {
            return Current.distance;
        }, (float x) =>
        {
            Current.distance = x;
        }, distance, 1);
        Current.target.DOMove(pos,1).OnComplete(()=> {
            if (callback != null)
            {
                callback();
            }
        });
    }

    public static void MoveTargetTo(Transform transform,float distance = -1,UnityAction callback = null)
    {
        if (Current == null) return;
        float maxDistance = distance;

        // A negative distance means fit the object: twice the largest side of its collider bounds,
        // so bounds of 4 by 2 by 6 give 12. This path needs a Collider on the transform.
        if (maxDistance < 0)
        {
            //默认2倍最大边框
            var cc = transform.GetComponent<Collider>();
            var size = cc.bounds.size;
            maxDistance = Mathf.Max( Mathf.Max( size.x, size.y),size.z)*2;
        }
        MoveTargetTo(transform.position, maxDistance, callback);
    }

    public static void SetMoveEnable(bool value)
    {
        if(Current != null)
        {
            Current.moveEnable = value;
        }
    }

    public static void SetEnable(bool value)
    {
        if (Current != null)
        {
            Current.enable = value;
        }
    }

    public static bool PanelOpen
    {
        set
        {
            if (Current != null)
            {
                Current.mPanelIsOpen = value;
            }
        }
    }

    public static void SetDistances(float max,float min)
    {
        MouseScrollWheel wheel = Current;
        if(wheel != null)
        {
            wheel.maxDistance = max;
            wheel.minDistance = min;
        }
    }

    /// <summary>
    /// Example: with distance 10, targetDistance 4, spring 3 and a 0.02 s frame, MoveCamera closes
    /// 6 percent of the gap to reach 9.64. The lock releases once the gap is under 0.01.
    /// </summary>
    public static void LockDistance(float theDistance, float theSpring)
    {
        MouseScrollWheel wheel = Current;
        if(wheel != null)
        {
            wheel.targetDistance = theDistance;
            wheel.lockDistance = true;
            wheel.spring = theSpring;
        }
    }

    public static void UnLockDistance()
    {
        MouseScrollWheel wheel = Current;
        if(wheel != null)
        {
            wheel.lockDistance = false;
        }
    }

    public bool enable
    {
        get
        {
            return mEnable;
        }
        set
        {
            mEnable = value;
        }
    }

    /// <summary>
    /// Compares the spread of two touch points before and after; it returns true only when the
    /// newer pair is farther apart.
    /// </summary>
    private bool isEnlarge(Vector2 oP1,Vector2 oP2,Vector2 nP1,Vector2 nP2)
    {
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (leng1 < leng2)
        {
            //放大手势
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs in LateUpdate so the camera follows a target already moved during Update.
    /// </summary>
    void LateUpdate()
    {
        isMobile = (Input.touchCount > 0);
        twoFingerPan = false;

        if (!target)
            return;

        if (!mEnable) return;

        // UI blocks input only while a mouse button or touch is down over UI and either a panel is
        // marked open or a UI object is selected; otherwise pointing at UI still drives the
        // camera.
        if (Input.GetMouseButton(0) || isMobile)
        {
            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            {
                //判断禁用鼠标拖动
                if (mPanelIsOpen)
                {
                    return;
                }

                if (EventSystem.current.currentSelectedGameObject != null)
                {
                    return;
                }
            }

        }
        // False means CanInteraction is off and the camera is easing home, so moving and panning
        // are skipped.
        if (!RotateCamera()) return;

        MoveCamera();
        // The first computed pose becomes the one RotateCamera returns to when interaction is
        // switched off.
        if (!psCatched)
        {
            defaultPosition = position;
            defaultRotation = rotation;

            psCatched = true;
        }

        PanCamera();

        if (mEnable)
        {
            var p = target.position;
            p.y = Mathf.Max(p.y, minY);
            target.position = p;
        }
    }

    void MoveCamera()
    {
        if (lockDistance)
        {
            distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * spring);
            if (Mathf.Abs(distance - targetDistance) < 0.01f) lockDistance = false;
        }
        else
        {
            if (isMobile)
            {
                if (Input.touchCount > 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        var oldTouch1 = Input.touches[0].position;
                        var oldTouch2 = Input.touches[1].position;

                        //缩放手势
                        var oldTouch1DeltaPosition = Input.touches[0].deltaPosition;
                        var oldTouch2DeltaPosition = Input.touches[1].deltaPosition;

                        // A dot product of the two finger deltas at or below zero means opposite
                        // motion, read as a pinch; above zero means they move together, read as a
                        // two-finger pan.
                        var dp = Vector2.Dot(oldTouch1DeltaPosition, oldTouch2DeltaPosition);
                        if (dp <= 0)
                        {
                            //缩小手势
                            float zoomScale = oldTouch1.x > oldTouch2.x ? oldTouch1DeltaPosition.x : oldTouch2DeltaPosition.x;
                            zoomScale += oldTouch1.y > oldTouch2.y ? oldTouch1DeltaPosition.y : oldTouch2DeltaPosition.y;

                            // zoomScale adds the right-hand finger's x delta to the upper finger's
                            // y delta, which grows as fingers spread. For example, +20 and +10
                            // give 30, and 30 times 0.085 is 2.55 taken off distance, so spreading
                            // zooms in.
                            zoomScale *= 0.085f;
                            distance -= zoomScale;
                            twoFingerPan = false;

                        }
                        else if (dp > 0)
                        {
                            twoFingerPan = true;
                            PanCamera();
                        }
                    }
                }
            }

            // Scroll zoom scales with the current distance. An axis of 0.1, a 0.02 s frame and
            // zoomRate 20 at distance 10 give 0.4, and positive scroll moves the camera out unless
            // invertScroll is set.
            var delta = Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(distance);

            if (invertScroll)
            {
                delta = -delta;
            }

            distance += delta;
        }
        distance = Mathf.Clamp(distance, minDistance, maxDistance);
        // Places the camera distance units back along its viewing direction from the target and
        // targetHeight above it.
        position = target.position - (rotation * Vector3.forward * distance + new Vector3(0, -targetHeight, 0));
        // A NaN position is dropped, and the camera keeps last frame's place.
        if (!double.IsNaN(position.x) && !double.IsNaN(position.y) && !double.IsNaN(position.z))
        {
            transform.position = position;
        }
    }

    bool RotateCamera()
    {

        if (!CanInteraction)
        {
            // Eases toward the saved pose at three times the frame time and keeps x and y in step,
            // so input resumes without a jump.
            transform.position = Vector3.Slerp(transform.position, defaultPosition, Time.deltaTime * 3);
            transform.rotation = Quaternion.Slerp(transform.rotation, defaultRotation, Time.deltaTime * 3);
            Vector3 angles = transform.eulerAngles;
            x = angles.y;
            y = angles.x;
            return false;
        }
        float anglesX = 0f;
        float anglesY = 0f;
        if (moveEnable)
        {
            if (isMobile)
            {
                if (Input.touchCount == 1)
                {
                    // 单点移动视角
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        // Touch deltas are used as raw pixels, not scaled by xSpeed or ySpeed.
                        anglesX = Input.touches[0].deltaPosition.x;
                        anglesY = Input.touches[0].deltaPosition.y;
                    }
                }
            }
            else
            {
                var delta = CGTools.GetMouseMoveDelta();


                anglesX = delta.x * xSpeed * 0.02f;
                anglesY = delta.y * ySpeed * 0.02f;
            }
            x += anglesX;
            // Subtracting makes upward movement lower the pitch.
            y -= anglesY;
        }
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        if (!double.IsNaN((y)) && !double.IsNaN((x)) && !double.IsInfinity((x)))
        {
            rotation = Quaternion.Euler(y, x, 0);
            if (!double.IsNaN(rotation.x) && !double.IsNaN(rotation.y) && !double.IsNaN(rotation.z) && !double.IsNaN(rotation.w))
            {
                transform.rotation = rotation;
            }
        }
        return true;
    }

    void PanCamera()
    {
        // Update target rotation
        target.rotation = transform.rotation;
        // With the target given the camera's orientation, Translate in Space.Self moves the target
        // along the camera's screen axes.
        var eulerAngles = target.eulerAngles;
        eulerAngles.y = transform.eulerAngles.y;
        target.eulerAngles = eulerAngles;

        float PanX = 0f;
        float PanY = 0f;
        if (isMobile)  // 双点平移视角
        {
            if (twoFingerPan && Input.touchCount >= 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // The pan step grows with distance, so a drag moves the view by a similar
                    // screen amount whether the camera is near or far.
                    PanX = -Input.touches[0].deltaPosition.x * 0.002f * distance;
                    PanY = -Input.touches[0].deltaPosition.y * 0.002f * distance;
                }
            }
        }
        else
        {
            // Right mouse button pans camera
            if (Input.GetMouseButton(1))
            {
                // Negated so the scene follows the drag direction; without the right button, the
                // method returns before translating.
                PanX = -Input.GetAxis("Mouse X") * 0.03f * distance;
                PanY = -Input.GetAxis("Mouse Y") * 0.03f * distance;
            }
            else
                return;
        }
        if (PanX != 0f || PanY != 0f)
        {
            Vector3 PanValue;
            PanValue = new Vector3();
            PanValue.x = PanX;
            PanValue.y = PanY;
            PanValue.z = 0f;

            target.Translate(PanValue, Space.Self);

        }
    }

    /// <summary>
    /// Wraps once by 360 degrees, then clamps. For example, 370 becomes 10 and stays there, while
    /// -30 clamps to -20 with the default limits.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
