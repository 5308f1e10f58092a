/*
 * Checks the camera scripts by setting Input axes, buttons and keys, then stepping EngineLoop
 * frames or running for a time. It covers the orbit camera's turn, zoom, pan, limits and easing
 * back, and VRController's focus helpers. It also covers switching between the free-view follower
 * and the FPS character, the speed and heading scripts, and a follower that trails a target.
 * Frames matter: each script reads Input during a frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Orbit camera, focus helpers, FPS heading, camera speed, follow offset.
public class CameraTests
{
    static MouseScrollWheel Orbit(out Transform target)
    {
        // The target stays at the origin. One frame puts the camera at its starting orbit, which
        // the first test reads as (0, 0.1, -2).
        Engine.StartScene();
        target = new GameObject("Target").transform;
        var cam = Engine.New<MouseScrollWheel>("OrbitCam");
        cam.target = target;
        MouseScrollWheel.CanInteraction = true;
        EngineLoop.Frame();
        return cam;
    }

    [Fact]
    public void OrbitTurnsWithTheMouseZoomsWithTheWheelAndPansWithTheRightButton()
    {
        var cam = Orbit(out Transform target);
        // The positions are compared as strings, so tiny float differences below the printed
        // precision do not fail the test.
        Assert.Equal(new Vector3(0, 0.1f, -2f).ToString(), cam.transform.position.ToString());
        Input.SetMouseButton(0, true);
        Input.SetAxis("Mouse X", 1f);
        EngineLoop.Frame();
        // One unit of Mouse X with the left button held turns the camera 5 degrees of yaw in one
        // frame.
        Assert.Equal(5f, cam.transform.eulerAngles.y, 2);
        Input.SetAxis("Mouse ScrollWheel", 5f);
        EngineLoop.Frame();
        // A positive wheel value here moves the camera out, but no further than maxDistance.
        Assert.True(cam.distance > 2f && cam.distance <= cam.maxDistance);
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(1, true);
        Input.SetAxis("Mouse X", 2f);
        EngineLoop.Frame();
        // Holding the right button pans the target itself. Mouse X of 2 moves it below x = -0.1.
        Assert.True(target.position.x < -0.1f);
    }

    [Fact]
    public void OrbitKeepsTheTargetAboveMinYFreezesWhenDisabledAndEasesBackWhenInteractionStops()
    {
        var cam = Orbit(out Transform target);
        target.position = new Vector3(0, -5, 0);
        EngineLoop.Frame();
        // The target is clamped up to minY, whatever position was set.
        Assert.Equal(cam.minY, target.position.y, 3);
        Input.SetAxis("Mouse ScrollWheel", -50f);
        EngineLoop.Frame();
        // A large negative wheel value stops at minDistance.
        Assert.Equal(cam.minDistance, cam.distance, 3);
        Vector3 first = cam.transform.position;
        MouseScrollWheel.SetEnable(false);
        Input.SetAxis("Mouse X", 3f);
        EngineLoop.Frame();
        Assert.Equal(first, cam.transform.position);
        MouseScrollWheel.SetEnable(true);
        Input.SetAxis("Mouse X", 3f);
        EngineLoop.Frame();
        Assert.NotEqual(first, cam.transform.position);
        MouseScrollWheel.CanInteraction = false;
        // With interaction off for 3 s, the camera eases back to within 0.05 of its starting orbit
        // point.
        EngineLoop.Run(3f);
        MouseScrollWheel.CanInteraction = true;
        Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 0.1f, -2f)) < 0.05f);
    }

    [Fact]
    public void FocusHelpersMoveTheRigToTheDeviceAndTheFpsCharacterToTheRoomStart()
    {
        var vr = Engine.StartScene();
        var dev = new GameObject("Dev").AddComponent<BoxCollider>();
        dev.transform.position = new Vector3(4, 1, 4);
        dev.transform.forward = Vector3.forward;
        vr.CenterTo(dev.transform);
        Transform rig = vr.cameraHelper.transform;
        // The rig ends up facing the device to within 1 degree, placed on its front side: the
        // device faces +z, so the rig has z below 4.
        Assert.True(Vector3.Angle(rig.forward, dev.transform.position - rig.position) < 1f);
        Assert.True(rig.position.z < 4f);
        // CenterToRoom is expected to place the FPS character at the object with this name,
        // ignoring the empty Bounds passed in.
        new GameObject("personPositon").transform.position = new Vector3(2, 0, 3);
        SingletonMonoBehaviour<CameraFollow>.Instance.freeView = true;
        vr.CenterToRoom(new Bounds());
        var cc = rig.GetComponent<CameraControll>();
        Assert.Equal(new Vector3(2, 0, 3), cc.FPSCharactor.transform.position);
        Assert.True(cc.FPSCharactor.activeSelf);
        Assert.False(SingletonMonoBehaviour<CameraFollow>.Instance.freeView);
    }

    [Fact]
    public void FreeViewMovesWithKeysAndChangeViewSwitchesToTheFpsCharacter()
    {
        var vr = Engine.StartScene();
        var follow = SingletonMonoBehaviour<CameraFollow>.Instance;
        follow.freeView = true;
        Vector3 start = follow.transform.position;
        Input.PressKey(KeyCode.W);
        EngineLoop.Frame();
        Assert.True(follow.transform.position.z > start.z);
        var cc = vr.cameraHelper.GetComponent<CameraControll>();
        // Switching view turns free view off and activates the FPS character. After that, W no
        // longer moves the follower.
        cc.ChangeView();
        Assert.False(follow.freeView);
        Assert.True(cc.FPSCharactor.activeSelf);
        start = follow.transform.position;
        Input.PressKey(KeyCode.W);
        EngineLoop.Frame();
        Assert.Equal(start, follow.transform.position);
    }

    [Fact]
    public void SceneScriptsSetFpsHeadingAndCameraSpeed()
    {
        var vr = Engine.StartScene();
        Engine.New<CameraRotate>("Scene");
        EngineLoop.Frame();
        Transform fps = vr.cameraHelper.transform.GetChild(0);
        Assert.Equal(180f, fps.eulerAngles.y, 2);
        // The scene sets the FPS body to yaw 180 while its mouse-look target rotation is yaw -60.
        Assert.Equal(Quaternion.Euler(0, -60, 0), fps.GetComponent<FirstPersonController>().m_MouseLook.m_CharacterTargetRot);
        var follow = SingletonMonoBehaviour<CameraFollow>.Instance;
        var slow = Engine.New<CameraTran>("Slow");
        slow.tranCamera = tranSpeed.slowly;
        EngineLoop.Frame();
        // The slow setting sets the follower's move speed to 0.03.
        Assert.Equal(0.03f, follow.moveSpeed, 3);
        Assert.Equal(tranSpeed.slowly, follow.tranSpeed);
        var prop = Engine.New<CamProperty>("CamSpeed");
        new GameObject("Slider").AddComponent<Slider>().transform.SetParent(prop.transform);
        prop.GetComponentInChildren<Slider>().maxValue = 10f;
        prop.GetComponentInChildren<Slider>().value = 7f;
        // The speed comes from the child slider's value, 7, and not from the argument, 0.
        prop.OnPitchChangeCamSpeed(0f);
        Assert.Equal(7f, follow.moveSpeed);
    }

    [Fact]
    public void CenterSceneGlidesTheOrbitTargetToTheCabinetsCentre()
    {
        var vr = Engine.StartScene();
        vr.listCabinet.Clear();
        foreach (float x in new[] { 0f, 4f })
        {
            var c = new GameObject("Cab").AddComponent<CabinetView>();
            c.gameObject.AddComponent<BoxCollider>();
            c.transform.position = new Vector3(x, 1, 2);
            vr.listCabinet.Add(c);
        }
        vr.CenterScene();
        EngineLoop.Run(0.6f);
        // The cabinets at x 0 and 4, both with z 2, put the target at their centre (2, 0, 2), with
        // y set to 0. 0.6 s of run time is enough for the glide to finish.
        Assert.Equal(new Vector3(2, 0, 2), vr.mainMSWTarget.position);
        vr.CenterCamShot();
        // The shot camera is centred at x 2 and placed above the cabinets' height of 1.
        Assert.Equal(2f, vr.camShot.transform.position.x, 3);
        Assert.True(vr.camShot.transform.position.y > 1f);
    }

    [Fact]
    public void FollowerStaysBehindTheTargetOnTheGround()
    {
        Engine.StartScene();
        var t = new GameObject("Head").transform;
        t.position = new Vector3(1, 2, 3);
        t.rotation = Quaternion.Euler(30, 90, 0);
        var f = Engine.New<PosTo>("Body");
        f.target = t;
        EngineLoop.Frame();
        // Worked example: yaw 90 makes the forward direction +x, and the 30 degree pitch is
        // ignored. The body sits 0.3 behind on the ground plane, at x 1 - 0.3 = 0.7, and keeps the
        // head's y of 2 and z of 3.
        Assert.True(Vector3.Distance(new Vector3(0.7f, 2, 3), f.transform.position) < 0.001f);
    }
}
