/*
 * Draws a three-point elbow line between two transforms for a LanData link. After a delay it
 * copies the resulting mesh into the required MeshCollider so the line can take pointer clicks,
 * and it forwards clicks up the hierarchy as OnLanView_Scene3DClick. As an IVo it supplies only a
 * text label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core.Enums;

[RequireComponent (typeof(MeshCollider))]
public class MySimpleLineRenderer : MonoBehaviour,IVo,IPointerClickHandler {
    public MeshFilter mf;
    public MeshCollider mc;
    public CurveLineRenderer line;

    Transform _tran1;
    Transform _tran2;
    LanData _ld;

    public void OnDisable(){
        _ld = null;
        _tran1 = null;
        _tran2 = null;
    }

    public void SetTargets(Transform tran1,Transform tran2,LanData ld){
        _ld = ld;
        _tran1 = tran1;
        _tran2 = tran2;
        
        line.ClearVertices ();
        List<Vector3> _lv= new List<Vector3>();
        _lv.Add (_tran1.position);
        // The corner sits at the higher endpoint's height. For example, tran1 (0,0,0) and tran2
        // (5,2,1) give (0,2,0), so the line rises first. Otherwise the corner lies above tran2 at
        // tran1's height, so the line runs across and then drops.
        if (_tran1.position.y < _tran2.position.y) {
            Vector3 tempPos = _tran1.position;
            tempPos.y = _tran2.position.y;
            _lv.Add(tempPos);
        }else{
            Vector3 tempPos = _tran2.position;
            tempPos.y = _tran1.position.y;
            _lv.Add(tempPos);
        }
        _lv.Add (_tran2.position);
        line.SetVertices (_lv);

        StartCoroutine (SetCollider());
    }

    /// <summary>
    /// After a one-second wait, gives the collider whatever mesh the filter holds at that moment.
    /// </summary>
    IEnumerator SetCollider(){
        yield return new WaitForSeconds (1f);
        mc.sharedMesh = mf.mesh;
    }

    public string GetLabel(){
        string txt = string.Empty;
        // Returns empty once OnDisable has cleared the link data.
        if (_ld != null) {
            return _ld.c1Meta.GetSubSeqTitle () + " -- " + _ld.c2Meta.GetSubSeqTitle () + " ... 点击查看更多。"; 
        }
        return txt;
    }

    public string GetThumb(){
        return null;
    }

    public GameObject GetPrefab(){
        return null;
    }

    public Sprite GetThumbSprite(){
        return null;
    }

    public void OnPointerClick (PointerEventData eventData){
        // DontRequireReceiver keeps this silent when no ancestor handles the message.
        SendMessageUpwards("OnLanView_Scene3DClick",SendMessageOptions.DontRequireReceiver);
    }
}
