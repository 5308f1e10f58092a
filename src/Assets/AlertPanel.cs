/*
 * Drives a singleton modal panel with two layouts: a name-entry form and a plain confirmation.
 * ChangeName or Confirm shows the background and one layout and stores the ok and cancel
 * callbacks. The button handlers then invoke those callbacks and hide everything again. The static
 * NameValid flag lets an ok callback keep the name form open by setting it to false before
 * DoOKAction checks it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class AlertPanel : SingletonMonoBehaviour<AlertPanel>
{

    public Text txtTitle;

    public Text txtConfirm;
    public InputField txtField;
    public GameObject background;
    public GameObject innerPanel_ChangeName;
    public GameObject innerPanel_Confirm;

    /// <summary>
    /// Reset to true whenever the panel opens or hides, so a rejection lasts only for the call that
    /// made it.
    /// </summary>
    public static bool NameValid = true;

    UnityAction<string> okFn;
    UnityAction cancelFn;

    void Start()
    {
        HideMe();
    }

    void HideMe()
    {
        NameValid = true;
        background.SetActive(false);
        innerPanel_ChangeName.SetActive(false);
        innerPanel_Confirm.SetActive(false);

        txtField.text = string.Empty;
    }

    public void ChangeName(string title, UnityAction<string> okAction, UnityAction cancelAction, string orignName = "")
    {
        NameValid = true;
        txtField.text = orignName;
        background.SetActive(true);
        innerPanel_ChangeName.SetActive(true);
        txtTitle.text = title;
        okFn = okAction;
        cancelFn = cancelAction;
    }

    // 一般情况
    public void Confirm(string title, UnityAction<string> okAction, UnityAction cancelAction)
    {
        background.SetActive(true);
        innerPanel_Confirm.SetActive(true);
        txtConfirm.text = title;
        okFn = okAction;
        cancelFn = cancelAction;
    }

    public void DoOKAction()
    {
        // Whitespace-only input counts as empty, so the ok callback is not called and the panel
        // stays open.
        if (string.IsNullOrEmpty(txtField.text.Trim()))
        {
            Toaster.Toast("不能为空！");
            return;
        }

        okFn(txtField.text);
        // The panel hides only if the ok callback left NameValid true.
        if (NameValid)
        {
            HideMe();
        }
    }

    public void DoCancelAction()
    {
        cancelFn();
        HideMe();
    }

    /// <summary>
    /// Saves marks through HomeMapViewer 0.1 seconds after it starts, so the save runs after the ok
    /// callback and HideMe have finished.
    /// </summary>
    IEnumerator LetDataToSave()
    {
        yield return new WaitForSeconds(0.1f);
        HomeMapViewer.Instance.SaveMarks();
    }

    public void DoOKConfirmAction()
    {
        Accident acci = SingletonMonoBehaviour<Accident>.Instance;
        acci.isOpen = false;
        SingletonMonoBehaviour<CameraFollow>.Instance.isDrag = false;
        // The confirm layout has no input, so the callback receives an empty string.
        okFn(string.Empty);
        HideMe();
        StartCoroutine(LetDataToSave());
        Line.Instance.ResetMat();
    }

}
