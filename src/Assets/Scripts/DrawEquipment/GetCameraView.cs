using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 已安装摄像头登记
/// </summary>
public class GetCameraView : MonoBehaviour
{
    public List<Transform> cam = new List<Transform>();
}
