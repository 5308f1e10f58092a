/*
 * Behaviour for floor-standing devices such as cabinets, power units, GPS units and poles.
 * Focusing one picks a device panel and a work plane by matching the object's name, and makes the
 * device the parent for devices and power items placed next. Initialising copies the door, flags
 * and plugs from the sibling DeviceItemView_prefab. GPS and pole devices project their position
 * onto the current room's link segments when initialised, dragged, moved or refreshed, but only
 * when that room aligns its link views by segments.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CabinetView : AttachBase {
    public AudioSource loopClip;
    public CabinetDoor door;
    public override void OnBeginDrag(PointerEventData eventData){
        base.OnBeginDrag(eventData);

        SingletonMonoBehaviour<DrawHelper>.Instance.ResetWorkPlaneToGround();
    }

    public override void OnFocused() {
        base.OnFocused();

        // The name checks run in order, so only the first matching branch applies; panel ids 1, 3
        // and 6 are passed as they stand.
        if (this.transform.name.Contains("Cabinet_001")) {
            SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(1);
        } else if (this.transform.name.Contains("device_12_accumulator")) {
            SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(3);
            SingletonMonoBehaviour<DrawHelper>.Instance.powerParent = this.transform;
            SingletonMonoBehaviour<DrawHelper>.Instance.setWorkPlanePwr(GetComponent<SteupPwr>());
        } else if(transform.name.Contains("device_periphery_Power")){
            SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(6);
            SingletonMonoBehaviour<DrawHelper>.Instance.powerParent = this.transform;
            SingletonMonoBehaviour<DrawHelper>.Instance.powerCabinet = transform;
        }
        if (!name.Contains("device_12_accumulator")) {
            SingletonMonoBehaviour<DrawHelper>.Instance.SetWorkPlaneTo(GetComponent<SetupRenderer>());
        }
        // These two lines run for every name, so devicesParent and powerParent both end up as this
        // transform even after a branch above assigned powerParent.
        SingletonMonoBehaviour<DrawHelper>.Instance.devicesParent = transform;
        SingletonMonoBehaviour<DrawHelper>.Instance.powerParent = transform;
    }

    public override void OnDrag(PointerEventData eventData) {
        base.OnDrag(eventData);

        CalcProjectPos();
    }

    public override void RefreshView() {
        base.RefreshView();

        CalcProjectPos();
    }

    protected override void MoveIt() {
        base.MoveIt();
        SingletonMonoBehaviour<VRController>.Instance.UpdateLineFrameStatus();

        CalcProjectPos();
    }

    public override void InitView() {
        base.InitView();

        DeviceItemView_prefab da = GetComponent<DeviceItemView_prefab>();
        door = da.door;
        isGPS = da.isGPS;
        isPole = da.isPole;

        listPlugs.Clear();
        listPlugs.AddRange(da.pvs);
        listPlugs.ForEach(plug=> {
            plug.data.parentSN = this.sNumber;
        });

        // The external link target starts hidden and is shown only when DrawHelper already has a
        // current room.
        if (isGPS || isPole) {
            localExternalLinkTarget = da.externLinkTarget;
            if (localExternalLinkTarget != null) localExternalLinkTarget.SetActive(false);
            
            if (SingletonMonoBehaviour<DrawHelper>.Instance.CurrRoom != null && localExternalLinkTarget != null) {
                localExternalLinkTarget.SetActive(true);
            }
        }

        CalcProjectPos();
    }

    /// <summary>
    /// Returns early unless a room is current and uses Segments alignment; devices that are neither
    /// GPS nor pole are never projected.
    /// </summary>
    void CalcProjectPos() {
        if(SingletonMonoBehaviour<DrawHelper>.Instance.CurrRoom == null || SingletonMonoBehaviour<DrawHelper>.Instance.CurrRoom.alignType != LanViewAlignType.Segments) {
            return;
        }
        if (isGPS || isPole) {
            SingletonMonoBehaviour<DrawHelper>.Instance.CalcProjectPos(this);
        }
    }

    /// <summary>
    /// Keeps the loop sound playing while at least one child reports power on, and stops it when
    /// none do, which includes an empty childs list; the AudioSource is looked up among the
    /// children on first use.
    /// </summary>
    public void UpdateLoopSoundStatus() {
        if(loopClip == null) {
            loopClip = GetComponentInChildren<AudioSource>();
        }

        var allIsClose = true;
        childs.ForEach(ele=> {
            if(ele.powerIsOn) {
                allIsClose = false;
            }
        }); 

        if (allIsClose) {
            loopClip.Stop();
        } else if (!loopClip.isPlaying) {
            loopClip.Play();
        }

    }

    /// <summary>
    /// Moves the external link target to the segment's cached projected point, so that segment's
    /// Calc must already have run for this device's position.
    /// </summary>
    public void PosLinkExternal(Segment segment) {
        if(!this.localExternalLinkTarget.activeSelf) {
            this.localExternalLinkTarget.SetActive(true);
        }
        this.localExternalLinkTarget.transform.position = segment.pPoint;
    }

    public override void OnPointerUp(PointerEventData eventData) {
        base.OnPointerUp(eventData);
        
        // A door is toggled only when the pointer is released over an object that carries a
        // CabinetDoor.
        if(eventData.pointerEnter != null) {
            CabinetDoor clickedDoor = eventData.pointerEnter.GetComponent<CabinetDoor>();
            if (clickedDoor!=null) {
                clickedDoor.ToggleDoor();
            }
        }
    }
}
