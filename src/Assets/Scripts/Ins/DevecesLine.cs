/*
 * Every frame, removes entries whose objects have been destroyed from two lists of
 * MyCurveRenderer. A third list of transforms is read by FindPlugInAC, which counts the entries
 * that are plugged in and whose lightAC is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class DevecesLine : MonoBehaviour
{
    public List<MyCurveRenderer> line = new List<MyCurveRenderer>();
    public List<MyCurveRenderer> lineDev = new List<MyCurveRenderer>();
    public List<Transform> acLine = new List<Transform>();
    int n;
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if (lineDev.Count > 0)
        {
            for (int i = 0; i < lineDev.Count; i++)
            {
                // Unity's == reports a destroyed object as null. Remove takes out the first null,
                // which is the one at i because earlier nulls are already gone. Stepping i back
                // re-checks the element that moved into slot i.
                if (lineDev[i] == null)
                {
                    lineDev.Remove(lineDev[i]);
                    i--;
                }
            }
        }
        if (line.Count > 0)
        {
            for (int i = 0; i < line.Count; i++)
            {
                if (line[i] == null)
                {
                    line.Remove(line[i]);
                    i--;
                }
            }
        }
    }

    private void FindPlugInAC()
    {
        if (acLine.Count > 0)
        {
            for (int i = 0; i < acLine.Count; i++)
            {
                if (acLine[i].GetComponent<PlugView>().plugIn && acLine[i].GetComponent<lightAC>().isOpen)
                {
                    // n adds on across calls; nothing in this class sets it back to zero.
                    n++;
                }
            }
        }
    }
}
