/*
 * On start, copies this cabinet's CabinetView values onto a shared MMI object found by name, so
 * that object shows the same cabinet data. Before copying, it renames the matching entries of the
 * controller's cabinet list after the current map title. It stops early when the MMI object or
 * this object's CabinetView is missing.
 */
using UnityEngine;
using LitJson;

public class CIRAndMMI : MonoBehaviour
{

    public GameObject mmi;
    // Use this for initialization
    void Start()
    {
        mmi = GameObject.Find("0092_Cabine_MMI_Copy");
        if (mmi == null)
        {
            return;
        }
        if (transform.GetComponent<CabinetView>() == null)
        {
            return;
        }
        SingletonMonoBehaviour<VRController>.Instance.listCabinet.ForEach(ele =>
        {
            // Matches on the sNumber of the AttachBase on this object, and every matching entry is
            // updated.
            if (ele.sNumber == this.GetComponent<AttachBase>().sNumber)
            {
                // The title object is looked up by its full hierarchy path, once for each match.
                GameObject maptitle = GameObject.Find("Controllers/UIRoot/MapTitle/Text");
                string title =  maptitle.GetComponentInChildren<UnityEngine.UI.Text>().text ;
                if (title != null)
                ele.pointName = title;
            }
        }
        );
        // Runs only once, in Start, so later changes to this CabinetView are not mirrored on the
        // MMI object.
        mmi.GetComponent<CabinetView>().sNumber = this.GetComponent<CabinetView>().sNumber;
        mmi.GetComponent<CabinetView>().pointName = transform.GetComponent<CabinetView>().pointName;
        mmi.GetComponent<CabinetView>().callNumber = this.GetComponent<CabinetView>().callNumber;
        mmi.GetComponent<CabinetView>().saveNumber1 = GetComponent<CabinetView>().saveNumber1;
        mmi.GetComponent<CabinetView>().saveNumber2 = GetComponent<CabinetView>().saveNumber2;
        mmi.GetComponent<CabinetView>().saveNumber3 = GetComponent<CabinetView>().saveNumber3;
        mmi.GetComponent<CabinetView>().saveNumber4 = GetComponent<CabinetView>().saveNumber4;
        mmi.GetComponent<CabinetView>().saveNumber5 = GetComponent<CabinetView>().saveNumber5;
        mmi.GetComponent<CabinetView>().saveNumber6 = GetComponent<CabinetView>().saveNumber6;
        mmi.GetComponent<CabinetView>().saveNumber7 = GetComponent<CabinetView>().saveNumber7;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
