/*
 * Draws a link between two UI transforms as a stretched, rotated bar and carries that link's
 * LanData. SetTargets stores both endpoints and the data, then calls UpdateLanView. UpdateLanView
 * reads the endpoints' current positions and passes them to SetPoints, which places the bar at the
 * first point, sets its width to the distance and turns it toward the second. Callers run
 * UpdateLanView again whenever an endpoint moves. Clicks are passed up the hierarchy as
 * OnLanView2DClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LanView2D : MonoBehaviour, IVo, IPointerClickHandler
{
    private LanData _ld;

    public LanData LD
    {
        get { return _ld; }
    }
    public Transform tran1;
    public Transform tran2;
    Outline outline = null;
    void Start()
    {
        // The highlight outline is looked up once and starts hidden; LighterOn and LightOff switch
        // it.
        outline = GetComponent<Outline>();
        outline.enabled = false;
    }
    public void LighterOn()
    {
        outline.enabled = true;
    }
    public void LightOff()
    {
        if (outline != null)
            outline.enabled = false;
    }

    /// <summary>
    /// 设置目标
    /// </summary>
    public void SetTargets(Transform t1, Transform t2, LanData ld)
    {
        tran1 = t1;
        tran2 = t2;
        _ld = ld;
        UpdateLanView();
    }

    private void SetPoints(Vector2 pt1, Vector2 pt2)
    {
        // The width is the straight distance between the points, e.g. (0,0) and (3,4) give a width
        // of 5.
        var dis = Vector2.Distance(pt1, pt2);
        transform.position = pt1;
        UIHelper.SetUIWidth(transform as RectTransform, dis);
        UIHelper.SetEulerAngles(transform, pt1, pt2);
    }

    /// <summary>
    /// 是否是其中一个
    /// </summary>
    public bool Contains(UIAreaElement c1, UIAreaElement c2)
    {
        // Matches the pair in either order, so A–B and B–A count as the same link.
        return ((tran1 == c1.transform) && (tran2 == c2.transform))
            || ((tran1 == c2.transform) && (tran2 == c1.transform));
    }

    public bool Contains(UIAreaElement c)
    {
        return (tran1 == c.transform) || (tran2 == c.transform);
    }

    /// <summary>
    /// 外部触发
    /// </summary>
    public void UpdateLanView()
    {
        var pos1 = tran1.position;
        var pos2 = tran2.position;
        SetPoints(pos1, pos2);
    }

    public string GetLabel()
    {
        var label = string.Empty;
        // Any link that has data gets the fixed prompt text; with no data the label stays empty.
        if (_ld != null)
        {
            return "点击查看更多。";
        }
        return label;
    }

    public string GetThumb()
    {
        return null;
    }

    public GameObject GetPrefab()
    {
        return null;
    }

    public Sprite GetThumbSprite()
    {
        return null;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // DontRequireReceiver lets the click pass quietly when no ancestor handles
        // OnLanView2DClick.
        SendMessageUpwards("OnLanView2DClick", this, SendMessageOptions.DontRequireReceiver);
    }
}
