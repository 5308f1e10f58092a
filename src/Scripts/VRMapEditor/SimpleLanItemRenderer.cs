/*
 * A row for one cable: it shows the titles of both ends as "A - B", and on click it passes its
 * LanData to the nearest SimpleList on this object or above it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 连接列表条目：显示一条线缆两端，点击时设为所属列表的当前连接
/// </summary>
public class SimpleLanItemRenderer : MonoBehaviour, IPointerClickHandler
{
    public Text title;

    private LanData data;

    public void SetData(LanData lan)
    {
        data = lan;
        if (title == null)
        {
            // When no title is assigned, the first Text on the row or its children is used.
            title = GetComponentInChildren<Text>();
        }
        if (title != null)
        {
            title.text = lan.c1Meta.GetSubSubSeqTitle() + " - " + lan.c2Meta.GetSubSubSeqTitle();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SimpleList list = GetComponentInParent<SimpleList>();
        // Clicks that come before SetData are ignored.
        if (list != null && data != null)
        {
            list.OnLanItemClicked(data);
        }
    }
}
