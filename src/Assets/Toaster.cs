/*
 * Static entry points for small UI feedback. Each acts on the singleton instance and returns
 * quietly when the instance or the reference it needs is missing. Toast spawns a copy of
 * toastPrefab showing the message, Tip shows the tooltip at the pointer, and the room-link calls
 * show the room list at the pointer or hide it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Toaster : SingletonMonoBehaviour<Toaster>
{
    public ToastMessage toastPrefab;
    public Transform toastParent;
    public float toastTime = 2f;

    public SimpleTip tip;
    public OptionMenuRoomLinks roomLinks;

    public static void Toast(string msg)
    {
        // Logged before the checks, so the message reaches the log even when no toast can be
        // shown.
        Debug.Log("Toast: " + msg);
        if (instance == null || instance.toastPrefab == null)
        {
            return;
        }
        // Without a toastParent, the copy goes under the Toaster itself.
        Transform parent = instance.toastParent != null ? instance.toastParent : instance.transform;
        ToastMessage toast = Instantiate(instance.toastPrefab, parent);
        toast.gameObject.SetActive(true);
        Text txt = toast.GetComponentInChildren<Text>();
        if (txt != null)
        {
            txt.text = msg;
        }
        //没有动画事件时，按时结束
        toast.Invoke("AnimationEnd", instance.toastTime);
    }

    public static void Tip(PointerEventData eventData, string label, string thumb)
    {
        if (instance == null || instance.tip == null)
        {
            return;
        }
        instance.tip.gameObject.SetActive(true);
        // With no event data, the tip stays where it was last placed.
        if (eventData != null)
        {
            instance.tip.transform.position = eventData.position;
        }
        instance.tip.SetLabel(label);
    }

    public static void TipOff()
    {
        if (instance != null && instance.tip != null)
        {
            instance.tip.gameObject.SetActive(false);
        }
    }

    public static void ShowRoomLinkList(List<IVo> vos)
    {
        if (instance == null || instance.roomLinks == null)
        {
            return;
        }
        instance.roomLinks.gameObject.SetActive(true);
        // Placed at the first touch, or at the mouse when there is no touch, in screen pixels.
        instance.roomLinks.transform.position = CGTools.GetScreenPosition();
        instance.roomLinks.SetDatas(vos);
    }

    public static void HideRoomLinkList()
    {
        if (instance != null && instance.roomLinks != null)
        {
            instance.roomLinks.gameObject.SetActive(false);
        }
    }
}
