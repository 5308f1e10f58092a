using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 铁轨脚本
/// </summary>
public class RailThrone : MonoBehaviour
{
    public Transform rail;
    /// <summary>
    /// 默认是正常的吗
    /// </summary>
    public bool isnormal;
    float time;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // Every 10 seconds of accumulated time, one tilt starts. It lasts 5 seconds, so two tilts
        // never overlap.
        if (time > 10)
        {
            StartCoroutine(throne());
            time = 0;
        }

    }
    /// <summary>
    /// 转动设备颠簸效果
    /// </summary>
    public IEnumerator throne()
    {
        isnormal = false;
        rail.transform.Rotate(0, 19, 0);
        yield return new WaitForSeconds(5);
        ReturnState();
    }
    /// <summary>
    /// 回归铁轨的原来状态
    /// </summary>
    public void ReturnState()
    {
        // This resets to zero world rotation, not to the rotation the rail had before the tilt.
        rail.transform.rotation = Quaternion.Euler(0, 0, 0);
        isnormal = true;
    }
}
