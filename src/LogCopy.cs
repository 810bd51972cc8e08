// 副本记录LogCopy：每张地图或副本的次数与层数。
using System;

/// <summary>
/// 副本记录：地图编号、类型（2副本 3秘境 4BOSS）、今日已用与上限次数，无尽塔记录最高层数。
/// </summary>
[Serializable]
public class LogCopy
{
    public string id;
    public int maptype;
    public int alreadyCount;
    public int limitCount;
    public int maxFloor;
    public string birthtime;
}
