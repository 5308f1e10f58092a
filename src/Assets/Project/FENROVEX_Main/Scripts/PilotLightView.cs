/*
 * Blinking indicator lights over the rds renderers, with rds[0] as normal and rds[1] as warning.
 * SetLightMode, PowerOn, LightNormal and LightError pick a target renderer and blink interval.
 * FixedUpdate then adds up time and toggles the target's emission whenever the interval is
 * exceeded. PowerOff stops blinking and darkens every renderer. InitView refills rds from the
 * child renderers, whose order decides which renderer is normal and which is warning.
 */
using UnityEngine;
using System.Collections.Generic;
public class PilotLightView : MonoBehaviour
{

    /// <summary>
    ///  Item 0 : Normal 常态
    ///  Item 1： Warning 警告
    /// </summary>
    public List<MeshRenderer> rds;
    public bool isFlash = true;
    /// <summary>
    /// This is the time accumulated since the last toggle, and it resets to zero at each toggle.
    /// </summary>
    private float timeContinue;
    private float interval = 1f;

    private bool _lightOn;
    LightWarningMode lightMode;


    /// <summary>
    /// ToggleLight blinks this renderer; nothing sets it until a light mode is chosen.
    /// </summary>
    MeshRenderer targetRds;

    private void Start()
    {
        // Lights start dark; PowerOff here does not reset lightMode.
        PowerOff(); //默认没有电，能力屏初始化灯
    }

    public LightWarningMode LightMode
    {
        get
        {
            return lightMode;
        }
    }

    public void SetLightMode(int state)
    {
        // Values other than Normal or Error are stored but leave the lights as they are.
        lightMode = (LightWarningMode)state;

        switch (lightMode)
        {
            case LightWarningMode.Normal:
                LightNormal();
                break;
            case LightWarningMode.Error:
                LightError();
                break;
            default:
                break;
        }
    }

   
    private void FixedUpdate()
    {
        if (!isFlash)
        {
            return;
        }
       
        // A toggle fires once the accumulated time exceeds the interval, so a 1 s interval gives
        // an on/off cycle of about 2 s.
        timeContinue += Time.deltaTime;

        if (timeContinue >interval)
        {
            timeContinue = 0;
            ToggleLight();
        }
    }


    void RandomTimeStart()
    {
        // A random starting phase keeps several lights from blinking in step.
        timeContinue = UnityEngine.Random.Range(0f, interval);
    }

    public void ToggleLight()
    {
        if (targetRds == null)
        {
            Debug.LogWarning("Target Rds 不能为空");
            return;
        }

        _lightOn = !_lightOn;
        // Off is black emission and on defaults to white. The name checks run in the order green,
        // red, yellow, so a name containing both "red" and "yellow" lights yellow.
        Color targetColor = _lightOn ? Color.white : Color.black;

        if (_lightOn)
        {
            if (targetRds.name.ToLower().Contains("green"))
            {
                targetColor = Color.green;
            }
            if (targetRds.name.ToLower().Contains("red"))
            {
                targetColor = Color.red;
            }
            if (targetRds.name.ToLower().Contains("yellow"))
            {
                targetColor = Color.yellow;
            }
        }

        CGTools.ChangeMatEmission(targetRds, targetColor);
    }

    public void PowerOff(bool resetLightMode=false)
    {
        isFlash = false;
        _lightOn = false;
        // Every renderer is darkened and the timer is reset; lightMode is reset only when asked.
        rds.ForEach((MeshRenderer ele) =>
        {
            CGTools.ChangeMatEmission(ele, Color.black);
        });
        timeContinue = 0;

        if (resetLightMode)
        {
            lightMode = LightWarningMode.Normal;
        }
    }

    /// <summary>
    /// 开机,设定灯
    /// </summary>
    public void PowerOn()
    {
        LightNormal();
    }
    /// <summary>
    /// 默认灯
    /// </summary>
    public void LightNormal()
    {
        // The target is set before PowerOff because PowerOff leaves targetRds alone; flashing is
        // then re-enabled at 1 s.
        targetRds = rds[0]; //亮 INF 灯     INF:information 信息
        PowerOff();
        isFlash = true;
        interval = 1f;
        RandomTimeStart();
    }
    /// <summary>
    /// 警报灯
    /// </summary>
    public void LightError()
    {
        // This needs at least two renderers. The normal light is lit white and not blinked, while
        // the warning light blinks twice as fast, at 0.5 s.
        targetRds = rds[1]; //亮 WRN 灯     WRN:Warning     警告
        PowerOff();

        isFlash = true;
        interval = 0.5f;
        CGTools.ChangeMatEmission(rds[0], Color.white);//本来还有平常灯，现在亮了warning灯，闪烁时间变短
        RandomTimeStart();
    }

    public void LightInitialize()
    {

    }
    public void LightWarning() 
    {

    }


    #region Init

    public void InitView(Material matLight)
    {
        // Flashing is turned on here without a target. Unless a target has been set, ToggleLight
        // logs a warning each interval until a mode is chosen.
        isFlash = true;

        rds.Clear();
        // GetComponentsInChildren includes this object's own renderer, and the order of this list
        // decides which renderer acts as normal and which as warning.
        rds.AddRange(transform.GetComponentsInChildren<MeshRenderer>());
        rds.ForEach((MeshRenderer ele) =>
        {
            ele.material = matLight;
        });
    }

    #endregion

}
