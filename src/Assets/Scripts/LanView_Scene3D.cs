/*
 * Draws a cable between two target transforms with two line renderers and puts two point markers
 * at its ends. Contains matches a pair of UIBuildElement top positions in either order, so A to B
 * and B to A count as one cable.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 在综合地图中显示和场景一样的连线
/// </summary>
public class LanView_Scene3D : MonoBehaviour
{
    public MySimpleLineRenderer line1;
    private Transform _tran1, _tran2;

    public MySimpleLineRenderer line2;
    public Transform pt1, pt2;

    public bool Contains(UIBuildElement c1, UIBuildElement c2)
    {
        Transform t1 = c1.topPos.transform;
        Transform t2 = c2.topPos.transform;
        return (_tran1 == t1 && _tran2 == t2) ||
            (_tran1 == t2 && _tran2 == t1);
    }

    //根据数据构造显示图像
    public void SetTargets(Transform tran1, Transform tran2, LanData ld)
    {
        _tran1 = tran1;
        _tran2 = tran2;
        line1.SetTargets(tran1,tran2, ld);
        line2.SetTargets(tran1, tran2, ld);
        // The markers are placed only here, so they do not follow targets that move later.
        pt1.position = _tran1.position;
        pt2.position = _tran2.position;
    }

    public void OnLanView_Scene3DClick()
    {
    }
}
