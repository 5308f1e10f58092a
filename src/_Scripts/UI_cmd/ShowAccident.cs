/*
 * Each call flips listcmd's visibility and rebuilds its AccidentAll rows on opening; the first
 * call opens it.
 */
using UnityEngine;

public class ShowAccident : MonoBehaviour {

    private bool canShow;
    public GameObject listcmd;

    public void ShoworClose()
    {
        canShow = !canShow;
        listcmd.SetActive(canShow);
        if (canShow)
        {
            listcmd.GetComponent<AccidentAll>().ShowAllButton();
        }
    }


}
