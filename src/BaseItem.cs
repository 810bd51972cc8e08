/*
 * Holds an item's data as public fields, with no methods, so the code that uses an item reads and
 * writes these values directly. level, count and the four percent fields start at 1, and nickName
 * starts at a placeholder text. Every other field keeps its C# default.
 */
using UnityEngine;

//道具每次升级的概率 * Growth
public class BaseItem
{
    /// <summary>
    /// Only boss has an initializer, and it is the same as the default, so all three fields start
    /// false.
    /// </summary>
    public bool use, lockItem, boss = false;
    public string id = string.Empty, type = string.Empty, nickName = "空", oldName = string.Empty;
    public float level = 1, bigtype, madeType, ce, quality;
    public float attack,
    hitRate,
    crit,
    critRisistance,
    defence,
    maxHp,
    dodge,
    strongPoint,
    healthPoint,
    staminaPoint,
    bodyPoint,
    allPoint,
    critTime,
    hpAbsorb,
    hpReply,
    luck,
    strengthenCount,
    finalHit,
    reduceHit,
    goldAttack,
    goldDefence,
    woodAttack,
    woodDefence,
    waterAttack,
    waterDefence,
    fireAttack,
    fireDefence,
    earthAttack,
    earthDefence,
    RegoldDefence,
    RewoodDefence,
    RewaterDefence,
    RefireDefence,
    ReearthDefence;
    public float baseAttack, baseDefence, baseDodge, baseHitrate, baseHp, baseCrit, baseCritRisistance;
    public string introduce = string.Empty;
    public float count = 1;
    /// <summary>
    /// These four start at 1 instead of the float default of 0.
    /// </summary>
    public float attackPercent = 1, defencePercent = 1, hpPercent = 1, hitratePercent = 1;
    public float intensifyLevel;
    public float intensifyAttack;
    public float intensifyDefence;
    public float intensifyDodge;
    public float intensifyHitrate;
    public float intensifyHp;
    public float intensifyCrit;
    public float inscription;
}
