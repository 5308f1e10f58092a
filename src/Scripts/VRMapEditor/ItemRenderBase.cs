/*
 * A list row that shows an IVo's label. A precise click reports the row's vo to the nearest
 * IMyList on this object or above it. Dragging a row whose vo is a SubMenu drives UIController's
 * temporary mark: start it, follow the pointer, then clear it. Rows holding anything else ignore
 * drags.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 列表条目：显示IVo，精确点击时通知所属列表；主菜单条目拖到地图上生成新标记
/// </summary>
public class ItemRenderBase : PreciseClickMonoBehaviour, IItemRenderer, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Text title;

    protected IVo vo;

    public virtual void SetData(IVo vo)
    {
        this.vo = vo;
        // A null vo is still stored, but the title keeps its old text.
        if (title != null && vo != null)
        {
            title.text = vo.GetLabel();
        }
    }

    public IVo GetData()
    {
        return vo;
    }

    protected override void OnPreciseClickHandler(PointerEventData eventData)
    {
        // Searches this object first, then its parents.
        IMyList list = GetComponentInParent<IMyList>();
        if (list != null)
        {
            list.OnItemClicked(vo);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (vo is SubMenu && UIController.Instance != null)
        {
            UIController.Instance.TestMarkStart(eventData, vo);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (vo is SubMenu && UIController.Instance != null)
        {
            UIController.Instance.TestMarkDragging(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (vo is SubMenu && UIController.Instance != null)
        {
            UIController.Instance.ClearTempMark();
        }
    }
}
