// 每日日志BuyLog：一次签到一条，记录当天的收支与使用统计。
using System;
using System.Collections.Generic;

/// <summary>
/// 每日日志：一次签到开始一条新记录，只做累加统计。物品名称和数量是共用下标的两组列表。
/// </summary>
[Serializable]
public class BuyLog
{
    /// <summary>
    /// Each counter starts at zero for a new day's record and is only ever added to, so a day's
    /// total is the sum of every change logged since check-in.
    /// </summary>
    public int cdk, yblog, killboss, killdodge, level, exp, reduceexp, energy, reduceenergy;
    public float addyb, reduceyb, cyb;
    public long gold, reducegold;
    public double buyshopyb;
    /// <summary>
    /// One counter per top-up amount, counting how many times that amount was logged that day.
    /// </summary>
    public int yb50, yb100, yb200, yb500, yb502, yb1000, yb5000, yb9999, yb10000, yb10001, yb500000, yb1000000;
    public int level1food, level2food, level3food, level4food, level5food, level6food, level7food, level8food, level9food, level10food, level11food;
    public int usecopy, useboss, usesecret;
    /// <summary>
    /// Add a name and its count in the same step, and remove them together, or the two lists stop
    /// lining up by index.
    /// </summary>
    public List<string> getarticle = new List<string>();
    public List<float> getarticlecount = new List<float>();
    public List<string> usearticle = new List<string>();
    public List<float> usearticlecount = new List<float>();
}
