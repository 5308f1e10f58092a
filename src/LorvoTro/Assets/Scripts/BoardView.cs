/*
 * Drag-and-drop behaviour for a board mounted inside a parent that carries a SetupRenderer.
 * Starting a drag records that parent as DrawHelper's boardsParent. A move snaps the board onto
 * the parent's alignment grid and then recomputes its slot number from the final position.
 * Initialising the view stamps every PlugView under the board with the board's serial number.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections.Generic;
public class BoardView : AttachBase {
    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);
        SingletonMonoBehaviour<DrawHelper>.Instance.boardsParent = this.transform.parent;
    }

    protected override void MoveIt() {
        base.MoveIt();
        // x and z come from the parent's last computed align point, and y is clamped inside the
        // parent's frame; when the frame is vertical, y then snaps to the nearest row.
        var parent = transform.parent.GetComponent<SetupRenderer>();
        Vector3 pos = parent.GetTargetPoint(GetBounds(), transform);
        pos.y = parent.GetYIfDirectionV(GetBounds(), pos);
        transform.DOMove(pos, 0.001f).OnUpdate(() => {
            SingletonMonoBehaviour<VRController>.Instance.UpdateLanViews();
        }).OnComplete(() => {
            // Slot numbering runs only after the tween completes, so it reads the snapped position
            // rather than the drag position.
            RefreshView();
            UpdateSlotNumber();
        });
        SingletonMonoBehaviour<MySoundManager>.Instance.PlaySound(SingletonMonoBehaviour<MySoundManager>.Instance.boardIn);
    }

    public override void InitView() {
        base.InitView();
        listPlugs.Clear();
        var ps = transform.GetComponentsInChildren<PlugView>();
        listPlugs = new List<PlugView>(ps);
        foreach (var v in ps) {
            v.data.parentSN = this.sNumber;
        }
    }

    public override void OnFocused() {
        base.OnFocused();
        SingletonMonoBehaviour<UIController>.Instance.ShowDevicesPanelWith(-1);
    }

    public void UpdateSlotNumber() {
        var setupItem = transform.parent.GetComponent<SetupRenderer>();
        if (setupItem) {
            // These two named board kinds take their slot from CalcMetroSlot and also copy the
            // grid index it found; every other board uses CalcSlotNumber.
            if (!name.Contains("device_01_lte_board") && !name.Contains("device_03_PTN_board")) {
                slotNumber = setupItem.CalcSlotNumber(transform.position, GetBounds());
            } 
            else {
                slotNumber = setupItem.CalcMetroSlot(transform.position, GetBounds());
                slotNumberResult = setupItem.slotNumberResult;
            }
        } else {
            DebugPanel.LogInfo("Parent SetupRenderer 空了!");
        }
    }
}
