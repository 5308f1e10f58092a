/*
 * Acts as a bottom-bar item for a building component. Pressing it asks DrawHelper for a test draw,
 * and releasing it asks for the actual draw, passing this item both times. SetData fills the
 * thumbnail, prefab, label, type and category from a DeviceItemData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 底部条目控制
/// </summary>
public class Combase : ItemRenderBase
{
    public GameObject prefab;
    public Image img;
    public string label;
    public ComType type = ComType.Board;
    public ComCategory category;
    public bool isPole = false;//默认的不是杆塔
    [HideInInspector]
    public DeviceItemData data;

    void Start()
    {
        // Falls back to the prefab's name only if label is still empty when Start runs.
        if (string.IsNullOrEmpty(label) && prefab != null)
        {
            label = prefab.name;
        }
    }

    protected override void OnPreciseClickHandler(PointerEventData eventData)
    {
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        DrawHelper.Instance.TestDrawBuildCom(this);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        DrawHelper.Instance.DrawBuildCom(this);
    }

    public override void SetData(IVo vo)
    {
        base.SetData(vo);
        // vo must be a DeviceItemData, because the members below are read from it directly.
        var data = vo as DeviceItemData;
        if (img)
        {
            img.sprite = data.GetThumbSprite();
        }
        prefab = data.GetPrefab();
        label = data.GetLabel();
        type = data.type;
        category = data.category;
        this.data = data;
    }
}
