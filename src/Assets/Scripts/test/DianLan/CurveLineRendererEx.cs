/*
 * Extension methods that give a cable line's MeshRenderer the material that
 * VRController.Instance.GetLanMaterialBy picks for the cable type and one plug or both.
 */
using UnityEngine;

public static class CurveLineRendererEx
{
    public static void SetMaterial0(this CurveLineRenderer line, LanType lanType, PlugView c1)
    {
        line.GetComponent<MeshRenderer>().material = VRController.Instance.GetLanMaterialBy(lanType, c1);
    }

    public static void SetMaterial0(this CurveLineRenderer line, LanType lanType, PlugView c1, PlugView c2)
    {
        line.GetComponent<MeshRenderer>().material = VRController.Instance.GetLanMaterialBy(lanType, c1, c2);
    }
}
