// SKELETON: replaced by the issue-5 work.
using System;

[Serializable]
public class Heart
{
    public string nickName;
    public float learnLevel;
    public float currentLevel;
    public int maxLevel;
    public bool use;
    public Skill skill1, skill2, skill3, skill4;
    public Heart(int id) { }
    public void UpdateSkill() { throw new NotImplementedException(); }
}
