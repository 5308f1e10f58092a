/*
 * Shows and edits the properties of a selected scene object. An AttachBase fills the general panel
 * (title, serial, image, description file, pole options), and a PlugView fills the link panel with
 * the LanData that has it as a corner. ShowMe stores those references, and CheckLinks, ChangeName
 * and DelLan act on them, so they rely on a prior ShowMe; HideMe clears them. Renaming also
 * rewrites the cached device or cabinet names in every LanData that points at the renamed object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropertyPanel : MonoBehaviour {

    public Text title;
    public InputField tfTitle;
    public InputField tfSN;
    public Text descr;
    public Text descr2;
    public Button btnDelLan;
    public Button btnCheckLinks;
    public Image devImage;
    [Space(12)]
    public PoleProperty poleProperty;
    [Space(12)]
    public GameObject commonPropertyPanel;
    public GameObject lankPropertyPanel;
    public LinkLinks lankProperList;
    public Transform linkLine;
    public GameObject cmmModel;

    private AttachBase ab;
    private PlugView pv;
    LanData landata;
    /// <summary>
    /// Clears the stored references so later actions have nothing to act on. Also hides the pole
    /// panel and the sibling named btnclose under its parent.
    /// </summary>
    public void HideMe() {        
        gameObject.SetActive(false);
        lankProperList.HideMe();
        ab = null;
        pv = null;
        landata = null;
        poleProperty.HideMe ();
        poleProperty.transform.parent.Find("btnclose").gameObject.SetActive(false);
        if (cmmModel != null) {
            cmmModel.SetActive (false);
        }
    }

    public void ShowMe(GameObject target) {
        // Everything is reset first so nothing from the previous selection lingers. A null target,
        // or any target while VRController.IsLanLinking is set, ends fully hidden.
        btnCheckLinks.gameObject.SetActive(false);
        poleProperty.HideMe ();
        poleProperty.transform.parent.Find("btnclose").gameObject.SetActive(false);
        cmmModel.SetActive (false);
        if (target == null||VRController.IsLanLinking) {
            HideMe();
            return;
        }

        gameObject.SetActive(true);
        commonPropertyPanel.SetActive(false);
        lankPropertyPanel.SetActive(false);

        ab = target.GetComponent<AttachBase>();
        if (ab != null) {
            commonPropertyPanel.SetActive(true);
            title.text = ab.title + " 属性";
            tfTitle.text = ab.title;
            tfSN.text = ab.sNumber;
            descr.text = string.Empty;
            // The AttachBase object is expected to carry a DeviceItemView_prefab too, since its
            // data is read straight away.
            var view = ab.GetComponent<DeviceItemView_prefab>();
			string fname = view.data.descrFile;

			// In English mode the description file name has .txt replaced by .db. A null or empty
			// name leaves the description blank.
			if (LanguageController.Instance &&LanguageController.Instance.lanType==Language.English && fname != null) {
				fname = fname.Replace (".txt", ".db");
			}
            
            devImage.sprite = view.data.thumb;
            descr.text = string.Empty;
            if (!string.IsNullOrEmpty(fname)) {
				descr.text = DataHelper.ReadDoc(fname);
            }

            
            BoardView boardView = target.GetComponent<BoardView> ();
            // The links button appears for devices, boards, poles and GPS items. Boards
            // additionally need at least one entry in the view's pvs list.
            if (ab is DeviceView||ab is BoardView || ab.isPole||ab.isGPS) {
                btnCheckLinks.gameObject.SetActive (true);
                if(boardView!=null){
                    btnCheckLinks.gameObject.SetActive (view.pvs.Count > 0);
                }
            }


            // The pole panel's parent is opened only for poles, though Show receives every
            // AttachBase.
            if (ab.isPole) {
                poleProperty.transform.parent.gameObject.SetActive (true);
            }
            poleProperty.Show (ab);
        }

        // A target with both components fills both panels, and the plug title overwrites the
        // device title.
        pv = target.GetComponent<PlugView>();
        if(pv != null) {
            lankPropertyPanel.SetActive(true);
            linkLine.gameObject.SetActive (false);
            title.text = pv.data.title + " 属性";
            // Takes the first LanData that has this plug as a corner. External links are shown in
            // the list view; other links are shown as two port lines of text.
            landata =  VRController.Instance.listLanData.Find(lan=>lan.ContainsCorner (pv)) ;
            if (landata != null) {
                btnDelLan.gameObject.SetActive (true);
                if (landata.isExternalLan) {
                    descr2.gameObject.SetActive (false);
                    lankProperList.SetLan (landata);
                } else {
                    descr2.gameObject.SetActive (true);
                    lankProperList.HideMe ();
                    descr2.text = "端口1：" + landata.c1Meta.GetSubSubSeqTitle () + ",\n端口2：" + landata.c2Meta.GetSubSubSeqTitle ();
                }
            } else {
                descr2.text = "没有连线";
                descr2.gameObject.SetActive (true);
                lankProperList.HideMe ();
                btnDelLan.gameObject.SetActive (false);
            }
        }
    }

    public void CheckLinks(){
        commonPropertyPanel.gameObject.SetActive(false);
        // Pole and GPS are tested first, so such an item goes to the cabinet lookup even if it is
        // also a DeviceView or BoardView. The two callbacks let LinksPanel clear highlights and
        // highlight a chosen link.
        if (ab.isPole ||ab.isGPS ) {
            LinksPanel.Instance.ShowByCabinetSN (ab.sNumber,ResetHighLight,SetLanData);
        } else if (ab is DeviceView) {
            LinksPanel.Instance.ShowByDeviceSN (ab.sNumber,ResetHighLight,SetLanData);
        } else if (ab is BoardView) {
            LinksPanel.Instance.ShowByBoardSN (ab.sNumber,ResetHighLight,SetLanData);
        }
    }
    public void CheckCmmModel(){
        cmmModel.SetActive (true);
    }
    void ResetHighLight(){
        DrawHelper.Instance.OtherHightLights_Off ();
    }

    /// <summary>
    /// Called back with a chosen link. It drops the current selection, switches the highlight
    /// colour, queues every LanView with the same serial for highlighting, and lets the current
    /// room highlight the link too.
    /// </summary>
    void SetLanData(LanData landata){
        DrawHelper.Instance.CurrBuildComSelected = null;

        if (HighLightRenderer.Instance != null) {
            HighLightRenderer.ChangeColorTo (HighLightRenderer.Instance.colorLanHigh);
        }

        VRController.Instance.listLanView.ForEach (lv => {
            if (lv.data.sNumber == landata.sNumber) {
                DrawHelper.Instance.otherHightLightsONed.Add (lv.gameObject);
            }
        });

        if (DrawHelper.Instance.CurrRoom != null) {
            DrawHelper.Instance.CurrRoom.HighLights (landata);
        }
    }

    public void ChangeName() {
        // Blank or whitespace-only names are rejected. ChangeTitle returning false means the name
        // is already taken.
        string title = tfTitle.text.Trim ();
        if (string.IsNullOrEmpty (title)) {
            Toaster.Toast ("不能为空！");
            return;
        }

        if (ab!=null && !ab.ChangeTitle(title)) {
            Toaster.Toast("该名称已存在，请重新命名。");
            return;
        }

        this.title.text = title + " 属性";
        VRController.DevicesChanged = true;

        VRController.Instance.listLanData.ForEach (lan => {
            // A device rename updates DeviceName in both end metas and, when middle corners exist,
            // in both middle metas. A cabinet rename updates only the end metas' CabinetName.
            // ConnectionsChanged is set only when a meta matched; other attach types change
            // nothing here.
            switch(ab.attachType){
                case ComType.Device:
                    if (lan.c1Meta.DeviceSN == ab.sNumber) {
                        lan.c1Meta.DeviceName = ab.title;
                        VRController.ConnectionsChanged = true;
                    }
                    if (lan.c2Meta.DeviceSN == ab.sNumber) {
                        lan.c2Meta.DeviceName = ab.title;
                        VRController.ConnectionsChanged = true;
                    }
                    if(lan.HasMiddleCorners()){
                        if (lan.c1M_Meta.DeviceSN == ab.sNumber) {
                            lan.c1M_Meta.DeviceName = ab.title;
                            VRController.ConnectionsChanged = true;
                        }
                        if (lan.c2M_Meta.DeviceSN == ab.sNumber) {
                            lan.c2M_Meta.DeviceName = ab.title;
                            VRController.ConnectionsChanged = true;
                        }
                    }

                    
                    break;
                case ComType.Cabinet:
                    if(lan.c1Meta.CabinetSN == ab.sNumber){
                        lan.c1Meta.CabinetName = ab.title;
                        VRController.ConnectionsChanged = true;
                    }
                    if(lan.c2Meta.CabinetSN == ab.sNumber){
                        lan.c2Meta.CabinetName = ab.title;
                        VRController.ConnectionsChanged = true;
                    }
                    break;
            }
        });
    }

    public void DelLan() {
        if (landata==null) return;

        // The landata field is read when the user confirms, not when the dialog opens. Cancelling
        // does nothing.
        AlertPanel.Instance.Confirm ("确定删除连接？", (string value)=>{
            VRController.Instance.RemoveLanData(landata);
            pv = null;
            landata = null;
            HideMe();
        },()=>{});
    }
}
