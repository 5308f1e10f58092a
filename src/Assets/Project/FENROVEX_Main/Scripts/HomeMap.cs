/*
 * A main-menu map area that, after the base precise-click handling, invokes the mapClick event set
 * up in the inspector.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 主菜单地图
/// </summary>
public class HomeMap : PreciseClickMonoBehaviour
{
    public Button.ButtonClickedEvent mapClick;

    protected override void OnPreciseClickHandler(PointerEventData eventData)
    {
        base.OnPreciseClickHandler(eventData);

        mapClick.Invoke();
    }
}
