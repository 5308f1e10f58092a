/*
 * A toggle handler that, when switched on, makes its lanType DrawHelper's current cable type;
 * switching off leaves the current choice unchanged.
 */
using UnityEngine;

/// <summary>
/// 线缆类型选择器，用作界面区分不同类型网线过滤
/// </summary>
public class LanTypeChooser : MonoBehaviour
{
    public LanType lanType;

    public void OnValueChanged(bool value)
    {
        if (value)
        {
            DrawHelper.CurrLanTypeChoosed = lanType;
        }
    }
}
