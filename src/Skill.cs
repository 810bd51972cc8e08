// 技能：心法的一个技能位，由“技能·”物品学习（Knapsack.StudySkill）。
using System;

/// <summary>
/// 心法技能：由技能书学习，targetCount为-1时任何门派可学，否则为可学门派。
/// </summary>
[Serializable]
public class Skill
{
    public string nickName = string.Empty;
    public string introduce = string.Empty;
    public int targetCount = -1;
    public bool use;
    /// <summary>
    /// UpdateSkill appends (主) after the name of a learned skill whose main is true.
    /// </summary>
    public bool main;
}
