/*
 * Destroys its own GameObject through CGTools.Destroy when AnimationEnd is invoked.
 */
using UnityEngine;
using DG.Tweening;

public class ToastMessage : MonoBehaviour {

    public void AnimationEnd()
    {
        CGTools.Destroy(this.gameObject);
    }
}
