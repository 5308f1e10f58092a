/*
 * Serializable record of one plug: its serial, slot, parent, cable and current types, flow and
 * title. Clone and Fill both set portType from lanType.ToString() instead of copying it. Fill
 * keeps the existing title when the incoming title is null or empty, whereas Clone copies the
 * title as it is.
 */
using System;

[Serializable]
public class PlugData
{
    public string sNumber = string.Empty;
    public string layoutNumber = string.Empty;
    public string title;
    public string parentSN;
    public LanType lanType;
    public typeCurr type;
    public FlowType flowType;
    public string portType;

    public PlugData Clone()
    {
        return new PlugData()
        {
            sNumber = this.sNumber,
            layoutNumber = this.layoutNumber,
            parentSN = this.parentSN,
            lanType = this.lanType,
            type = this.type,
            flowType = this.flowType,
            title = this.title,
            portType = this.lanType.ToString(),
        };
    }
    public void Fill(PlugData value)
    {
        sNumber = value.sNumber;
        layoutNumber = value.layoutNumber;
        parentSN = value.parentSN;
        lanType = value.lanType;
        type = value.type;
        flowType = value.flowType;
        if (!string.IsNullOrEmpty(value.title))
        {
            title = value.title;
        }

        // Uses the lanType just copied, so portType always follows the incoming cable type.
        portType = lanType.ToString();
    }
}
