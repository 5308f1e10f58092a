using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 整流模块
/// </summary>
public class RectifierModule : MonoBehaviour
{
    /// <summary>
    /// Holds state only; Start and Update do nothing.
    /// </summary>
    public List<Transform> rectifierModule;  // 单体整流模块
    public monitorView monitorView;
    public int rectifierAmount; // 启用的整流模块的数量
    public bool eleIn; //是否有电进入

    // Use this for initialization
    void Start()
    {
		
	}

    // Update is called once per frame
    void Update()
    {

    }
}
