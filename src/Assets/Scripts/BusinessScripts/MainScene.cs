/*
 * Registers MainScene as the current map scene with the VRController singleton on start.
 */
using UnityEngine;

public class MainScene : MonoBehaviour
{
    /// <summary>
    /// 主场景是 Main场景
    /// </summary>
    public MapScene currMapScene = MapScene.MainScene;
    void Start()
    {
        SingletonMonoBehaviour<VRController>.Instance.currMapScene = currMapScene;
    }
    void Update()
    {
       
    }
}
