using UnityEngine;

/// <summary>
/// 按钮的悬停说明文字及其显示位置（由ShowBtnDecs显示）
/// </summary>
public class ButtonDecs : MonoBehaviour
{
    public string buttonDecs;
    public Transform pos;
}
