using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 安全事故记录：每次事故记下“类型+设备名”和出事的设备
/// </summary>
public class Accident : SingletonMonoBehaviour<Accident>
{
    public List<string> listAccident = new List<string>();
    public List<Transform> currBuild = new List<Transform>();
    /// <summary>
    /// 最近一次事故类型：触电/短路/欠压
    /// </summary>
    public string accident;
    /// <summary>
    /// 仪表/事故视图是否打开
    /// </summary>
    public bool isOpen;
}
