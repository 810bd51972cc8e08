// 心法：九本内功，由“心法·”物品学习（BasePlayer.LearnHeart），每本带四个技能位。
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 心法 1-9 依次为天机卷、玄心卷、秋水卷、逍遥卷、离殇卷、大雅卷、七星卷、阴阳卷、战神图录。
/// 天机卷加入门派（10 级）时学会，玄心卷和逍遥卷是一转（59 级）、二转（89 级）的心法，其余的学习等级为序号乘十。
/// </summary>
[Serializable]
public class Heart
{
    /// <summary>
    /// Set by the constructor from names, so id 1 gives 天机卷 and id 9 gives 战神图录.
    /// </summary>
    public string nickName;
    public float learnLevel;
    public float currentLevel;
    public int maxLevel = 100;
    public bool use;
    public Skill skill1 = new Skill();
    public Skill skill2 = new Skill();
    public Skill skill3 = new Skill();
    public Skill skill4 = new Skill();

    /// <summary>
    /// names and learnLevels are parallel arrays read at index id - 1, so they must keep the same
    /// order and length; for example, id 4 reads 逍遥卷 and learn level 89.
    /// </summary>
    static readonly string[] names = { "天机卷", "玄心卷", "秋水卷", "逍遥卷", "离殇卷", "大雅卷", "七星卷", "阴阳卷", "战神图录" };
    static readonly int[] learnLevels = { 10, 59, 30, 89, 50, 60, 70, 80, 90 };

    /// <summary>
    /// id must be from 1 to 9. An id of 0 or 10 indexes past the tables and throws
    /// IndexOutOfRangeException before any field is set.
    /// </summary>
    public Heart(int id)
    {
        nickName = names[id - 1];
        learnLevel = learnLevels[id - 1];
        // The four slot names are built from the heart name, for example 天机卷·第一式 for slot one of
        // id 1.
        skill1.nickName = nickName + "·第一式";
        skill2.nickName = nickName + "·第二式";
        skill3.nickName = nickName + "·第三式";
        skill4.nickName = nickName + "·第四式";
    }

    /// <summary>
    /// 刷新角色的技能页：Role/Skill/State 写出已学心法的等级和学会的技能，以及出战的五个技能。
    /// </summary>
    public void UpdateSkill()
    {
        // This reads StartBattle.player, so the player must be set first (UIManager.Start does
        // this). Each of heart1 to heart9 must be non-null, or heart.use throws
        // NullReferenceException.
        Player player = StartBattle.player;
        string text = string.Empty;
        foreach (Heart heart in new[] { player.heart1, player.heart2, player.heart3, player.heart4, player.heart5, player.heart6, player.heart7, player.heart8, player.heart9 })
        {
            if (!heart.use) continue;
            // A heart at level 35 is written as "秋水卷 35/100级". Only hearts with use set are
            // listed, and under each one only its skills with use set.
            text += heart.nickName + " " + heart.currentLevel + "/" + heart.maxLevel + "级\n";
            foreach (Skill skill in new[] { heart.skill1, heart.skill2, heart.skill3, heart.skill4 })
            {
                if (skill.use) text += "  " + skill.nickName + (skill.main ? "(主)" : string.Empty) + "\n";
            }
        }
        text += "出战技能:";
        // A null slot in player.skill is shown as 空, so empty slots still keep their place in the
        // line.
        foreach (Skill skill in player.skill)
        {
            text += " " + (skill == null ? "空" : skill.nickName);
        }
        // The target is found through UIManager.manager.tran, so UIManager.Awake must have run
        // before this.
        UIManager.manager.tran.Find("Role/Skill/State").GetComponent<Text>().text = text;
    }
}
