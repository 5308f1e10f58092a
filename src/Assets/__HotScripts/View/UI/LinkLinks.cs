/*
 * Fills a detail view for one selected link: both end labels get full titles, and the middle
 * labels appear only when the link has middle corners.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinkLinks : MonoBehaviour {
    public Text c1;
    public Text c1M;
    public Text c2M;
    public Text c2;

    /// <summary>
    /// LinksPanel中用到这个
    /// </summary>
    public void SetLan(LanData lan) {
        gameObject.SetActive(true);
        // The middle rows are hidden first, so a link without middle corners doesn't leave the
        // previous link's middle labels showing.
        c1M.transform.parent.gameObject.SetActive(false);
        c2M.transform.parent.gameObject.SetActive(false);
        c1.transform.parent.gameObject.SetActive(true);
        c2.transform.parent.gameObject.SetActive(true);

        c1.text = lan.c1Meta.GetFullTitle();
        c2.text = lan.c2Meta.GetFullTitle();
        if(lan.HasMiddleCorners()) {
            c1M.transform.parent.gameObject.SetActive(true);
            c2M.transform.parent.gameObject.SetActive(true);
            c1M.text = lan.c1M_Meta.GetSubSubSeqTitle();
            c2M.text = lan.c2M_Meta.GetSubSubSeqTitle();
        }
    }

    public void HideMe() {
        gameObject.SetActive(false);
    }


}
