/*
 * Keeps outline highlights in step with DrawHelper's otherHightLightsONed list. Each LateUpdate
 * turns off objects that left the list since the last frame, then lights every listed object with
 * colorHigh, adding a HighlightableObject where one is missing. ChangeColorTo sets that colour for
 * all of them and can add one more object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 描边高亮：把DrawHelper.otherHightLightsONed中的线缆/建筑用当前颜色高亮
/// </summary>
public class HighLightRenderer : MonoBehaviour
{
    public static HighLightRenderer Instance;

    public Color colorLanHigh = Color.yellow;
    public Color colorHigh = new Color(0f, 1f, 1f, 1f);

    private List<GameObject> lighted = new List<GameObject>();

    void OnEnable()
    {
        // The last instance to be enabled becomes the static target.
        Instance = this;
    }

    public static void ChangeColorTo(Color color, GameObject go = null)
    {
        if (Instance == null)
        {
            return;
        }
        Instance.colorHigh = color;
        // An object already in the list is not added twice.
        if (go != null && DrawHelper.Instance != null && !DrawHelper.Instance.otherHightLightsONed.Contains(go))
        {
            DrawHelper.Instance.otherHightLightsONed.Add(go);
        }
    }

    void LateUpdate()
    {
        // Without a DrawHelper the list is empty, so everything lit last frame is switched off.
        List<GameObject> list = DrawHelper.Instance != null ? DrawHelper.Instance.otherHightLightsONed : new List<GameObject>();
        foreach (GameObject go in lighted)
        {
            if (go != null && !list.Contains(go) && go.GetComponent<HighlightableObject>() != null)
            {
                go.GetComponent<HighlightableObject>().ConstantOff();
            }
        }
        // FindAll builds a new list without destroyed entries, so the next frame compares against
        // this snapshot.
        lighted = list.FindAll((go) => { return go != null; });
        foreach (GameObject go in lighted)
        {
            HighlightableObject ho = go.GetComponent<HighlightableObject>();
            if (ho == null)
            {
                ho = go.AddComponent<HighlightableObject>();
            }
            // Called every frame, so a new colour reaches every lit object on the next LateUpdate.
            ho.ConstantOn(colorHigh);
        }
    }
}
