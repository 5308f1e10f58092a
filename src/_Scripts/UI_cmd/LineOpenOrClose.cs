/*
 * Toggles a line panel, using the panel's own active state as the switch. Opening shows the panel
 * and the link and hides the description; closing hides the panel and the link and calls
 * CancelLink on the LanLinkPanel of the link's parent, which must exist there.
 */
using UnityEngine;

public class LineOpenOrClose : MonoBehaviour
{
    public Transform linePanel;
    public Transform lineLink;
    public Transform lineDescri;

    public bool isShow;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void OpenOrCloseLine()
    {
        if (!linePanel.gameObject.activeSelf)
        {
            linePanel.gameObject.SetActive(true);
            lineLink.gameObject.SetActive(true);
            lineDescri.gameObject.SetActive(false);
        }
        else { linePanel.gameObject.SetActive(false); lineLink.gameObject.SetActive(false); lineLink.parent.GetComponent<LanLinkPanel>().CancelLink(); }
    }
}
