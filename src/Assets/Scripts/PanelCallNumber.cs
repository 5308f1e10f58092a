using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 会议号码面板：每个与会终端一行(CallerItem)，行名含DD/CIR/PAD，Text[0]=地点，Text[1]=号码
/// </summary>
public class PanelCallNumber : MonoBehaviour
{
    public GameObject itemPrefab;
    public Transform itemParent;

    public void CreateItem(string type, string pointName, string number)
    {
        GameObject item = Instantiate(itemPrefab, itemParent);
        item.name = "CallerItem_" + GetTypeName(type);
        item.SetActive(true);
        // The prefab needs at least two Text children in hierarchy order: the first takes the
        // place, the second the number.
        Text[] texts = item.GetComponentsInChildren<Text>();
        texts[0].text = pointName;
        texts[1].text = number;
    }

    /// <summary>
    /// terminal_02_dd → DD，terminal_01_cir → CIR，terminal_05_pad → PAD
    /// </summary>
    string GetTypeName(string type)
    {
        // Matching ignores case and the first of DD, CIR, PAD found wins. With no match the whole
        // upper-cased type is used, e.g. "terminal_03_x" → "TERMINAL_03_X".
        string t = type.ToUpperInvariant();
        foreach (string name in new string[] { "DD", "CIR", "PAD" })
        {
            if (t.Contains(name))
            {
                return name;
            }
        }
        return t;
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
    }

    public void ClearItem()
    {
        CGTools.DestroyAllChildren(itemParent);
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
