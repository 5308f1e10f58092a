/*
 * A placeable camera device with no behaviour beyond its base class.
 */
using UnityEngine;

public class CamView : AttachBase {
    void Start() {

    }

    void Update() {

    }

    public override void OnFocused() {
        base.OnFocused();
    }
}
