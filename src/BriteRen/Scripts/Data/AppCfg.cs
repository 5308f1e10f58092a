using System;

/// <summary>
/// IxvolorCloudLinkVR_${VerNum}.cfg
/// 规则格式
// <Server>:XXX</Server>
// <Port>:XXX</Port>
// <VRExePath>:XXX</VRExePath>
// <VRExeCfgPath>XXX</VRExeCfgPath>
// <VRUserCfgPath>XXX</VRUserCfgPath>
/// </summary>
[Serializable]
public class AppCfg
{
    /// <summary>
    /// 服务地址
    /// </summary>
    public string Server;
    /// <summary>
    /// Port is stored as text, as it is read from the config tags above.
    /// </summary>
    public string Port;
    public string VRExePath;
    public string VRExeCfgPath;
    public string VRUserCfgPath;
}
