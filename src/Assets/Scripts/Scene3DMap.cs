/*
 * Sets up a 3D map scene and draws its link lines. Awake copies the inspector tip settings into
 * statics for other code. Start returns to the Start scene when the DrawHelper singleton is
 * absent. Otherwise FocusMe waits 0.2 s, builds building info, registers this map and centres the
 * view on the collider, then after another 0.8 s asks DrawHelper to draw the links.
 * GenerateLansView turns a LanData list into line views between UIBuildElements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Scene3DMap : MonoBehaviour {
    public static bool TipAlighY;
    public static float TipScale =1f;
    public BoxCollider col;
    public Transform lanViewParent_scene;
    [Space(12)]
    public bool tipAlighY;
    public float tipScale=1f;
    List<LanView_Scene3D> listLanViews = new List<LanView_Scene3D> ();

    void Awake(){
        TipAlighY = tipAlighY;
        TipScale = tipScale;
    }

    void Start() {
        if (DrawHelper.Instance == null) {
            // FocusMe depends on DrawHelper.Instance, so without it the Start scene is loaded
            // instead.
            SceneManager.LoadScene ("Start");
            return;
        }
        StartCoroutine (FocusMe());
    }

    public void OnDisable(){
        listLanViews.Clear ();
    }

    IEnumerator FocusMe(){
        yield return new WaitForSeconds (0.2f);
        VRController.Instance.GenerateBuildingInfos ();
        DrawHelper.Instance.currSceneMap = this;
        if(col!=null)
            VRController.Instance.CenterToView (col.bounds);

        yield return new WaitForSeconds(0.8f);
        DrawHelper.Instance.GenerateLansView();
    }

    public void GenerateLansView(List<LanData> listLans){
        List<UIBuildElement> listuibe = new List<UIBuildElement> ();
        listuibe.AddRange (FindObjectsOfType<UIBuildElement> ());
        // Old views are destroyed and the tracking list emptied, so each call rebuilds from
        // scratch.
        CGTools.DestroyAllChildren (lanViewParent_scene);
        List<LanData> notFindLans = new List<LanData> ();
        listLanViews.Clear ();
        listLans.ForEach (ld => {
            // Both ends are matched by build serial. A link whose two ends are not both found gets
            // no view.
            var uibe1 = listuibe.Find (ele=> ele.sn == ld.c1Meta.BuildSN);
            var uibe2 = listuibe.Find (ele=> ele.sn == ld.c2Meta.BuildSN);
            if (uibe1 != null && uibe2 != null) {
                // When Contains reports an existing view for this pair of elements, no new one is
                // made, so that view keeps the first matching link's data.
                var lv = listLanViews.Find (v=> v.Contains (uibe1,uibe2));
                if (lv == null) {
                    GameObject lanViewGo = Instantiate (VRController.Instance.curveRendererAtScene3D);
                    lanViewGo.transform.SetParent (lanViewParent_scene);
                    // Set after parenting, so the world position is the origin.
                    lanViewGo.transform.position =Vector3.zero;
                    LanView_Scene3D newLanView = lanViewGo.GetComponent<LanView_Scene3D> ();
                    newLanView.SetTargets (uibe1.topPos.transform, uibe2.topPos.transform, ld);
                    listLanViews.Add (newLanView);
                }
            } else {
                notFindLans.Add (ld);
            }
        });
    }
}
