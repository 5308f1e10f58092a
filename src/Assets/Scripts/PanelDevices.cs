/*
 * Fills a paged device list. ShowDevicesPanelWith picks a source list from DevicesConfig by tab
 * index, mostly keeping items whose buildTypes include the current scene type, and gathers their
 * data into currList. OnCategoryChanged then filters currList into listDatas, shows page 0 in the
 * container and passes the count to the pager. OnPageIndexChange slices listDatas for any later
 * page index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelDevices : MonoBehaviour {
    public MyPager pager;
    public SimpleList container;
    public Dropdown ddCategory;
    public Text lblTitle;
    public Transform btnDev;
    public Transform allBtnChange;

    List<DeviceItemData> currList = new List<DeviceItemData> ();
    List<IVo> listDatas = new List<IVo> ();

    /// <summary>
    /// Page size shared by the slicing and the pager, so both agree on where each page starts.
    /// </summary>
    public int numPerPage = 20;

    public ComCategory category;

    public Scrollbar scroll;

    public void HideMe(){
        gameObject.SetActive (false);
    }

    /// <summary>
    /// Reduced form of the two-argument overload: only index 0 changes the title and controls. For
    /// any other index, devices stays the whole cabinets list and category keeps its last value.
    /// </summary>
    public void ShowDevicesPanelWith (int index,DevicesConfig devicesConfig,bool isShow) {
        gameObject.SetActive (true);

        List<DeviceItemView_prefab> devices   = devicesConfig.cabinets;
        List<DeviceItemView_prefab> cams      = devicesConfig.ins;
        currList.Clear ();

        if (index == 0) {
            lblTitle.text = "设备";
            btnDev.GetComponent<Toggle>().isOn = true;
            allBtnChange.GetComponent<ToggleGroup> ().allowSwitchOff = true;
            ddCategory.gameObject.SetActive (false);
            category = ComCategory.Device;
            devices = devicesConfig.cabinets.FindAll (ele => ele.data.buildTypes.Contains(VRController.Instance.CurrScene3DType));
        }

        // While no camera pole exists, items whose title contains the fixed camera keyword are
        // added and immediately removed, so they never reach the list.
        devices.ForEach (ele => {
            currList.Add (ele.data);
            if(DrawHelper.Instance.cameraPole==null){
                if(ele.data.title.Contains ("摄像头")){
                    currList.Remove(ele.data);
                }
            }
        });
        // Instrument items are appended without the scene-type filter; OnCategoryChanged sorts
        // them out later by category or type.
        cams.ForEach (ele => {
            currList.Add (ele.data);
        });

        OnCategoryChanged ((int)category);
    }

    public void ShowDevicesPanelWith (int index,DevicesConfig devicesConfig) {
        gameObject.SetActive (true);

        List<DeviceItemView_prefab> devices   = devicesConfig.cabinets;
        List<DeviceItemView_prefab> cams      = devicesConfig.ins;
        currList.Clear ();

        // Index picks the source: 0 cabinets, 1 devices under the dropdown's category, 2 boards
        // matched by keyword, 3 power, 4 instruments, 6 power cabinets. Any other index leaves the
        // whole cabinets list and the previous category.
        if (index == 0) {
            lblTitle.text = "设备";
            btnDev.GetComponent<Toggle>().isOn = true;
            allBtnChange.GetComponent<ToggleGroup> ().allowSwitchOff = true;
            // Resetting the dropdown means a later switch to index 1 starts from option 0 unless
            // the user changes it.
            ddCategory.GetComponent<Dropdown>().value = 0;
            category = ComCategory.Device;
            devices = devicesConfig.cabinets.FindAll (ele => ele.data.buildTypes.Contains(VRController.Instance.CurrScene3DType));
        } else if (index == 1) {
            lblTitle.text = "分类";
            category = (ComCategory)ddCategory.value;
            devices = devicesConfig.devices.FindAll (ele => ele.data.buildTypes.Contains(VRController.Instance.CurrScene3DType));
        }else if (index == 2) {
            lblTitle.text = "单片";
            ddCategory.gameObject.SetActive (false);
            category = ComCategory.Device;
            // Boards are matched by name against the current keyword; with no keyword the tab
            // shows nothing.
            if (!string.IsNullOrEmpty (VRController.Instance.CurrDeviceChildKeyWord)) {
                devices = devicesConfig.boards.FindAll (ele => ele.name.Contains (VRController.Instance.CurrDeviceChildKeyWord));
            } else {
                devices = new List<DeviceItemView_prefab> ();
            }
        } else if (index == 3) {
            lblTitle.text = "电源";
            ddCategory.gameObject.SetActive (false);
            category = ComCategory.Power;
            devices = devicesConfig.power.FindAll (ele => ele.data.buildTypes.Contains(VRController.Instance.CurrScene3DType));
        } else if (index == 4) {
            lblTitle.text = "仪器";
            ddCategory.gameObject.SetActive (false);
            category = ComCategory.ins;
            devices = devicesConfig.ins.FindAll (ele => ele.data.buildTypes.Contains(VRController.Instance.CurrScene3DType));
            cams = new List<DeviceItemView_prefab> ();//仪器已在devices中，不再重复添加
        }else if(index==6){
            lblTitle.text = "电源";
            ddCategory.gameObject.SetActive (false);
            category = ComCategory.Power;
            devices = devicesConfig.powerCabinet.FindAll (ele => ele.data.buildTypes.Contains(VRController.Instance.CurrScene3DType));
        }

        devices.ForEach (ele => {
            currList.Add (ele.data);
            if(DrawHelper.Instance.cameraPole==null){
                if(ele.data.title.Contains ("摄像头")){
                    currList.Remove(ele.data);
                }
            }
        });
        cams.ForEach (ele => {
            currList.Add (ele.data);
        });

        OnCategoryChanged ((int)category);
    }

    public void OnPageIndexChange(int index){
        // Example: 45 items, 20 per page, index 2 gives start 40 and count min(20, 5) = 5. A page
        // past the end gives a count of zero or less, which GetRange would reject, so an empty
        // list is shown instead.
        int start = index*numPerPage;
        int count = Mathf.Min (numPerPage, listDatas.Count - start);
        if (count > 0) {
            container.SetDevice (listDatas.GetRange (start, count));
        } else {
            container.SetDevice (new List<IVo> ());
        }
    }

    public void OnCategoryChanged (int index) {
        // Resets the scrollbar value to 1 for the new list.
        scroll.value = 1;
        category = (ComCategory)index;
        listDatas.Clear ();

        currList.ForEach (ele => {
            // Index 5 takes every item of the current scene type except cameras. Index 4 takes
            // only instrument-type items of that scene type. Every other index compares category
            // alone.
            if(index==5){
                if(ele.buildTypes.Contains(VRController.Instance.CurrScene3DType) && ele.type!= ComType.Cam)
                listDatas.Add (ele);
            }else  if(index==4){
                if(ele.buildTypes.Contains(VRController.Instance.CurrScene3DType) && ele.type== ComType.ins)
                    listDatas.Add (ele);
            }else if (index != 4 && ele.category == category) {
                listDatas.Add (ele);
            }
        });
        // Page 0 is filled explicitly because SetCount resets the pager without raising its index
        // event.
        OnPageIndexChange (0);
        pager.SetCount (listDatas.Count, numPerPage);
    }

    public void ClosePanel () {
        gameObject.SetActive (false);
    }

}
