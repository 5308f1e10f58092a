/*
 * Lets the user move a clamp meter by clicking and shows a current reading on screenDisplay. A
 * left-click raycast that hits the meter picks it up. A later click on an object tagged power
 * places the meter above a PWRA plug, or below a PWRC or PWRSource plug, turns it to face the plug
 * and drops it. Every frame GetAC rewrites the display from portPower. CheckPowerLine separately
 * sets electric and the AC, DC, isEle and powerSource flags from the lines that touch a given
 * port.
 */
using UnityEngine;

public class clampmeter : MonoBehaviour
{

    public Transform clampMeter;
    public Transform portPower;
    public Transform screenDisplay;
    /// <summary>
    /// Holds the last reading in amperes, set by CheckPowerLine and GetAC.
    /// </summary>
    float electric;
    public bool isMove;
    public bool isLine;
    public bool AC;
    public bool DC;
    public bool powerSource;//判断是否是电源一体化机柜
    public bool isEle;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        MoveIns();
    }

    /// <summary>
    /// 控制仪器的移动
    /// </summary>
    private void MoveIns()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The mask ~(1 << 27) hits every layer except 27, up to 100 units away.
            if (Physics.Raycast(ray, out hit, 100f, ~(1 << 27)))
            {
                // Clicking the meter selects it. A click on a power object only counts after that,
                // while isMove is true.
                if (hit.collider.gameObject == gameObject)
                {
                    clampMeter = hit.collider.transform;
                    isMove = true;
                }
                else if (hit.collider.gameObject.CompareTag("power") && isMove)
                {
                    portPower = hit.collider.transform;
                    if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRA)
                    {
                        // The meter sits 0.1 above the plug. LookAt aims it at the plug, and the
                        // extra -180° about X flips it over.
                        clampMeter.position = portPower.position + new Vector3(0, 0.1f, 0);
                        clampMeter.LookAt(portPower.position);
                        clampMeter.Rotate(new Vector3(-180, 0, 0));
                        // The AC flag from CheckPowerLine is used once here and then cleared.
                        if (AC)
                        {
                            screenDisplay.GetComponent<UnityEngine.UI.Text>().text = electric + "A";
                            AC = false;
                        }
                        clampMeter = null;
                        isMove = false;
                    }
                    else if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRC || portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRSource)
                    {
                        if (clampMeter != null)
                        {
                            // For these plug types the meter hangs 0.1 below the plug and is
                            // turned by (180, -180, -180) after facing it.
                            clampMeter.position = portPower.position + new Vector3(0, -0.1f, 0);
                            clampMeter.LookAt(portPower.position);
                            print(portPower.name);

                            SingletonMonoBehaviour<Line>.Instance.FindLine(portPower);


                            clampMeter.Rotate(new Vector3(180, -180, -180));
                            clampMeter = null;
                            isMove = false;
                            if (powerSource)
                            {
                                screenDisplay.GetComponent<UnityEngine.UI.Text>().text = electric + "A";
                                AC = false;
                            }

                        }
                    }
                }
            }
        }

        // GetAC runs every frame whether or not there was a click, so it replaces whatever the
        // click branches wrote to the display.
        GetAC();
    }

    private void GetAC()
    {
        if (portPower != null)
        {
            if (portPower.GetComponent<PlugView>().plugIn)
            {
                if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRA)
                {
                    // A fixed ratio: 200/220 ≈ 0.909, shown as "0.91A".
                    screenDisplay.GetComponent<UnityEngine.UI.Text>().text = (200f / 220f).ToString("f2") + "A";
                }

                else if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRSource)
                {
                    // For PWRSource, the rectifier is reached through lightOff.powerCabinet on the
                    // plug's grandparent. For example, dcele 11 and acele 0 give 11 × 200 / 220 =
                    // 10.00 A.
                    electric = portPower.parent.parent.GetComponent<lightOff>().powerCabinet.GetComponent<RectifierModule>().monitorView.dcele * 200f / 220f
                    + portPower.parent.parent.GetComponent<lightOff>().powerCabinet.GetComponent<RectifierModule>().monitorView.acele * 200f / 220f;
                    screenDisplay.GetComponent<UnityEngine.UI.Text>().text = electric.ToString("f2") + "A";
                }
                else
                {
                    // Other plug types, PWRC included, read the RectifierModule on the plug's
                    // grandparent directly.
                    electric = portPower.parent.parent.GetComponent<RectifierModule>().monitorView.dcele * 200f / 220f
                    + portPower.parent.parent.GetComponent<RectifierModule>().monitorView.acele * 200f / 220f;
                    screenDisplay.GetComponent<UnityEngine.UI.Text>().text = electric.ToString("f2") + "A";
                }
            }
            else
            {
                // A port that is not plugged in, or no port at all, shows "0A".
                screenDisplay.GetComponent<UnityEngine.UI.Text>().text = (0) + "A";
            }
        }
        else
        {
            screenDisplay.GetComponent<UnityEngine.UI.Text>().text = (0) + "A";
        }
    }
    /// <summary>
    /// The parameter hides the portPower field, so this method never changes the field. isLine is
    /// reset and set true when any LanView in the VRController list has c1 or c2 on this port. The
    /// reading then depends on the plug type: lightAC on the parent for PWRA, PowerSource on the
    /// grandparent's "LightOnSource" child for PWRC, and PowerDCP on the port for PWRT.
    /// </summary>
    public void CheckPowerLine(Transform portPower)
    {
        isLine = false;
        SingletonMonoBehaviour<VRController>.Instance.listLanView.ForEach(ele =>
        {

            if (portPower != null && ele != null)
            {
                if (ele.GetComponent<LanView>().c1 != null && ele.GetComponent<LanView>().c2 != null)
                {
                    if (ele.GetComponent<LanView>().c1.transform == portPower || ele.GetComponent<LanView>().c2.transform == portPower)
                    {
                        isLine = true;
                        if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRA || portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRA)
                        {
                            if (portPower.parent.GetComponent<lightAC>().isOpen)
                            {
                                // Random.Range with int arguments excludes the upper bound, so the
                                // reading is a whole number from 0 to 29.
                                electric = Random.Range(0, 30);
                                AC = true;
                            }
                            else
                            {
                                electric = 0;
                                AC = false;
                            }
                        }
                        else if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRC || portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRC)
                        {
                            if (portPower.parent.parent.FindChild("LightOnSource").GetComponent<PowerSource>().isOpen)
                            {
                                electric = Random.Range(0, 30);
                                isEle = true;
                                powerSource = true;
                            }
                            else
                            {
                                electric = 0;
                                isEle = false;
                                powerSource = false;
                            }
                        }
                        else if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRT || portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
                        {
                            if (portPower.GetComponent<PowerDCP>().isOpen)
                            {
                                // A switched-on PWRT port always reads a fixed 10.
                                electric = 10;
                                DC = true;
                            }
                            else
                            {
                                electric = 0;
                                DC = false;
                            }
                        }
                    }
                }
            }
        });


    }
    /// <summary>
    /// Shows a random whole number from 0 to 29 followed by "A".
    /// </summary>
    private void Appearelectric()
    {
        screenDisplay.GetComponent<UnityEngine.UI.Text>().text = Random.Range(0, 30) + "A";
    }

}
