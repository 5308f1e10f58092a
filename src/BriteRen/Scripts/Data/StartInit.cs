using System;

/// <summary>
/// 重置ID协议
/// </summary>
[Serializable]
public class StartInit
{
    /// <summary>
    /// The message carries only this tag.
    /// </summary>
    public string dataType = "resetCountId";
}
