/*
 * Puts a spark effect on both end ports of each cable in a list of MyCurveRenderer entries, and
 * switches it off again. UnderVoltage runs OpenPowerSouceSpark and then
 * OpenPowerSourceLineCabinetSpark. Each end port's first child is treated as its spark: it is
 * created from the spark prefab on first use and re-enabled afterwards, and CloseSpark disables
 * it. Entries need a LanView with both c1 and c2 set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 端口闪烁
/// </summary>
public class PortSpark : MonoBehaviour
{
    public Transform spark; //闪烁
    Transform powrSource;   //电源
    public List<MyCurveRenderer> line = new List<MyCurveRenderer>(); //线段

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UnderVoltage()
    {
        OpenPowerSouceSpark(); //电源闪烁
        OpenPowerSourceLineCabinetSpark();  //线路闪烁
    }

    /// <summary>
    /// 电源闪烁
    /// </summary>
    public void OpenPowerSouceSpark()
    {
        for (int i = 0; i < line.Count; i++)
        {
            // An entry whose power-end and source-end PlugView titles differ records the source
            // end's parent. The loop keeps going, so powrSource ends as the parent from the last
            // such entry.
            if (line[i].tranPow.GetComponent<PlugView>().data.title != line[i].tranSou.GetComponent<PlugView>().data.title)
            {
                powrSource = line[i].tranSou.parent;    //电源
                for (int j = i; j < line.Count; j++)
                {
                    if (line[j].tranSou.parent == powrSource)
                    {

                    }
                }
            }
        }
    }

    /// <summary>
    /// 线路闪烁
    /// </summary>
    public void OpenPowerSourceLineCabinetSpark()
    {
        //c1端口的闪烁
        for (int i = 0; i <= line.Count - 1; i++)
        {
            // Sparks are placed only while the list holds one to three entries; with four or more
            // nothing is added or shown. Destroyed Unity objects compare equal to null and are
            // skipped.
            if (line[i] != null && line.Count > 0 && line.Count < 4)
            {
                // A port with no children gets a new spark. Otherwise its first child is assumed
                // to be the spark, so if the port already holds some other child, only that child
                // is enabled.
                if (line[i].GetComponent<LanView>().c1.transform.childCount == 0)
                {
                    Transform C1 = Instantiate(spark);
                    // Parenting keeps the world position, so the local position is zeroed next to
                    // sit the spark on the port.
                    C1.parent = line[i].GetComponent<LanView>().c1.transform;
                    C1.localPosition = new Vector3(0, 0, 0);
                }
                else if (line[i].GetComponent<LanView>().c1.transform.childCount != 0)
                {
                    line[i].GetComponent<LanView>().c1.transform.GetChild(0).gameObject.SetActive(true);
                }
            }

            // Destroyed entries are dropped after the spark step, and stepping i back makes the
            // loop visit the item that shifted into this slot. For example, in [A, null, B] the
            // removal at index 1 moves B to index 1, which is visited next.
            if (line[i] == null)
            {
                line.Remove(line[i]);
                i--;
            }
        }

        //c2端口的闪烁
        for (int i = 0; i <= line.Count - 1; i++)
        {
            if (line[i] != null && line.Count > 0 && line.Count < 4)
            {
                if (line[i].GetComponent<LanView>().c2.transform.childCount == 0)
                {
                    Transform C2 = Instantiate(spark);
                    C2.parent = line[i].GetComponent<LanView>().c2.transform;
                    C2.localPosition = new Vector3(0, 0, 0);
                }
                else if (line[i].GetComponent<LanView>().c2.transform.childCount != 0)
                {
                    line[i].GetComponent<LanView>().c2.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            if (line[i] == null)
            {
                line.Remove(line[i]);
                i--;
            }
        }

    }

    /// <summary>
    /// 关闭闪烁
    /// </summary>
    public void CloseSpark()
    {
        //关闭c1端口的闪烁
        for (int i = 0; i <= line.Count - 1; i++)
        {
            // Uses the same one-to-three guard, so sparks on a list that has grown to four stay
            // showing. Null entries are skipped here but not removed.
            if (line[i] != null && line.Count > 0 && line.Count < 4 && line[i].GetComponent<LanView>().c1.transform.childCount != 0)
            {
                line[i].GetComponent<LanView>().c1.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        //关闭c2端口的闪烁
        for (int i = 0; i <= line.Count - 1; i++)
        {
            if (line[i] != null && line.Count > 0 && line.Count < 4 && line[i].GetComponent<LanView>().c2.transform.childCount != 0)
            {
                line[i].GetComponent<LanView>().c2.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

}
