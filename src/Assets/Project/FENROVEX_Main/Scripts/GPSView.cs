/*
 * A CabinetView whose begin-drag, drag and pointer-up handlers are empty and skip the base class,
 * so pointer dragging does nothing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// GPS的控制管理脚本
/// </summary>
public class GPSView : CabinetView
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
    }

    public override void OnDrag(PointerEventData eventData)
    {
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
    }
}
