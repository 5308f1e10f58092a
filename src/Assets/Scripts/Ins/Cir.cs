/*
 * Drives a self-check panel with views for the check result, the self-check item list, GPRS data,
 * 450M data and IP addresses. Each button method activates one view and hides the others. Update
 * stamps the current date and time into three of those views every frame. CheckFullResult runs
 * IsLte, which looks through VRController's link data for a Uu link touching the first cabinet,
 * and marks the nine item lines with a tick or a cross from that result. OpenCheckIP shows the IP
 * view and writes three random addresses.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Cir : MonoBehaviour {
    public Transform checkResult;
    public Transform checkSelfResult;
    public Transform gprsData;
    public Transform Data450M;
    public Transform checkData;
    public Transform checkIp;
    public Transform checkIp2;
    public Transform checkIp3;
    public Transform cirShow;
    public bool isright;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Year, month and day are joined without zero padding, followed by the long time string of
        // the current culture. The text goes into child 0 of each view.
        checkData.GetChild(0).GetComponent<Text>().text = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "   " + System.DateTime.Now.ToLongTimeString();
        gprsData.GetChild(0).GetComponent<Text>().text = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "   " + System.DateTime.Now.ToLongTimeString();
        Data450M.GetChild(0).GetComponent<Text>().text = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "   " + System.DateTime.Now.ToLongTimeString();

    }
    public void CheckSelf()
    {
        // Acts only while the self-check list is visible. It then switches to checkResult and also
        // hides the IP view at child path 0/1.
        if (checkSelfResult.gameObject.activeInHierarchy)
        {
            checkResult.gameObject.SetActive(true);
            gprsData.gameObject.SetActive(false);
            Data450M.gameObject.SetActive(false);
            checkSelfResult.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        }
       

    }
    /// <summary>
    /// 全面检测
    /// </summary>
    public void CheckFullResult()
    {

        // The list is activated before CheckSelfData runs, so the view is already on when its
        // texts are written.
        checkSelfResult.gameObject.SetActive(true) ;
        CheckSelfData();
        gprsData.gameObject.SetActive(false);
        Data450M.gameObject.SetActive(false);
        checkResult.gameObject.SetActive(false);

    }
    /// <summary>
    /// 自检 子内容
    /// </summary>
    private void CheckSelfData()
    {
        // isright is recomputed on every full check, so the marks follow the links as they are
        // now.
        IsLte();
        if (!isright)
        {
            // Child i of checkSelfResult, through its first child, holds the Text for item i+1.
            // Nine children, 0 to 8, are expected.
            checkSelfResult.GetChild(0).GetChild(0).GetComponent<Text>().text = "1、GSM-R 语音单元模块工作状态 (X)";
            checkSelfResult.GetChild(1).GetChild(0).GetComponent<Text>().text = "2、GSM-R 数据单元模块工作状态 (X)";
            checkSelfResult.GetChild(2).GetChild(0).GetComponent<Text>().text = "3、GPS单元    (X)";
            checkSelfResult.GetChild(3).GetChild(0).GetComponent<Text>().text = "4、车次号数据采集单元    (X)";
            checkSelfResult.GetChild(4).GetChild(0).GetComponent<Text>().text = "5、450M 功能模块    (X)";
            checkSelfResult.GetChild(5).GetChild(0).GetComponent<Text>().text = "6、800M 功能模块    (X)";
            checkSelfResult.GetChild(6).GetChild(0).GetComponent<Text>().text = "7、记录单元 (X)";
            checkSelfResult.GetChild(7).GetChild(0).GetComponent<Text>().text = "8、MMI 操作终端 (X)";
            checkSelfResult.GetChild(8).GetChild(0).GetComponent<Text>().text = "9、电 池  (X)";
        }
        else if (isright)
        {
            checkSelfResult.GetChild(0).GetChild(0).GetComponent<Text>().text = "1、GSM-R 语音单元模块工作状态 (√)";
            checkSelfResult.GetChild(1).GetChild(0).GetComponent<Text>().text = "2、GSM-R 数据单元模块工作状态 (√)";
            checkSelfResult.GetChild(2).GetChild(0).GetComponent<Text>().text = "3、GPS单元    (√)";
            checkSelfResult.GetChild(3).GetChild(0).GetComponent<Text>().text = "4、车次号数据采集单元    (√)";
            checkSelfResult.GetChild(4).GetChild(0).GetComponent<Text>().text = "5、450M 功能模块    (√)";
            checkSelfResult.GetChild(5).GetChild(0).GetComponent<Text>().text = "6、800M 功能模块    (√)";
            checkSelfResult.GetChild(6).GetChild(0).GetComponent<Text>().text = "7、记录单元 (√)";
            checkSelfResult.GetChild(7).GetChild(0).GetComponent<Text>().text = "8、MMI 操作终端     (√)";
            checkSelfResult.GetChild(8).GetChild(0).GetComponent<Text>().text = "9、电 池  (√)";
        }
    }
    public void IsLte()
    {
        // With no cabinets, the result is false. Only listCabinet[0] is ever compared.
        if (SingletonMonoBehaviour<VRController>.Instance.listCabinet.Count > 0)
        {
            for (int i = 0; i < SingletonMonoBehaviour<VRController>.Instance.listLanData.Count; i++)
            {
                // A link counts if it is of type Uu and either end's CabinetSN equals the first
                // cabinet's sNumber. The first such link returns true at once.
                if (SingletonMonoBehaviour<VRController>.Instance.listLanData[i].lanType == LanType.Uu)
                {
                    if (SingletonMonoBehaviour<VRController>.Instance.listLanData[i].c1Meta.CabinetSN == SingletonMonoBehaviour<VRController>.Instance.listCabinet[0].sNumber)
                    {
                        isright = true;
                        return;
                    }
                    else if (SingletonMonoBehaviour<VRController>.Instance.listLanData[i].c2Meta.CabinetSN == SingletonMonoBehaviour<VRController>.Instance.listCabinet[0].sNumber)
                    {
                        isright = true;
                        return;
                    }
                }
            }
            // Reached only when the whole list holds no Uu link touching that cabinet.
            isright = false;
        }
        else
        {
            isright = false;
        }
    }

    /// <summary>
    /// gprs
    /// </summary>
    public void GprsData()
    {
        gprsData.gameObject.SetActive(true);
        Data450M.gameObject.SetActive(false);
        checkResult.gameObject.SetActive(false);
        checkSelfResult.gameObject.SetActive(false);
    }
    /// <summary>
    /// 450M数据传输结果
    /// </summary>
    public void DataResult()
    {
        Data450M.gameObject.SetActive(true);
        gprsData.gameObject.SetActive(false);
        checkResult.gameObject.SetActive(false);
        checkSelfResult.gameObject.SetActive(false);
    }
    /// <summary>
    /// 返回自检界面
    /// </summary>
    public void ReturnCheckPanel()
    {
        // Reactivates the parent of checkSelfResult and hides all four views, so the container
        // stays empty until another button picks a view.
        checkSelfResult.parent.gameObject.SetActive(true);
        gprsData.gameObject.SetActive(false);
        checkResult.gameObject.SetActive(false);
        checkSelfResult.gameObject.SetActive(false);
        Data450M.gameObject.SetActive(false);
    }
    /// <summary>
    /// 打开检测IP
    /// </summary>
    public void OpenCheckIP()
    {
        // Child path 0/1 is the same IP view that CheckSelf hides.
        transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        checkIPNumber();
    }
    public void checkIPNumber()
    {
        // Unity's integer Random.Range excludes its upper bound, so the last two parts of each
        // address fall in 0 to 254. New values are drawn on every open.
        checkIp.GetComponent<Text>().text = "10.71."+UnityEngine.Random.Range (0,255)+"."+UnityEngine.Random.Range (0,255);
        checkIp2.GetComponent<Text>().text = "10.71."+UnityEngine.Random.Range (0,255)+"."+UnityEngine.Random.Range (0,255);
        checkIp3.GetComponent<Text>().text = "10.71."+UnityEngine.Random.Range (0,255)+"."+UnityEngine.Random.Range (0,255);

    }
    /// <summary>
    /// 自检的退出
    /// </summary>
    public void ExitCheck()
    {
        // Deactivates the whole panel, which also stops the per-frame time stamping in Update.
        this.gameObject.SetActive(false);
    }
    
}
