/*
 * Highlights the network cables attached to a port and later restores them, working on the cable
 * list held by VRController. Each cable needs a LanView and a first child with a MeshRenderer,
 * whose material emission is what gets edited.
 */
using UnityEngine;

public class Line : SingletonMonoBehaviour<Line>
{
    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 查找线路
    /// </summary>
    public void FindLine(Transform port)
    {
        // Cables with either end on this port get a plain green emission. Every other cable gets
        // white emission textured with its own main texture, so calling again with another port
        // moves the highlight.
        SingletonMonoBehaviour<VRController>.Instance.listLanView.ForEach(ele =>
        {
            //当网线的C1端口的Lanview组件获得port的Plugview组件
            if (ele.GetComponent<LanView>().c1 == port.GetComponent<PlugView>())
            {
                // Renderer.material gives this renderer its own material instance, so the colour
                // change does not spread to other cables sharing the asset.
                ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.green);
                ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", null);
            }
            else if (ele.GetComponent<LanView>().c2 == port.GetComponent<PlugView>())
            {
                ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.green);
                ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", null);
            }
            else
            {
                ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
                ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);
            }
        });
    }

    /// <summary>
    /// Applies FindLine's non-matching branch to every cable, which undoes any highlight.
    /// </summary>
    public void ResetMat()
    {
        SingletonMonoBehaviour<VRController>.Instance.listLanView.ForEach(ele =>
        {
            ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
            ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", ele.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);
        });
    }
}
