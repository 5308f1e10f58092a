/*
 * Generates a noisy polyline on a UI canvas with Vectrosity and fills several Text readouts with
 * random values. Clicking a child collider whose name contains Reset, or calling Draw, first runs
 * IsLte, which uses the VRController singleton's cabinet and link data to choose the trace shape.
 * It then rebuilds the points in AddLine and sets isStart, after which Update rebuilds the trace
 * once per second. Other public methods redraw the same line as a sine wave from shared parameters
 * (initX, initY, lineHeight, jiaoSpeed, jiaoInit, pointNum), or as a square-wave path through Test
 * and RightAngle, all using the index field as their loop counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using DG.Tweening;
public class DrawCosLine : MonoBehaviour
{
    public InputField input;
    public InputField inputTwo;
    /// <summary>
    /// The Vectrosity line that every drawing method renders; Start builds it over linePoints,
    /// while the sine methods write to its points2 list directly.
    /// </summary>
    public VectorLine energyLine;
    /// <summary>
    /// Points for energyLine; AddLine, Test and LeftRight clear and refill it, RightAngle appends
    /// to it, and Start seeds it with one point.
    /// </summary>
    public List<Vector2> linePoints;
    public Text phaseText;
    public Text sensibilityText;
    public Text frequencyText;
    public Text SweepText;
    public Text topText;
    public Text topTextC;
    public Text averageError;
    public Text waveError;
    public Text maxX;
    public Text MaxY;
    public VectorLine standBobby;
    public List<Vector2> lineStand;
    float num;
    public int sinNumber = 30;
    /// <summary>
    /// Shared counter: the sine, Test and RightAngle loops iterate with this field rather than a
    /// local, because RightAngle reads it to choose the next point; Start sets it to 0.
    /// </summary>
    public int index = 300;
    public float initX = 100f;
    public float initY = 300f;
    public float lineHeight = 60f;
    /// <summary>
    /// Phase step factor: the sine loops advance the angle by jiaoSpeed * 0.1 per point, so 5 gives
    /// 0.5 radians per point and a period of about 12.6 points.
    /// </summary>
    public float jiaoSpeed = 5f;
    /// <summary>
    /// Starting phase of the sine loops; its sine is about 1, so the curve begins at initY +
    /// lineHeight. changeChuXiang sets it to 0.
    /// </summary>
    float jiaoInit = 1.57079633f;
    /// <summary>
    /// Number of points the sine loops generate; Test sets 200 or 7000, initAll 350 and
    /// changeXianLength 800.
    /// </summary>
    public int pointNum = 200;
    float lineWeight = 2f;
    public List<Vector2> vecto2 = new List<Vector2>();
    public GameObject rayObj;
    public GameObject lineObj;
    public GameObject standObj;
    public Transform lineObjParent;
    public Transform ray;
    /// <summary>
    /// Seconds since the last timed rebuild; Update adds Time.deltaTime and sets it back to 0 after
    /// each rebuild.
    /// </summary>
    public float time;
    /// <summary>
    /// Set by a Reset click, Draw or OnDraw; once true, Update rebuilds the trace every second, and
    /// no method shown here sets it back to false.
    /// </summary>
    public bool isStart;
    /// <summary>
    /// Result of IsLte; when true, AddLine inserts the raised band for i from 276 to 394.
    /// </summary>
    public bool isright;
    /// <summary>
    /// Creates the line with a single point at (initX, sin(jiaoInit) * lineHeight + initY), which
    /// is (100, 360) with the default values. It then finds the scene object named Energy and
    /// parents it under lineObjParent so it renders inside that canvas.
    /// </summary>
    void Start()
    {
        linePoints = new List<Vector2>() { new Vector2(initX, Mathf.Sin(jiaoInit) * lineHeight + initY) };
        energyLine = new VectorLine("Energy", linePoints, lineWeight, LineType.Continuous);
        energyLine.canvasLine = lineObjParent.transform;
        index = 0;
        lineObj = GameObject.Find("Energy");
        lineObj.transform.parent = lineObjParent.transform;
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if(Physics.Raycast(ray,out hit))
            {
                // Only a collider whose name contains Reset and whose direct parent is this object
                // triggers a rebuild, so Reset buttons under other trace objects leave this one
                // alone.
                if (hit.collider.name.Contains("Reset") && hit.collider.transform.parent==transform)
                {
                    isStart = true;
                    linePoints.Clear();
                    // IsLte must run before AddLine, because AddLine reads isright to choose the
                    // trace shape.
                    IsLte();
                    AddLine();
                    rayObj = hit.collider.gameObject;
                }
            }
        }
        if(isStart)
        {
            time += Time.deltaTime;
            // time is set to 0 rather than reduced by 1, so any excess over one second is dropped;
            // at 60 fps the rebuild happens on about every 60th frame.
            if(time>=1)
            {
                OnDraw();
                time = 0;
            }
        }
    }
    /// <summary>
    /// Timed rebuild: clears and regenerates the points but reuses the last isright instead of
    /// calling IsLte, so link changes appear only after the next Reset click or Draw call.
    /// </summary>
    void OnDraw()
    {
        isStart = true;
        linePoints.Clear();
        AddLine();
        rayObj = ray.gameObject;
    }
    /// <summary>
    /// Public equivalent of a Reset click: rechecks IsLte, rebuilds the trace and starts the timed
    /// refresh, taking rayObj from the ray field instead of from a hit collider.
    /// </summary>
    public void Draw()
    {
        isStart = true;
        linePoints.Clear();
        IsLte();
        AddLine();
        rayObj = ray.gameObject;
    }
    /// <summary>
    /// Appends one point for each i from 38 to 629, 592 points in all, and writes random values
    /// into the readout texts. It never clears linePoints, so callers clear it first; energyLine is
    /// redrawn after every point.
    /// </summary>
    public void AddLine()
    {
        // Random.Range with int arguments excludes the maximum, so the phase shows 0 to 19 and the
        // top value 31 to 34 dBm.
        phaseText.text = Random.Range(0, 20).ToString();
        topText.text = Random.Range(31,35).ToString()+"dbm";
        topTextC.text = topText.text;
        // Integer range again, so this shows only 0 or 1.
        averageError.GetComponent<Text>().text = Random.Range(0, 2).ToString();
        waveError.GetComponent<Text>().text = Random.Range(0f,0.001f).ToString();
        sensibilityText.text = Random.Range(-50, -100).ToString() + "dBm";
        // With isright set, points alternate between y near 200 (odd i) and y near 300 (even i),
        // except for i from 276 to 394, which each get one point near y = 750 with x shifted by 8,
        // forming a raised block in the middle.
        if (isright)
        {
            for (int i = 38; i < 630; i++)
            {
                if (IsOdd(i))
                {
                    if (i <= 275 || i >= 395)
                    {
                        // x = 2i + 2, so i = 38 gives x = 78 and i = 629 gives x = 1260; odd i sit
                        // near y = 200 with noise from -15 to +10.
                        Vector2 item = new Vector2(i + i + 2, 200 + Random.Range(-15f, 10f));
                        linePoints.Add(item);
                    }
                }
                else if (!IsOdd(i))
                {
                    if (i <= 275 || i >= 395)
                    {
                        Vector2 item = new Vector2(i + i + 2, 300 + Random.Range(-10f, 10f));
                        linePoints.Add(item);
                    }
                }
                // Each i still adds exactly one point, because the branches above skip the band
                // 276..394 and it is filled here at x = 2i + 10.
                if (i > 275 && i < 395)
                {
                    Vector2 item = new Vector2(i + i + 10, 750+Random.Range(-10f,10f));
                    linePoints.Add(item);
                }
                energyLine.Draw();
            }
        }
        else
        {
            // Without the link there is no band, and every i alternates between about 200 and 300.
            for (int i = 38; i < 630; i++)
            {
                if (IsOdd(i))
                {
                    Vector2 item = new Vector2(i + i + 2, 200 + Random.Range(-15f, 10f));
                    linePoints.Add(item);
                }
                else
                {
                    Vector2 item = new Vector2(i + i + 2, 300 + Random.Range(-10f, 10f));
                    linePoints.Add(item);
                }
                energyLine.Draw();
            }
        }
        // Each i adds one point in both branches, so index 259 is i = 297. maxX then shows 596
        // without the band, or 604 with MaxY near 750 when isright is set.
        maxX.text = linePoints[259].x.ToString();
        MaxY.text = linePoints[259].y.ToString("F0");
    }
    /// <summary>
    /// Resets the sine parameters and empties the line's points without redrawing. jiaoSpeed
    /// becomes 1 and pointNum 350, not the field defaults of 5 and 200, so the next sine method
    /// draws a slower, longer curve.
    /// </summary>
    public void initAll()
    {
        energyLine.points2.Clear();
        initX = 100f;
        initY = 300f;
        lineHeight = 60f;
        jiaoSpeed = 1.0f;
        jiaoInit = 1.57079633f;
        pointNum = 350;
        lineWeight = 2f;
        energyLine.lineWidth = lineWeight;
    }
    void LateUpdate()
    {
        
    }
    /// <summary>
    /// Appends one point for the current index to build a square-wave path: after a first rise from
    /// 300 to 500 at x = 200, 50-step flat runs at y = 100 or 500 alternate with 400-step vertical
    /// runs, moving right 50 units per pair. For example, index 1000 falls in 751..1150 and gives
    /// (300, 350).
    /// </summary>
    public void RightAngle()
    {
        if (index <= 50)
        {
            // First run: x goes from 100 to 200 at y = 300 while index goes from 0 to 50.
            linePoints.Add(new Vector2(index*2 + 100, 300));
        }
        else if (index > 50 && index <= 250)
        {
            linePoints.Add(new Vector2(200, index + 250));
        }
        else if (index > 250 && index <= 300)
        {
            linePoints.Add(new Vector2(index - 50, 500));
        }
        else if (index > 300 && index <= 700)
        {
            linePoints.Add(new Vector2(250, -index + 800));
        }
        else if (index > 700 && index <= 750)
        {
            linePoints.Add(new Vector2(index - 450, 100));
        }
        else if (index > 750 && index <= 1150)
        {
            linePoints.Add(new Vector2(300, index - 650));
        }
        else if (index > 1150 && index <= 1200)
        {
            linePoints.Add(new Vector2(index - 850, 500));
        }
        else if (index > 1200 && index <= 1600)
        {
            linePoints.Add(new Vector2(350, -(index - 1700)));
        }
        else if (index > 1600 && index <= 1650)
        {
            linePoints.Add(new Vector2(index - 1250, 100));
        }
        else if (index > 1650 && index <= 2050)
        {
            linePoints.Add(new Vector2(400, index - 1550));
        }
        else if (index > 2050 && index <= 2100)
        {
            linePoints.Add(new Vector2(index - 1650, 500));
        }
        else if (index > 2100 && index <= 2500)
        {
            linePoints.Add(new Vector2(450, -(index - 2600)));
        }
        else if (index > 2500 && index <= 2550)
        {
            linePoints.Add(new Vector2(index - 2050, 100));
        }
        else if (index > 2550 && index <= 2950)
        {
            linePoints.Add(new Vector2(500, index - 2450));
        }
        else if (index > 2950 && index <= 3000)
        {
            linePoints.Add(new Vector2(index - 2450, 500));
        }
        else if (index > 3000 && index <= 3400)
        {
            linePoints.Add(new Vector2(550, -(index - 3500)));
        }
        else if (index > 3400 && index <= 3450)
        {
            linePoints.Add(new Vector2(index - 2850, 100));
        }
        else if (index > 3450 && index <= 3850)
        {
            linePoints.Add(new Vector2(600, index - 3350));
        }
        else if (index > 3850 && index <= 3900)
        {
            linePoints.Add(new Vector2(index - 3250, 500));
        }
        else if (index > 3900 && index <= 4300)
        {
            linePoints.Add(new Vector2(650, -(index - 4400)));
        }
        else if (index > 4300 && index <= 4350)
        {
            linePoints.Add(new Vector2(index - 3650, 100));
        }
        else if (index > 4350 && index <= 4750)
        {
            linePoints.Add(new Vector2(700, index - 4250));
        }
        else if (index > 4750 && index <= 4800)
        {
            linePoints.Add(new Vector2(index - 4050, 500));
        }
        else if (index > 4000 && index <= 5000)
        {
            linePoints.Add(new Vector2(750, -(index - 5300)));
        }
        else
        {
            linePoints.Add(new Vector2(index - 4250, 300));
        }
    }
    /// <summary>
    /// Parses inputTwo as an integer into sinNumber, the amplitude Test mode 2 uses; text that
    /// isn't an integer leaves it unchanged.
    /// </summary>
    public void Test1()
    {
        int number;
        if (int.TryParse(inputTwo.text, out number))
        {
            sinNumber = number;
        }
    }
    /// <summary>
    /// Empties the point list, sets pointNum to 200 and redraws, which leaves an empty line.
    /// </summary>
    public void LeftRight()
    {
        linePoints.Clear();
        pointNum = 200;
        energyLine.Draw();
    }
    public bool IsOdd(int n)
    {
        // Tests the lowest bit; in two's complement this also reports negative odd numbers such as
        // -3 as odd.
        return System.Convert.ToBoolean(n & 1);
    }
    /// <summary>
    /// Rebuilds the line from a mode typed into input: 1 gives the alternating 200/300 trace for i
    /// from 90 to 599, 2 a sine wave, and 3 the RightAngle path. Text that isn't an integer, or any
    /// other number, does nothing.
    /// </summary>
    public void Test()
    {
        int mode;
        if (int.TryParse(input.text, out mode))
        {
            switch (mode)
            {
                case 1:
                    linePoints.Clear();
                    pointNum = 200;
                    for (int i = 90; i < 600; i++)
                    {
                        // i = 400 is even, so it fails both conditions and adds no point, leaving
                        // 509 points with a gap between x = 800 and x = 804.
                        if (IsOdd(i) && i != 400)
                        {
                            Vector2 item = new Vector2(i + i + 2,200 + Random.Range(-15f, 5f));
                            linePoints.Add(item);
                        }
                        else if (!IsOdd(i) && i != 400)
                        {
                            Vector2 item = new Vector2(i + i + 2, 300 + Random.Range(-5f, 5f));
                            linePoints.Add(item);
                        }
                        energyLine.Draw();
                    }

                    break;
                case 2:
                    linePoints.Clear();
                    pointNum = 200;
                    // Uses the index field as its counter: 200 points from x = 110 to x = 508,
                    // centred at half the screen height plus 10, with amplitude sinNumber.
                    for (index = 0; index < pointNum; index++)
                    {
                        linePoints.Add(new Vector2(index * 2 + 100 + 10, Mathf.Sin(index * 0.1f) * sinNumber + Screen.height * 0.5f + 10));
                        energyLine.Draw();
                    }
                    break;
                case 3:
                    linePoints.Clear();
                    // pointNum stays at 7000 afterwards, so later sine calls also generate 7000
                    // points.
                    pointNum = 7000;
                    for (index = 0; index < pointNum; index++)
                    {
                        RightAngle();
                        energyLine.Draw();
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Sets the amplitude, then rebuilds pointNum points with y = sin(index * jiaoSpeed * 0.1 +
    /// jiaoInit) * lineHeight + initY at x = initX + index, one unit apart. With the default values
    /// and SX = 60, the first point is (100, 360).
    /// </summary>
    public void changeFudu(float SX)
    {
        lineHeight = SX;
        energyLine.points2.Clear();
        for (index = 0; index < pointNum; index++)
        {
            energyLine.points2.Add(new Vector2(index * 1f + initX, Mathf.Sin(index * jiaoSpeed * 0.1f + jiaoInit) * lineHeight + initY));
            energyLine.Draw();
        }
    }
    /// <summary>
    /// Sets the phase step factor; ZY = 5 advances 0.5 radians per point, so one period spans about
    /// 12.6 units of x.
    /// </summary>
    public void changeZhouQi(float ZY)
    {
        jiaoSpeed = ZY;
        energyLine.points2.Clear();
        for (index = 0; index < pointNum; index++)
        {
            energyLine.points2.Add(new Vector2(index * 1f + initX, Mathf.Sin(index * jiaoSpeed * 0.1f + jiaoInit) * lineHeight + initY));
            energyLine.Draw();
        }
    }
    /// <summary>
    /// Sets initX, then appends the curve to energyLine.points2; unlike the other sine methods, it
    /// clears linePoints rather than points2.
    /// </summary>
    public void moveX(float x)
    {
        linePoints.Clear();
        initX = x;
        for (index = 0; index < pointNum; index++)
        {
            energyLine.points2.Add(new Vector2(index * 1f + initX, Mathf.Sin(index * jiaoSpeed * 0.1f + jiaoInit) * lineHeight + initY));
            energyLine.Draw();
        }
    }
    /// <summary>
    /// Moves the centre line of the curve to y before rebuilding it.
    /// </summary>
    public void moveY(float y)
    {
        initY = y;
        energyLine.points2.Clear();
        for (index = 0; index < pointNum; index++)
        {
            energyLine.points2.Add(new Vector2(index * 1f + initX, Mathf.Sin(index * jiaoSpeed * 0.1f + jiaoInit) * lineHeight + initY));
            energyLine.Draw();
        }
    }
    /// <summary>
    /// Sets the start phase to 0, so the curve begins at initY instead of at initY + lineHeight.
    /// </summary>
    public void changeChuXiang()
    {
        jiaoInit = 0;
        energyLine.points2.Clear();
        for (index = 0; index < pointNum; index++)
        {
            energyLine.points2.Add(new Vector2(index * 1f + initX, Mathf.Sin(index * jiaoSpeed * 0.1f + jiaoInit) * lineHeight + initY));
            energyLine.Draw();
        }
    }
    /// <summary>
    /// Sets the line width to 1 before rebuilding the curve with the current parameters.
    /// </summary>
    public void changeXianWeight()
    {
        lineWeight = 1f;
        energyLine.lineWidth = lineWeight;
        energyLine.points2.Clear();
        for (index = 0; index < pointNum; index++)
        {
            energyLine.points2.Add(new Vector2(index * 1f + initX, Mathf.Sin(index * jiaoSpeed * 0.1f + jiaoInit) * lineHeight + initY));
            energyLine.Draw();
        }
    }
    /// <summary>
    /// Sets isright to true when the first cabinet in the VRController singleton is an end of any
    /// Uu link, checking each link's c1Meta and then its c2Meta in order and returning at the first
    /// match. With no cabinets, or no matching link, it becomes false; only listCabinet[0] is
    /// compared.
    /// </summary>
    public void IsLte()
    {
        if (SingletonMonoBehaviour<VRController>.Instance.listCabinet.Count>0)
        {
            for (int i=0;i< SingletonMonoBehaviour<VRController>.Instance.listLanData.Count; i++)
            {
                if (SingletonMonoBehaviour<VRController>.Instance.listLanData[i].lanType == LanType.Uu)
                {
                    if (SingletonMonoBehaviour<VRController>.Instance.listLanData[i].c1Meta.CabinetSN == SingletonMonoBehaviour<VRController>.Instance.listCabinet[0].sNumber)
                    {
                        isright = true;
                        return;
                    }
                    if (SingletonMonoBehaviour<VRController>.Instance.listLanData[i].c2Meta.CabinetSN == SingletonMonoBehaviour<VRController>.Instance.listCabinet[0].sNumber)
                    {
                        isright = true;
                        return;
                    }
                }
            }
            isright = false;
        }
        else
        {
            isright = false;
        }
    }
    /// <summary>
    /// Sets the curve to 800 points, so x runs from initX to initX + 799.
    /// </summary>
    public void changeXianLength()
    {
        pointNum = 800;
        energyLine.points2.Clear();
        for (index = 0; index < pointNum; index++)
        {
            energyLine.points2.Add(new Vector2(index * 1f + initX, Mathf.Sin(index * jiaoSpeed * 0.1f + jiaoInit) * lineHeight + initY));
            energyLine.Draw();
        }
    }
}
