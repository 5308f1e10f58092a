/*
 * Each call to GetVol toggles a selector knob between two positions. It rotates the knob and
 * passes the matching isAC flag to the parent's multimeter component.
 */
using UnityEngine;

public class GetVolSynbol : MonoBehaviour
{

    public bool volSymbol;
    public bool isClose;
    public bool isAC;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void GetVol()
    {
        // isClose true turns the knob to -19° about Z and selects AC; false turns it to 0° and
        // clears AC. isClose then flips, so the next call does the opposite. The rotation is set
        // in world space.
        if (isClose == true)
        {
            transform.rotation = Quaternion.Euler(0, 0, -19);
            isAC = true;
            transform.parent.GetComponent<multimeter>().isAC = true;
        }
        else if (isClose == false)
        {

            transform.rotation = Quaternion.Euler(0, 0, 0);
            isAC = false;
            transform.parent.GetComponent<multimeter>().isAC = false;
        }
        isClose = !isClose;

    }
}
