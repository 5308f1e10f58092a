/*
 * Lets the player pick up a clamp meter by clicking this object and clamp it onto a clicked object
 * tagged "powerfloor". It then shows a random resistance in ohms, with a range that depends on
 * that port's PlugView.plugIn. MoveIns runs from Update every frame and polls the left mouse
 * button. clampMeter holds the picked instrument between the two clicks and is cleared after each
 * placement. CheckPowerLine is a separate entry point: it looks through VRController's LanView
 * lines for one touching a given port and sets the AC, DC, powerSource and isEle flags from the
 * matching supply's state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Grounding : MonoBehaviour {
    public Transform clampMeter;
    public Transform portPower;
    public Transform screenDisplay;
    private int electric;
    public bool isMove;
    public bool isLine;
    public bool AC;
    public bool DC;
    public bool powerSource;
    public bool isEle;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        MoveIns();
	}
    private void MoveIns()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Uses the same 100-unit ray as the other instruments, ignoring layer 27.
            if (Physics.Raycast(ray, out hit, 100, ~(1 << 27)))
            {
                if (hit.collider.gameObject == transform.gameObject)
                {

                    clampMeter  = hit.collider.transform;
                    isMove = true;

                }
                else if (hit.collider.gameObject.CompareTag("powerfloor") && isMove)
                {
                    portPower = hit.collider.transform;
                    if (clampMeter != null)
                    {
                        // Drops the meter 0.2 units below the port, points its forward axis at the
                        // port, then turns it by (180, -180, -180) degrees about its own axes.
                        clampMeter.position = portPower.position + new Vector3(0, -0.2f, 0);
                        clampMeter.LookAt(portPower.position);
                        clampMeter.Rotate(new Vector3(180f, -180f, -180f));
                        SingletonMonoBehaviour<Line>.Instance.FindLine(portPower);
                        if (portPower.GetComponent<PlugView>().plugIn)
                        {
                            // Integer Random.Range excludes its maximum: a plugged-in port reads 0
                            // or 1 Ω, and an unplugged one reads 5 to 9 Ω.
                            electric = UnityEngine.Random.Range(0, 2);
                            screenDisplay.GetComponent<Text>().text = electric.ToString() + "Ω";
                        }
                        else if (!portPower.GetComponent<PlugView>().plugIn)
                        {
                            electric = UnityEngine.Random.Range(5, 10);
                            screenDisplay.GetComponent<Text>().text = electric.ToString() + "Ω";
                        }
                        clampMeter = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 判断端口是否连线
    /// </summary>
    /// <param name="portPower"></param>
    public void CheckPowerLine(Transform portPower)
    {
        // Reset first so isLine is false when no line touches the port. The other flags keep their
        // earlier values in that case.
        isLine = false;
        SingletonMonoBehaviour<VRController>.Instance.listLanView.ForEach(ele =>
        {
            if (portPower != null && ele.GetComponent<LanView>().c1 != null && ele.GetComponent<LanView>().c2 != null)
            {
                if (ele.GetComponent<LanView>().c1.transform == portPower || ele.GetComponent<LanView>().c2.transform == portPower)
                {
                    isLine = true;

                    // Branches on PlugView.pwrtype. PWRA reads lightAC.isOpen on the port's
                    // parent, PWRC reads PowerSource.isOpen on the "LightOnSource" child of its
                    // grandparent, and PWRT reads PowerDCP.isOpen on the port itself.
                    if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRA ||
                    portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRA)
                    {
                        if (portPower.parent.GetComponent<lightAC>().isOpen)
                        {
                            // electric is a random 0 to 29 while the supply is open and 0 while it
                            // is closed. This method does not write it to screenDisplay.
                            electric = UnityEngine.Random.Range(0, 30);
                            AC = true;
                        }
                        else if (!portPower.parent.GetComponent<lightAC>().isOpen)
                        {
                            electric = 0;
                            AC = false;
                        }
                    }
                    else if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRC ||
                             portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRC)
                    {
                        if (portPower.parent.parent.FindChild("LightOnSource").GetComponent<PowerSource>().isOpen)
                        {
                            electric = UnityEngine.Random.Range(0, 30);
                            isEle = true;
                            powerSource = true;
                        }
                        else if (!portPower.parent.parent.FindChild("LightOnSource").GetComponent<PowerSource>().isOpen)
                        {
                            electric = 0;
                            isEle = false;
                            powerSource = false;
                        }
                    }
                    else if (portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRT ||
                       portPower.GetComponent<PlugView>().pwrtype == PwrType.PWRT)
                    {
                        if (portPower.GetComponent<PowerDCP>().isOpen)
                        {
                            // The PWRT branch uses a fixed value of 10 when open instead of a
                            // random one.
                            electric = 10;
                            DC = true;
                        }
                        else if (!portPower.GetComponent<PowerDCP>().isOpen)
                        {
                            electric = 0;
                            DC = false;
                        }
                    }
                }
            }
        });
    }
    private void Appearelectric()
    {
        screenDisplay.GetComponent<Text>().text = UnityEngine.Random.Range(0, 30) + "Ω";
    }

}
