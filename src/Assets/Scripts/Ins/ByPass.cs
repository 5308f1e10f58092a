/*
 * Lets the player click this instrument and then click an object tagged "middleport" to attach the
 * instrument there. After attaching, it shows a wall-clock time stamp, a running elapsed-time
 * display and a per-frame seconds counter. Update polls the mouse through OpenMachine every frame.
 * A click on this object sets isMove; a later click on a middleport stores the port, asks the Line
 * singleton to find its line, moves the instrument in front of the port and calls SwitchOn.
 * SwitchOn reads the port's PlugView.plugIn to choose a 0% or 100% reading, and isCal decides
 * whether Update copies the counter into byPassNumber.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ByPass : MonoBehaviour
{
    public Transform byPass;
    public Transform port;
    public Transform canvas;
    public Text data;
    public Text time;
    public Text testSecond;
    public Text testTime;
    public Text byPassA;
    public Text byPassNumber;
    public Text portInformation;
    /// <summary>
    /// Starts at 10000 seconds, so the clock text begins at 02:46:40 (10000 / 3600 = 2 h, the
    /// remaining 2800 s / 60 = 46 min, leaving 40 s).
    /// </summary>
    public float timeSpend = 10000f;
    int hour = 0;
    int minute = 0;
    int second = 0;
    int millisecond = 0;
    public bool isOpen;
    public bool isMove;
    public bool isLine;
    public bool isCal;
    public bool isStart;
    public float timer;
    public float tim;
    public int i;

    void Start()
    {
    }

    void Update()
    {
        OpenMachine();
        if (isStart)
        {
            // timer only grows after SwitchOn sets isStart. tim keeps its whole-second part, so
            // 3.7 s shows "3". Nothing here resets timer, so a new placement continues the count.
            timer += Time.deltaTime;
            tim = (int)timer;
            testTime.text = tim.ToString();
            if (isCal)
            {
                byPassNumber.text = tim.ToString();
            }
        }
    }
    /// <summary>
    /// 打开机器
    /// </summary>
    void OpenMachine()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The ray is 100 units long, and the mask ~(1 << 27) lets it hit every layer except
            // layer 27.
            if (Physics.Raycast(ray, out hit, 100, ~(1 << 27)))
            {
                // Clicking this object arms the move. isMove stays true until a middleport click
                // places the instrument with both transforms set.
                if (hit.collider.gameObject == transform.gameObject)
                {
                    byPass = hit.collider.transform;
                    isMove = true;
                }
                else if (hit.collider.gameObject.CompareTag("middleport") && isMove)
                {
                    port = hit.collider.transform;
                    SingletonMonoBehaviour<Line>.Instance.FindLine(port);
                    if (byPass != null && port != null)
                    {
                        // Places the instrument 0.5 units along the hit port's forward axis, in
                        // front of the port's position.
                        byPass.transform.position = port.transform.position + hit.transform.forward * 0.5f;
                        SwitchOn();
                        isMove = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// For every LanView in VRController.listLanView that has both ends set: if either end is the
    /// current port, it writes the port's PlugView title joined with the other end's title into
    /// portInformation, hides child 0 and shows child 1. Every other line gets the reverse. If
    /// several lines touch the port, the last one visited sets the text.
    /// </summary>
    public void isLLine()
    {
            SingletonMonoBehaviour<VRController>.Instance.listLanView.ForEach(ele =>
            {
                if (ele.GetComponent<LanView>().c1 != null && ele.GetComponent<LanView>().c2 != null)
                {
                    if (ele.GetComponent<LanView>().c1.transform == port)
                    {
                        portInformation.GetComponent<Text>().text = port.GetComponent<PlugView>().data.title + ele.GetComponent<LanView>().c2.GetComponent<PlugView>().data.title;
                        ele.transform.GetChild(0).gameObject.SetActive(false);
                        ele.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else if (ele.GetComponent<LanView>().c2.transform == port)
                    {
                        portInformation.GetComponent<Text>().text = port.GetComponent<PlugView>().data.title + ele.GetComponent<LanView>().c1.GetComponent<PlugView>().data.title;
                        ele.transform.GetChild(0).gameObject.SetActive(false);
                        ele.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        ele.transform.GetChild(1).gameObject.SetActive(false);
                        ele.transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            });
    }
    /// <summary>
    /// 按钮打开页面
    /// </summary>
    public void OpenBtn()
    {
        // Needs a completed placement; until byPass and port are both set, the button does
        // nothing.
        if (byPass != null && port != null)
        {
            // Toggling off only stops the counter being copied. The canvas and the "Camera" child
            // stay active until EscBtn hides the canvas.
            isOpen = !isOpen;
            if (isOpen)
            {
                canvas.gameObject.SetActive(true);
                transform.FindChild("Camera").gameObject.SetActive(true);
            }
            else
            {
                isCal = false;
            }
        }
    }
    public void EscBtn()
    {
        canvas.gameObject.SetActive(false);
        isOpen = false;
        isCal = false;
    }
    /// <summary>
    /// 打开电流强度
    /// </summary>
    public void SwitchOn()
    {
        // Hour, minute and second are joined without zero padding, so 9 h 5 min 3 s shows "9:5:3".
        data.text = System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute + ":" + System.DateTime.Now.Second;
        // Stopping coroutines first keeps repeated placements from running several clocks that all
        // write the same text. It also stops any other coroutine on this component.
        StopAllCoroutines();
        StartCoroutine(TimeCalculateForCalling(time));
        isStart = true;
        if (port != null)
        {
            // plugIn true gives 0% and freezes byPassNumber at "0". plugIn false gives 100% and
            // sets isCal, so Update mirrors the counter into byPassNumber.
            if (port.GetComponent<PlugView>().plugIn)
            {
                byPassA.text = 0 + "%";
                isCal = false;
                byPassNumber.text = "0";
            }
            else if (!port.GetComponent<PlugView>().plugIn)
            {
                byPassA.text = 100 + "%";
                isCal = true;
            }
        }
    }
    /// <summary>
    /// 计算时间
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public IEnumerator TimeCalculateForCalling(Text text)
    {
        while (true)
        {
            // Each pass adds one frame's delta, then splits the total with integer division: 3725
            // s gives hour 1, minute (3725 - 3600) / 60 = 2, second 5, shown as "01:02:05".
            timeSpend += Time.deltaTime;//自定义一个计时器
            hour = (int)timeSpend / 3600;//换算时
            minute = ((int)timeSpend - hour * 3600) / 60;//换算分
            second = (int)timeSpend - (hour * 3600) - (minute * 60);//换算秒
            millisecond = (int)((timeSpend - (int)timeSpend) * 1000);
            text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            yield return new WaitForEndOfFrame();//等待渲染引擎渲染完一帧，如果没有这一句，会报错。
        }
    }
}
