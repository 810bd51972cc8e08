/*
 * Holds a player's gear, gem sockets, heart levels and rebirth state, and CalculateBaseAttribute
 * rebuilds the derived stats from them in one pass. That pass zeroes the totals and sums each worn
 * equipment piece and its socketed gems through AddGems. It then spreads free points and scales
 * them by per-art coefficients read from the PlayerArt config. Rebirth bonuses, energy caps and
 * the GetCE combat rating follow, and the pass ends by refreshing the UI. Setholelist must run
 * first so that holelist lines up index for index with equipmentlist, and LearnHeart and
 * SetHeartMaxLevel adjust the Heart objects whose levels feed the multipliers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Collections.Generic;
using DG.Tweening;
public class BasePlayer : BaseRole
{
    public float price;
    public int vip = 0;
    public bool cardlv;//VIP卡状态
    public bool cardLV;
    public Rebirth artifact;
    public Rebirth artifact2;
    public string score;
    public int rank;
    public float eAttack;
    public float eDefence;
    public float eDodge;
    public float eHitrate;
    public float eHp;
    public float eCrit;
    public float eCritRisistance;
    public float maxExp = 13;
    /// <summary>
    /// Socket lists indexed like equipmentlist. It stays null until Setholelist builds it, and
    /// CalculateBaseAttribute reads it for any worn piece of level 30 or more.
    /// </summary>
    public List<List<Item>> holelist;

    //战斗文件的变量
    public float attackCD = 0.5f;
    public float findEnemy = 5f;

    public float doubleExp = 1;
    public float thirdExp = 1;
    public float speExp = 1;
    public float speGold = 1;
    public double fightspeed = 1.5;
    /// <summary>
    /// Nine Heart objects built with indexes 1 to 9. In this file hearts 1 to 6 scale gear and
    /// point stats, heart9 scales gem values in AddGems, and hearts 7 and 8 only count toward the
    /// energy totals.
    /// </summary>
    public Heart heart1 = new Heart(1);
    public Heart heart2 = new Heart(2);
    public Heart heart3 = new Heart(3);
    public Heart heart4 = new Heart(4);
    public Heart heart5 = new Heart(5);
    public Heart heart6 = new Heart(6);
    public Heart heart7 = new Heart(7);
    public Heart heart8 = new Heart(8);
    public Heart heart9 = new Heart(9);
    public Skill[] skill = new Skill[5];
    /// <summary>
    /// Thirteen slots but only twelve socket lists; gear in the last slot has no gem sockets.
    /// </summary>
    public Equipment[] equipmentlist ={
    new Equipment(),
    new Equipment(),
    new Equipment(),
    new Equipment(),
    new Equipment(),
    new Equipment(),    
    new Equipment(),
    new Equipment(),
    new Equipment(),
    new Equipment(),
    new Equipment(),
    new Equipment(),    
    new Equipment()
    };
    /// <summary>
    /// Each of the twelve socket lists starts with four empty Items. CalculateBaseAttribute reads
    /// indexes 0 to 3 directly, so each list needs at least four entries.
    /// </summary>
    public List<Item> E1hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E2hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E3hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E4hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E5hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E6hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E7hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E8hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E9hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E10hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E11hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
    public List<Item> E12hole = new List<Item>()
    { new Item(), new Item(), new Item(), new Item()
    };
   
    public void CalculateBaseAttribute()
    {
        // Rows are separated by '#' and columns by ','. Rows 1 to 6 hold the six arts'
        // coefficients and row 0 is never read. Only columns 10 to 16 are used below, so each row
        // needs at least 17 fields.
        string[] artRows = Resources.Load<TextAsset>("Config/PlayerArt").text.Split('#');
        string[] artRow = null;
        switch (this.art)
        {
            case Art.ShaoLin://少林
                artRow = artRows[1].Split(',');
                break;
            case Art.XingXiu://星宿
                artRow = artRows[2].Split(',');
                break;
            case Art.TianShan://天山
                artRow = artRows[3].Split(',');
                break;
            case Art.MingJiao://明教
                artRow = artRows[4].Split(',');
                break;
            case Art.MuRong://慕容
                artRow = artRows[5].Split(',');
                break;
            // GaiBang and any Art value not listed above read row 6.
            default://丐帮
                artRow = artRows[6].Split(',');
                break;
        }
        // Every total is reset before summing because the code below adds into these fields with
        // +=. Without the reset, a second call would double the gear and gem contributions.
        this.attack = 0;
        this.defence = 0.0f;
        this.dodge = 0.0f;
        this.hitRate = 0.0f;
        this.maxHp = 0.0f;
        this.crit = 0.0f;
        this.critRisistance = 0.0f;
        this.strongPoint = 0.0f;
        this.bodyPoint = 0.0f;
        this.healthPoint = 0.0f;
        this.staminaPoint = 0;
        this.baseAttack = 0.0f;
        this.baseDefence = 0.0f;
        this.baseDodge = 0.0f;
        this.baseHitrate = 0.0f;
        this.baseHp = 0.0f;
        this.baseCrit = 0;
        this.baseCritRisistance = 0;
        this.eAttack = 0.0f;
        this.eDefence = 0.0f;
        this.eDodge = 0.0f;
        this.eHitrate = 0.0f;
        this.eHp = 0.0f;
        this.eCrit = 0.0f;
        this.eCritRisistance = 0.0f;
        this.goldAttack = 0.0f;
        this.woodAttack = 0.0f;
        this.waterAttack = 0.0f;
        this.fireAttack = 0.0f;
        this.earthAttack = 0.0f;
        this.goldDefence = 0.0f;
        this.woodDefence = 0.0f;
        this.waterDefence = 0.0f;
        this.fireDefence = 0.0f;
        this.earthDefence = 0.0f;

        this.RegoldDefence = 0;
        this.RewoodDefence = 0;
        this.RewaterDefence = 0;
        this.RefireDefence = 0;
        this.ReearthDefence = 0;

        this.allPoint = 0;
        // critTime restarts at 1.5 and equipment adds to it. hpAbsorb restarts at 0 and later
        // scales maxHp.
        this.critTime = 1.5f;
        this.hpAbsorb = 0;
        for (int i = 0; i < this.equipmentlist.Length; i++)
        {
            Equipment temp = this.equipmentlist[i];
            // Empty slots, items without an id and unworn items (use false) contribute nothing.
            if (temp == null || String.IsNullOrEmpty(temp.id) || temp.use == false)
            {
                continue;
            }
            this.strongPoint += temp.strongPoint;
            this.healthPoint += temp.healthPoint;
            this.staminaPoint += temp.staminaPoint;
            this.bodyPoint += temp.bodyPoint;
            this.allPoint += temp.allPoint;
            // Intensify bonuses on attack, defence and hp are scaled by hearts 1, 2 and 3. For
            // example, heart1 at level 10 gives 1 + 10 × 0.005 = 1.05, so 200 intensifyAttack plus
            // 50 attack adds 210 + 50 = 260.
            this.eAttack += temp.intensifyAttack * (1 + heart1.currentLevel * 0.005f) + temp.attack;
            this.eDefence += temp.intensifyDefence * (1 + heart2.currentLevel * 0.01f) + temp.defence;
            this.eDodge += temp.intensifyDodge + temp.dodge;
            this.eHitrate += temp.intensifyHitrate + temp.hitRate;
            this.eHp += temp.intensifyHp * (1 + heart3.currentLevel * 0.005f) + temp.maxHp;
            this.eCrit += temp.intensifyCrit + temp.crit;
            this.eCritRisistance += temp.critRisistance;

            this.goldAttack += temp.goldAttack;
            this.woodAttack += temp.woodAttack;
            this.waterAttack += temp.waterAttack;
            this.fireAttack += temp.fireAttack;
            this.earthAttack += temp.earthAttack;
            this.goldDefence += temp.goldDefence;
            this.woodDefence += temp.woodDefence;
            this.waterDefence += temp.waterDefence;
            this.fireDefence += temp.fireDefence;
            this.earthDefence += temp.earthDefence;
            this.critTime += temp.critTime;
            this.hpAbsorb += temp.hpAbsorb;
            //30级以上的物品加宝石加成
            if (temp.level >= 30 && i < this.holelist.Count)
            {
                // Gems are applied before points are converted, so gems that add to point pools
                // such as strongPoint are later multiplied by the art coefficients. Flat attack,
                // defence and maxHp gems land in totals that the later += keeps.
                Item gemTemp = this.holelist[i][0];
                if (gemTemp != null && gemTemp.use == true)
                {
                    this.AddGems(gemTemp);
                }
                gemTemp = this.holelist[i][1];
                if (gemTemp != null && gemTemp.use == true)
                {
                    this.AddGems(gemTemp);
                }
                gemTemp = this.holelist[i][2];
                if (gemTemp != null && gemTemp.use == true)
                {
                    this.AddGems(gemTemp);
                }
                gemTemp = this.holelist[i][3];
                if (gemTemp != null && gemTemp.use == true)
                {
                    this.AddGems(gemTemp);
                }
            }
        }

        // Rebirth is used by its integer value. Above 1 it adds 384 free points, above 0 it
        // applies art multipliers, and above 2 it adds flat elemental values.
        int rbCount = (int)this.rb;
        //二转以上增加属性点
        if (rbCount > 1)
        {
            this.allPoint += 384;
        }
        // Each answerScore unit adds 10 points on top of the equipment allPoint, and the sum then
        // goes into all four point pools. For example, rbCount 2 with answerScore 3 gives 384 + 30
        // = 414 extra to each pool.
        this.allPoint += this.answerScore * 10;
        this.strongPoint += this.allPoint;
        this.healthPoint += this.allPoint;
        this.staminaPoint += this.allPoint;
        this.bodyPoint += this.allPoint;

        // Base stats are point pools times the art's column, with InvariantCulture keeping '.' as
        // the decimal separator on any device locale. For example, a column 10 value of 2.5, 1000
        // strongPoint and heart4 at level 20 give 1.2 × 2.5 × 1000 = 3000 baseAttack. Hitrate,
        // dodge, crit and crit resistance all come from bodyPoint with no heart scaling.
        this.baseAttack = (1 + heart4.currentLevel * 0.01f) * float.Parse(artRow[10], CultureInfo.InvariantCulture) * this.strongPoint;
        this.baseHp = (1 + heart6.currentLevel * 0.01f) * float.Parse(artRow[12], CultureInfo.InvariantCulture) * this.healthPoint;
        this.baseDefence = (1 + heart5.currentLevel * 0.01f) * float.Parse(artRow[11], CultureInfo.InvariantCulture) * this.staminaPoint;
        this.baseHitrate = float.Parse(artRow[13], CultureInfo.InvariantCulture) * this.bodyPoint;
        this.baseDodge = float.Parse(artRow[14], CultureInfo.InvariantCulture) * this.bodyPoint;
        this.baseCrit = float.Parse(artRow[15], CultureInfo.InvariantCulture) * this.bodyPoint;
        this.baseCritRisistance = float.Parse(artRow[16], CultureInfo.InvariantCulture) * this.bodyPoint;

        // += keeps the flat attack, defence, hp, hitrate, crit and dodge already added by AddGems.
        this.attack += this.eAttack + this.baseAttack;
        this.defence += this.eDefence + this.baseDefence;
        this.dodge += this.eDodge + this.baseDodge;
        this.hitRate += this.eHitrate + this.baseHitrate;
        this.maxHp += this.eHp + this.baseHp;
        this.crit += this.eCrit + this.baseCrit;
        this.critRisistance += this.eCritRisistance + this.baseCritRisistance;

        // First-rebirth multipliers apply to totals that already include gear and gems.
        if (rbCount > 0)
        {
            // For example, XingXiu with attack 10000 becomes 10700. The default branch leaves
            // stats untouched.
            switch (this.art)
            {
                case Art.ShaoLin://少林
                    this.hitRate *= 1.05f;
                    this.crit *= 1.05f;
                    break;
                case Art.XingXiu://星宿
                    this.attack *= 1.07f;
                    this.defence *= 1.07f;
                    this.maxHp *= 1.07f;
                    break;
                case Art.TianShan://天山
                    this.attack *= 1.07f;
                    this.crit *= 1.05f;
                    break;
                case Art.MingJiao://明教
                    this.defence *= 1.105f;
                    this.maxHp *= 1.105f;
                    break;
                case Art.MuRong://慕容
                    this.hitRate *= 1.04f;
                    this.dodge *= 1.04f;
                    this.crit *= 1.035f;
                    break;
                case Art.GaiBang://丐帮
                    this.dodge *= 1.02f;
                    this.attack *= 1.02f;
                    this.defence *= 1.02f;
                    this.maxHp *= 1.02f;
                    this.hitRate *= 1.02f;
                    this.crit *= 1.02f;
                    break;
                default:
			break;
            }
        }
        // When rbCount exceeds 2, the art's own element gets flat attack and defence, while
        // GaiBang instead gets smaller amounts in all five elements.
        if (rbCount > 2)
        {
            switch (this.art)
            {
                case Art.ShaoLin://少林
                    this.goldAttack += 5000;
                    this.goldDefence += 2316;
                    break;
                case Art.XingXiu://星宿
                    this.woodAttack += 5000;
                    this.woodDefence += 2316;
                    break;
                case Art.TianShan://天山
                    this.waterAttack += 5000;
                    this.waterDefence += 2316;
                    break;
                case Art.MingJiao://明教
                    this.fireAttack += 5000;
                    this.fireDefence += 2316;
                    break;
                case Art.MuRong://慕容
                    this.earthAttack += 5000;
                    this.earthDefence += 2316;
                    break;
                case Art.GaiBang://丐帮
                    this.goldAttack += 1600;
                    this.woodAttack += 1600;
                    this.waterAttack += 1600;
                    this.fireAttack += 1600;
                    this.earthAttack += 1600;
                    this.goldDefence += 500;
                    this.woodDefence += 500;
                    this.waterDefence += 500;
                    this.fireDefence += 500;
                    this.earthDefence += 500;
                    break;
                default:
			break;
            }
        }
        // Sums hearts 1 to 8, leaving heart9 out. For example, a total level of 20 gives maxenergy
        // 86400.23 + 6016.8 = 92417.03 and excessenergy 1 + 20 × 0.005960784 ≈ 1.1192.
        float heartcount = this.heart1.currentLevel + this.heart2.currentLevel + this.heart3.currentLevel + this.heart4.currentLevel +
            this.heart5.currentLevel + this.heart6.currentLevel + this.heart7.currentLevel + this.heart8.currentLevel;
        this.maxenergy = 86400.23f + 300.84f * heartcount;
        this.excessenergy = 1 + heartcount * 0.005960784f;
        //调用计算战力方法
        this.GetCE();
        // GetCE has already run, so the rating uses maxHp without hpAbsorb. hp is then refilled to
        // the scaled maximum; for example, 10000 maxHp with hpAbsorb 0.1 becomes 11000.
        this.maxHp *= 1 + this.hpAbsorb;
        this.hp = this.maxHp;

        // Both refreshes go through UIManager.manager, which must be set whenever this method
        // runs.
        UIManager.manager.UpdateTopUI(false, false);
        UIManager.manager.UpdatePlayerInformation(false);
    }
    
	/// <summary>
	/// Combat rating as a fixed weighted sum of the current totals, so it reflects gear only after
	/// CalculateBaseAttribute has rebuilt them. Crit weighs 33.33 per point, so crit 30 alone
	/// contributes 999.9.
	/// </summary>
	private void GetCE ()
	{
		this.ce = this.maxHp * 0.05f + this.healthPoint * 2.22f + this.bodyPoint * 5f + this.strongPoint * 2.22f + this.staminaPoint * 2.22f + this.attack * 0.27f + this.defence * 0.27f + this.goldAttack * 2.22f + this.woodAttack * 2.22f + this.waterAttack * 2.22f + this.fireAttack * 2.22f + this.earthAttack * 2.22f + this.goldDefence * 3.04f + this.woodDefence * 3.04f + this.waterDefence * 3.04f + this.fireDefence * 3.04f + this.earthDefence * 3.04f + this.hitRate * 0.25f + this.crit * 33.33f + this.dodge * 0.74f + this.RegoldDefence * 1.74f + this.RewoodDefence * 1.74f + this.RewaterDefence * 1.74f + this.RefireDefence * 1.74f + this.ReearthDefence * 1.74f;
	}

    /// <summary>
    /// Adds the gem's hole1 value, times ratio, to the stat whose name tag appears in gem.nickName.
    /// The checks run in order and the first match wins; a name matching none adds nothing.
    /// </summary>
    private void AddGems(Item gem)
    {
        float ratio = 1;
        // The multiplier is read through StartBattle.player's heart9 and applies only once that
        // heart is learned. For example, level 20 gives 1.2, so a hole1 of 100 adds 120.
        if (StartBattle.player.heart9.use == true)
        {
            ratio = 1 + StartBattle.player.heart9.currentLevel * 0.01f;
        }
        if (gem.nickName.Contains("生命宝石") == true)
        {
            this.maxHp += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("体力宝石") == true)
        {
            this.healthPoint += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("身法宝石") == true)
        {
            this.bodyPoint += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("力量宝石") == true)
        {
            this.strongPoint += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("耐力宝石") == true)
        {
            this.staminaPoint += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("攻击宝石") == true)
        {
            this.attack += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("防御宝石") == true)
        {
            this.defence += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("金攻石") == true)
        {
            this.goldAttack += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("木攻石") == true)
        {
            this.woodAttack += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("水攻石") == true)
        {
            this.waterAttack += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("火攻石") == true)
        {
            this.fireAttack += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("土攻石") == true)
        {
            this.earthAttack += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("金防石") == true)
        {
            this.goldDefence += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("木防石") == true)
        {
            this.woodDefence += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("水防石") == true)
        {
            this.waterDefence += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("火防石") == true)
        {
            this.fireDefence += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("土防石") == true)
        {
            this.earthDefence += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("金晶石") == true)
        {
            // 晶石 gems carry two values: hole1 goes to elemental attack and hole2 to the matching
            // Re*Defence field.
            this.goldAttack += gem.hole1 * ratio;
            this.RegoldDefence += gem.hole2 * ratio;
        }
        else if (gem.nickName.Contains("木晶石") == true)
        {
            this.woodAttack += gem.hole1 * ratio;
            this.RewoodDefence += gem.hole2 * ratio;
        }
        else if (gem.nickName.Contains("水晶石") == true)
        {
            this.waterAttack += gem.hole1 * ratio;
            this.RewaterDefence += gem.hole2 * ratio;
        }
        else if (gem.nickName.Contains("火晶石") == true)
        {
            this.fireAttack += gem.hole1 * ratio;
            this.RefireDefence += gem.hole2 * ratio;
        }
        else if (gem.nickName.Contains("土晶石") == true)
        {
            this.earthAttack += gem.hole1 * ratio;
            this.ReearthDefence += gem.hole2 * ratio;
        }
        else if (gem.nickName.Contains("命中宝石") == true)
        {
            this.hitRate += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("暴击宝石") == true)
        {
            this.crit += gem.hole1 * ratio;
        }
        else if (gem.nickName.Contains("闪避宝石") == true)
        {
            this.dodge += gem.hole1 * ratio;
        }
    }

    /// <summary>
    /// The level gate is checked before the already-learned check, and each failure shows a tip and
    /// returns false. With check true it only validates, returning true without marking the heart
    /// learned, so a caller can test first and learn later.
    /// </summary>
    public bool LearnHeart(Heart heart, bool check = false)
    {
        if (this.level < heart.learnLevel)
        {
            HelloBmob.manager.ShowTip("需要" + heart.learnLevel + "级才能学习", false);
            return false;
        }
        if (heart.use == true)
        {
            HelloBmob.manager.ShowTip("你已经学会了此心法无需再学习", false);
            return false;
        }
        if (check == false)
        {
            heart.use = true;
        }
        return true;
    }

	/// <summary>
	/// Adds the twelve E#hole lists themselves in order, so holelist[i] pairs with
	/// equipmentlist[i]. Edits through either reference reach the same list, and calling this again
	/// replaces only the outer list.
	/// </summary>
	public void Setholelist ()
	{
		this.holelist = new List<List<Item>> ();
		this.holelist.Add (this.E1hole);
		this.holelist.Add (this.E2hole);
		this.holelist.Add (this.E3hole);
		this.holelist.Add (this.E4hole);
		this.holelist.Add (this.E5hole);
		this.holelist.Add (this.E6hole);
		this.holelist.Add (this.E7hole);
		this.holelist.Add (this.E8hole);
		this.holelist.Add (this.E9hole);
		this.holelist.Add (this.E10hole);
		this.holelist.Add (this.E11hole);
		this.holelist.Add (this.E12hole);
	}

	/// <summary>
	/// Applies one cap to all nine hearts, heart9 included, and leaves current levels untouched.
	/// </summary>
	public void SetHeartMaxLevel (int hmlv)
	{
		this.heart1.maxLevel = hmlv;
		this.heart2.maxLevel = hmlv;
		this.heart3.maxLevel = hmlv;
		this.heart4.maxLevel = hmlv;
		this.heart5.maxLevel = hmlv;
		this.heart6.maxLevel = hmlv;
		this.heart7.maxLevel = hmlv;
		this.heart8.maxLevel = hmlv;
		this.heart9.maxLevel = hmlv;
	}
}
