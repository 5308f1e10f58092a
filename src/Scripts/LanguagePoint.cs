/*
 * Shows or hides a tooltip page. Opening sets its title and moves this object to the given anchor,
 * which must then be non-null. Calling with no arguments hides it, and Start hides it initially.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguagePoint : SingletonMonoBehaviour<LanguagePoint>
{
    public GameObject page;
    public Text title;
    public void OpenOrClosePage(bool tempOpen = false, string tempTitle = "", Transform tempTran = null)
    {
        page.SetActive(tempOpen);
        if (tempOpen)
        {
            title.text = tempTitle;
            transform.position = tempTran.position;
        }
    }
    // Use this for initialization
    void Start()
    {
        page.SetActive(false);
    }
}
