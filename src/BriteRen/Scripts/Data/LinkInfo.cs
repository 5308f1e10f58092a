/*
 * Serializable message pairing an id with link data, tagged lineInfo.
 */
using System;

/// <summary>
/// 链路信息
/// </summary>
[Serializable]
public class LinkInfo
{
    public int id;
    public LansDataVo metaData;
    public string dataType = "lineInfo";
}
