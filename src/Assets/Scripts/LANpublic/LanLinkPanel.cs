/*
 * Shows the progress of a cable link: up to four toggles list the end and middle points recorded
 * on the VR controller, and the title reports the result. Show opens the panel and calls
 * UpdateStatus. Once the second end is set, UpdateStatus schedules ToHideMe, which hides the panel
 * after one second. CancelLink unplugs the plugs held by DrawHelper and runs the callback passed
 * to Show. HideMe resets the toggles and the title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/*
 * 展示当前线缆连接状态
 */
public class LanLinkPanel : SingletonMonoBehaviour<LanLinkPanel>
{
    public GameObject innerPanel;
    public GameObject lineDescrib, cancelLink, linePanel;
    public Text title;
    [Space(12)]
    public Toggle c1;
    public Toggle c1m, c2m;
    public Toggle c2;
    [Space(12)]
    public Button btnCancel;

    private UnityAction _cancelFn;

    void Start()
    {
        // Hiding at start leaves every toggle off and inactive.
        HideMe();
    }

    //打开连接线缆描述界面
    public void Show(UnityAction cancelFn)
    {
        _cancelFn = cancelFn;
        UIController uiCtrl = SingletonMonoBehaviour<UIController>.Instance;
        uiCtrl.ShowPanelProper(null);
        innerPanel.SetActive(true);
        lineDescrib.SetActive(false);

        UpdateStatus();
    }

    //链接更新
    public void UpdateStatus()
    {
        // The cancel button stays visible until the second end is set.
        btnCancel.gameObject.SetActive(true);
        VRController vr = SingletonMonoBehaviour<VRController>.Instance;
        if (vr.lanC1MetaData != null && !string.IsNullOrEmpty(vr.lanC1MetaData.sNumber))
        {
            ToggleCTrue(c1, vr.lanC1MetaData, "目标1：");
        }
        if (vr.lanC1M_MetaData != null && !string.IsNullOrEmpty(vr.lanC1M_MetaData.sNumber))
        {
            ToggleCTrue(c1m, vr.lanC1M_MetaData, "中间1：");
        }
        if (vr.lanC2M_MetaData != null && !string.IsNullOrEmpty(vr.lanC2M_MetaData.sNumber))
        {
            ToggleCTrue(c2m, vr.lanC2M_MetaData, "中间2：");
        }
        if (vr.lanC2MetaData != null && !string.IsNullOrEmpty(vr.lanC2MetaData.sNumber))
        {
            ToggleCTrue(c2, vr.lanC2MetaData, "目标2：");
            // Equal scene ids give the same-scene title and set the middle toggles by whether
            // DrawHelper holds a c2M plug. Different ids leave the middle toggles as they are.
            if (vr.lanC1MetaData.sceneId == vr.lanC2MetaData.sceneId)
            {
                title.text = "连接成功";
                //判断连接的线路是否二进入中间有件
                if (DrawHelper.instance.c2M_Plug == null)
                {
                    c1m.gameObject.SetActive(false);
                    c2m.gameObject.SetActive(false);
                }
                else
                {
                    c1m.gameObject.SetActive(true);
                    c2m.gameObject.SetActive(true);
                }
            }
            else
            {
                title.text = "跨场景连接成功";
            }
            btnCancel.gameObject.SetActive(false);
            //连接成功后一秒就隐藏
            StartCoroutine(ToHideMe());
        }
    }
    /// <summary>
    /// 取消连接线缆
    /// </summary>
    public void CancelLink()
    {
        // Set on cancel and after the automatic hide.
        SingletonMonoBehaviour<UIController>.Instance.lineLinkTime = true;
        // Without a callback from Show, cancelling only sets the flag.
        if (_cancelFn != null)
        {
            HideMe();
            if (DrawHelper.Instance.c1Plug)
                DrawHelper.Instance.c1Plug.isPlugin = false;
            if (DrawHelper.Instance.c1M_Plug)
                DrawHelper.Instance.c1M_Plug.isPlugin = false;
            if (DrawHelper.Instance.c2M_Plug)
                DrawHelper.Instance.c2M_Plug.isPlugin = false;
            _cancelFn();
        }
    }

    /// <summary>
    /// The two overloads differ only in how the point's title is built.
    /// </summary>
    private void ToggleCTrue(Toggle tg, LanCornerMetaData data, string pre)
    {
        tg.gameObject.SetActive(true);
        tg.isOn=true;
        string tip = pre + data.GetFullTitle();
        tg.GetComponentInChildren<Text>().text = tip;
    }
    private void ToggleCTrue(Toggle tg, LanMiddleCornerMetaData data, string pre)
    {
        tg.gameObject.SetActive(true);
        tg.isOn=true;
        string tip = pre + data.GetSubSubSeqTitle();
        tg.GetComponentInChildren<Text>().text = tip;
    }
    private IEnumerator ToHideMe()
    {
        yield return new WaitForSeconds(1);
        SingletonMonoBehaviour<UIController>.Instance.lineLinkTime = true;
        HideMe();
    }
    public void HideMe()
    {
        // innerPanel stays active while linePanel is showing.
        if (!linePanel.activeSelf)
        {
            innerPanel.SetActive(false);
        }
        this.c1.isOn = this.c2.isOn = this.c1m.isOn = this.c2m.isOn =false;
        this.c1.gameObject.SetActive(false);
        this.c2.gameObject.SetActive(false);
        this.c1m.gameObject.SetActive(false);
        this.c2m.gameObject.SetActive(false);

        cancelLink.gameObject.SetActive(false);
        title.text = "设备连接中...";
    }

}
