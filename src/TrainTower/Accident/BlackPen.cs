/*
 * Places the multimeter's black probe. A left click raycast against layer 17 arms placement when
 * it hits this pen's own collider. The next click on a powersource, UPS, PWR, PWRP, PWRM, PWRCP or
 * PWRCM collider stores that port as the grandparent multimeter's pwrPortB and moves blackPen onto
 * it. FixedPen then pins this object to the chosen port each frame, unless the port's PlugView
 * type is PWRA.
 */
using UnityEngine;

public class BlackPen : MonoBehaviour {
    public GameObject blackPen;
	// Use this for initialization
    public bool isMove;
    /// <summary>
    /// The port chosen last, which FixedPen follows.
    /// </summary>
    public Transform currentPlugview;
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    // Ray runs before FixedPen, so a port chosen this frame is followed in the same frame.
	    Ray();
        FixedPen();

	}

    /// <summary>
    /// 射线
    /// </summary>
    public void Ray()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Hits are limited to 100 units, and the mask 1 << 17 accepts layer 17 only.
            if (Physics.Raycast(ray, out hit, 100, 1 << 17))
            {
                // Clicking the pen itself arms placement; clicks on ports while it is not armed
                // change nothing.
                if (hit.collider.gameObject==this.gameObject)
                {
                    isMove = true;
                    Toaster.Toast("已选择黑笔");
                }
                else if (hit.collider.name.Contains("powersource")&&isMove)
                {
                    // The multimeter component is looked up on this pen's grandparent.
                    this.transform.parent.parent.GetComponent<multimeter>().pwrPortB = hit.collider.gameObject;
                    currentPlugview = hit.collider.transform;
                    // An offset of 0.00005 units along the port's forward axis sets the tip just
                    // in front of the port's face.
                    blackPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                    blackPen.transform.LookAt(hit.transform);
                    isMove = false;
                }
                else if (hit.collider.name.Contains("UPS") && isMove)
                {
                    this.transform.parent.parent.GetComponent<multimeter>().pwrPortB = hit.collider.gameObject;
                    currentPlugview = hit.collider.transform;
                    blackPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                    blackPen.transform.LookAt(hit.transform);
                    isMove = false;
                }
                else if (hit.collider.name == "PWR" && isMove)
                {
                    this.transform.parent.parent.GetComponent<multimeter>().pwrPortB = hit.collider.gameObject;
                    currentPlugview = hit.collider.transform;
                    blackPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                    // PWR ports get an extra fixed world offset of (0.009, -0.004894, 0) after the
                    // pen turns to face the port.
                    blackPen.transform.LookAt(hit.transform.position);
                    blackPen.transform.position = blackPen.transform.position + new Vector3(0.009f, -0.004894f, 0f);
                    isMove = false;
                }
                else if ((hit.collider.name == "PWRP" || hit.collider.name == "PWRM"))
                {
                    // The PWRP, PWRM, PWRCP and PWRCM names are matched exactly and placed like
                    // the other ports.
                    if (isMove)
                    {
                        this.transform.parent.parent.GetComponent<multimeter>().pwrPortB = hit.collider.gameObject;
                        currentPlugview = hit.collider.transform;
                        blackPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                        blackPen.transform.LookAt(hit.transform.position);
                        isMove = false;
                    }
                }
                else if ((hit.collider.name == "PWRCP" || hit.collider.name == "PWRCM"))
                {
                    if (isMove)
                    {
                        this.transform.parent.parent.GetComponent<multimeter>().pwrPortB = hit.collider.gameObject;
                        currentPlugview = hit.collider.transform;
                        blackPen.transform.position = hit.transform.position + hit.transform.forward * 0.00005f;
                        blackPen.transform.LookAt(hit.transform.position);
                        isMove = false;
                    }
                }
            }
        }
    }

    public void FixedPen()
    {
        
        // Moves this object rather than blackPen, and leaves it where it was placed when the
        // port's type is PWRA.
        if (currentPlugview != null && (currentPlugview.GetComponent<PlugView>().pwrtype != PwrType.PWRA))
        {
            transform.position = currentPlugview.position+currentPlugview.forward*0.00005f;
        }
    }

}
