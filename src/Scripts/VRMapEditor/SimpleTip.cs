/*
 * Tooltip box that moves to a screen position from CGTools every frame and widens to fit its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTip : MonoBehaviour
{
    public Text txt;
    public RectTransform back;

    void Start()
    {
        back = transform as RectTransform;
    }

    public virtual void SetLabel(string value)
    {
        txt.text = value;
        //调整大小
        UIHelper.SetUIWidth(back, Mathf.Max(txt.preferredWidth + 12, 130));
    }

    void Update()
    {
        var p = CGTools.GetScreenPosition();
        if (back)
        {
            back.transform.position = p;
        }
    }
}
