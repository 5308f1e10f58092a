/*
 * Switches between the full interface and a minimal view, either from the H key or from a direct
 * call to OpenOrCloseHeader. The active state of the first child of appear decides which way to
 * switch, so no separate flag is kept.
 */
using UnityEngine;

public class OpenOrCloseUI : MonoBehaviour
{
    public Transform header;
    public Transform footer;
    public Transform mapTitle;
    public Transform returnPage;
    public Transform appear;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The key only has an effect while DrawHelper's isOnUI is true.
        if (Input.GetKeyDown(KeyCode.H) && SingletonMonoBehaviour<DrawHelper>.Instance.isOnUI)
        {
            OpenOrCloseHeader();
        }

    }

    public void OpenOrCloseHeader()
    {
        if (!appear.GetChild(0).gameObject.activeSelf)
        {
            // A toast is shown only when hiding the interface, not when restoring it.
            Toaster.Toast("H键显示界面");
            header.gameObject.SetActive(false);
            footer.gameObject.SetActive(false);
            mapTitle.gameObject.SetActive(false);
            returnPage.gameObject.SetActive(false);
            appear.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            header.gameObject.SetActive(true);
            footer.gameObject.SetActive(true);
            mapTitle.gameObject.SetActive(true);
            returnPage.gameObject.SetActive(true);
            appear.GetChild(0).gameObject.SetActive(false);
        }
      
    }
}
