/*
 * A cable between plug views c1 and c2, drawn by a MyCurveRenderer. UpdateView resets the material
 * for the cable type, then draws according to the current room's align type. Center draws nothing,
 * and Segments draws a limited link to the cabinet's external target. Otherwise it draws a curve
 * between both plugs, or from a single plug to DrawHelper's external window. SetPlugs copies the
 * plug serial numbers into data, and IsValid tells callers whether the plugs still exist.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(MyCurveRenderer))]
public class LanView : MonoBehaviour
{
    public PlugView c1;
    public PlugView c2;
    public MyCurveRenderer curveRender;
    public LanData data;
    public Transform endPos;

    private void Awake()
    {
        curveRender = GetComponent<MyCurveRenderer>();
    }

    public void UpdateView()
    {
        curveRender.ResetMaterial(data.lanType, c1, c2); //线缆类型引起的材质变化
        var currRoom = DrawHelper.Instance.CurrRoom;

        LanViewAlignType alignType = LanViewAlignType.Normal;
        // With no current room, the cable draws in Normal mode.
        if (currRoom != null)
        {
            alignType = currRoom.alignType;
        }
       
        if (alignType == LanViewAlignType.Center)
        {
            // The material has already been reset before this return.
            return;//不绘制
        }


        if (alignType == LanViewAlignType.Segments)
        {
            // c1 is preferred; the plug's parent is assumed to have a CabinetView with
            // localExternalLinkTarget set.
            PlugView nonNullPv = c1 != null ? c1 : c2;

            if (nonNullPv != null)
            {
                CabinetView cv = nonNullPv.GetComponentInParent<CabinetView>();
                curveRender.DrawLimitLink(nonNullPv.transform, cv.localExternalLinkTarget.transform, cv.isGPS);
            }
        }
        else
        {        
            if (IsPlugViewsAllValid)
            {
               
                curveRender.Draw(c1.transform, c2.transform);
            }
            else
            {
                PlugView nonNullPv = c1 != null ? c1 : c2;

                if (nonNullPv != null && nonNullPv.gameObject != null)
                {

                    curveRender.Draw(nonNullPv.transform, DrawHelper.Instance.externalLanWin);
                }


            }
        }
    }

    bool IsPlugViewsAllValid
    {
        get
        {
          // Unity's overloaded null comparison makes destroyed plugs compare equal to null here.
          return (c1 != null && c2 != null && c1.gameObject != null && c2.gameObject != null);
        }
    }

    public void SetPlugs(PlugView pv1, PlugView pv2, PlugMap pm)
    {               
        c1 = pv1;
        c2 = pv2;

        
        // A null plug leaves the serial number already stored in data unchanged.
        if (c1 != null)
        {
            data.c1Number = c1.data.sNumber;
        }
        if (c2 != null)
        {
            data.c2Number = c2.data.sNumber;
        }
    }

    public bool ContainsCorner(PlugView pv)
    {
        return c1 == pv || c2 == pv;
    }

    /// <summary>
    /// 当前Lan是否有效，在PV被删除后，这里的c1,c2会让UI错乱
    /// </summary>
    /// <returns></returns>
    public bool IsValid()
    {
        // An external cable needs only one live plug; an internal one needs both, and neither may
        // be marked deleting.
        if (data.isExternalLan)
        {
            PlugView nonNullPv = c1 != null ? c1 : c2;
            return (nonNullPv != null && nonNullPv.gameObject != null && !nonNullPv.deleting);
        }
        else
        {

            return (c1 != null && c2 != null && c1.gameObject != null && c2.gameObject != null && !c1.deleting && !c2.deleting);
        }
    }

    public void SetPlugOutStatus()
    {
        // Each end that exists is marked unplugged; a missing end is skipped.
        if (c1)
        {
            c1.plugIn = false;
            c1.transform.DestroyAllJT();
        }

        if (c2)
        {
            c2.plugIn = false;
            c2.transform.DestroyAllJT();
        }
    }
}
