using UnityEngine;

public class lightOff : MonoBehaviour
{

    /// <summary>
    /// For source ports, clampmeter reads the RectifierModule from this cabinet.
    /// </summary>
    public Transform powerCabinet;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 改变灯的颜色
    /// </summary>
    public void ChangeColorTo()
    {

    }
}
