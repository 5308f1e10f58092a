/*
 * Rebuilds the accident buttons. It clears buttonParent, then makes one copy of the template per
 * accident text, passing it that text and the currBuild entry at the same index, or null where
 * currBuild is shorter.
 */
using UnityEngine;

/// <summary>
/// 事故列表：每条事故一个按钮，点击定位到出事设备
/// </summary>
public class AccidentAll : MonoBehaviour
{
    public Transform button;
    public Transform buttonParent;

    public void ShowAllButton()
    {
        CGTools.DestroyAllChildren(buttonParent);
        Accident acc = SingletonMonoBehaviour<Accident>.Instance;
        if (acc == null)
        {
            return;
        }
        for (int i = 0; i < acc.listAccident.Count; i++)
        {
            Transform childTrans = Instantiate(button);
            // The copy keeps its world pose here, so the local values are reset below.
            childTrans.SetParent(buttonParent);
            childTrans.localPosition = Vector3.zero;
            childTrans.localScale = Vector3.one;
            childTrans.localRotation = Quaternion.identity;
            childTrans.gameObject.SetActive(true);
            childTrans.GetComponent<buttoncmd>().SetData(acc.listAccident[i], i < acc.currBuild.Count ? acc.currBuild[i] : null);
        }
    }
}
