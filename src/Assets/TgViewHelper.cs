/*
 * Acts as a toggle visual that shows either the check image or the background image, never both.
 * When a ButtonDecs is present, it writes a locked or unlocked description into it and into the
 * first child Text of ShowBtnDecs.btnDecs, which must then exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class TgViewHelper : MonoBehaviour
{
    public Image background;
    public Image check;

    public void OnValueChanged(bool value)
    {
        check.enabled = value;
        background.enabled = !value;
        if (value)
        {
            if (GetComponent<ButtonDecs>())
            {
                GetComponent<ButtonDecs>().buttonDecs = "锁定";
                GetComponent<ShowBtnDecs>().btnDecs.GetChild(0).GetComponent<Text>().text = transform.GetComponent<ButtonDecs>().buttonDecs;
            }
        }
        else
        {
            if (GetComponent<ButtonDecs>())
            {
                GetComponent<ButtonDecs>().buttonDecs = "非锁定";
                GetComponent<ShowBtnDecs>().btnDecs.GetChild(0).GetComponent<Text>().text = transform.GetComponent<ButtonDecs>().buttonDecs;
            }
        }
    }
}
