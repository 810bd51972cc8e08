// 云存档次数CloudCount，以JSON存放在玩家账号的readCloud里。
using System;

/// <summary>
/// 云存档次数，存放在玩家账号的readCloud里：每周可存档20次、读档3次，周一重置。
/// </summary>
[Serializable]
public class CloudCount
{
    public bool clear;
    public int currentSave;
    /// <summary>
    /// The initializers give a new object 20 saves and 3 downloads, with both used counts at zero.
    /// </summary>
    public int maxSave = 20;
    public int currentDownLoad;
    public int maxDownLoad = 3;
}
