/*
 * Moves the marker tr0 along a sine curve after clickBtnStart, advancing fx by one unit per second
 * for 40 seconds while drawLine traces the path; clickBtnStart2 restarts the curve and clears the
 * trace.
 */
using UnityEngine;

public class carSpeed2 : MonoBehaviour {

    public Transform tr0;
    Vector3 tr0_Start;
    private float dis_Start = 0;
    private float distance;
    private float time = 0;
    private float fxc = -40f;
    public float fx = 0;
    float fy = 0;
    public float A = 5f;
    public float k;
    public float h = 5f;
    public float j = 5f;
    private bool isRun = false;
    private float moSpeed = 0;
    private float aveSpeed = 0;
    private GameObject image;
    void Start()
    {
        tr0_Start = tr0.transform.position;
        image = GameObject.Find("xian");
    }

    void Update()
    {

        if (isRun == true)
        {
            tr0.GetComponent<drawLine>().enabled = true;
            fx += Time.deltaTime;
            // With A = 5, h = 5, j = 5 and k = 0, fx = 0 gives fy = 5 × sin(5) ≈ -4.79.
            fy = A * (Mathf.Sin(h * fx + j)) + k;

            // Both values are scaled by 10, so x runs from 0 to 400 local units.
            tr0.localPosition = new Vector3(fx * 10, fy * 10, 0);
            if (fx >= 40)
            {
                // Clamped so the marker stops at the end of the curve; only the drawing on the
                // object found in Start is switched off.
                fx = 40;
                image.GetComponent<drawLine>().Linedrawing = false;
            }
        }


    }

    public void Changevalue(string Changge)
    {
    }

    public void clickBtnStart()
    {
        isRun = true;
    }

    public void clickBtnStart2()
    {
        image.GetComponent<drawLine>().Linedrawing = true;
        fx = 0;
       drawLine.instance.clear();
    }
    public void gaibianx()
    {
    drawLine.instance.clear();
    }
    public void clickBtnReStart()
    {
    }
}
