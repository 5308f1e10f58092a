/*
 * On-screen debug text panel that F7 toggles and that starts hidden. The first instance to wake
 * becomes the static target of LogInfo, which appends lines and does nothing when no panel exists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 调试信息面板
/// </summary>
public class DebugPanel : MonoBehaviour {

    private static DebugPanel current = null;
    public GameObject innerPanel;
    public Text txtDebug;

    void Awake()
    {
        // Later instances never replace the first one as the LogInfo target.
        if (current == null)
        {
            current = this;
        }

        HideMe();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.F7))
        {
            if (this.innerPanel.gameObject.activeSelf)
            {
                HideMe();
            }
            else
            {
                Show();
            }
        }
    }

    public void HideMe()
    {
        this.innerPanel.SetActive(false);
    }

    void Show()
    {
        this.innerPanel.SetActive(true);
    }

    public void ClearInfo()
    {
        this.txtDebug.text = string.Empty;
    }

    public void AddInfo(string info)
    {
        // Separates entries with newlines, so the text never starts with a blank line.
        if (string.IsNullOrEmpty(this.txtDebug.text))
        {
            this.txtDebug.text = info;
        }
        else
        {
            this.txtDebug.text += "\n" + info;
        }
    }

    public static void LogInfo(string info)
    {
        if (current != null)
        {
            current.AddInfo(info);
        }
    }
}
