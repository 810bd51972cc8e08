/*
 * Role state that BasePlayer inherits, plus the serializable log, reward and item records it
 * carries. Each Strengthen method asks TagName for a ratio tied to a MonsterStrength, which also
 * appends a tag to nickName. It then multiplies one stat, and usually exp, by that ratio.
 * GetSignTime reads the last sign entry from log and decrypts it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseRole : BaseItem
{
	public float notAttack;
	public float gold;
	public float friendValue;
	public float justice;
	public float exp;
	public float hp;
	public int iconpath;
	public float title;
	public Art art;
	public string artstr;
	public string address;
	public string currentMonsterID;
	public bool sex;
	public float grade;
	public string office;
	public string gang;
	public float officeLevel;
	public string artAttribute;
	public float YB;
	public float MB;
	public double vipscore;
	public int creat;
	public LogSetting log;
	public List<LogCopy> logCopy;
	public List<LogCopy> bossCopy;
	public List<LogCopy> secretCopy;
	public List<LogCopy> logcollection;
	public List<BuyLog> bl;
	public float energy;
	public float maxenergy;
	public float excessenergy;
	public float maxRoundNum;
	public List<string> reward;
	public float killcount;
	public float killbosscount;
	public float pvpScore;
	public float answerScore;
	public float endlessScore;
	public string magicevent;
	public Rebirth rb;
	/// <summary>
	/// Maps art to a single-character element label. There is no default, so an unlisted Art value
	/// leaves artAttribute as it was.
	/// </summary>
	public void GetMainAttribute ()
	{
		switch (this.art) {
		case Art.ShaoLin:
			this.artAttribute = "金";
			break;

		case Art.XingXiu:
			this.artAttribute = "木";
			break;

		case Art.TianShan:
			this.artAttribute = "水";
			break;

		case Art.MingJiao:
			this.artAttribute = "火";
			break;

		case Art.MuRong:
			this.artAttribute = "土";
			break;

		case Art.GaiBang:
			this.artAttribute = "全";
			break;
		}
	}
	 
	/// <summary>
	/// Returns "+N" only when strengthenCount is 2 or more, so 3 gives "+3" while 0 or 1 yields an
	/// empty string.
	/// </summary>
	public  string GetStrengthenCount(){
		string text  = String.Empty;
		if(this.strengthenCount >=2){
			text="+"+this.strengthenCount.ToString("");
		}
		return text;
	}
	/// <summary>
	/// Calls compound: each one appends another tag and multiplies again. For example, Normal
	/// attack then Normal defence leaves exp at 1.2 × 1.2 = 1.44 times; with addexp false, exp
	/// stays unchanged.
	/// </summary>
	public void StrengthenAttack (MonsterStrength ms, bool addexp = true)
	{
		float ratio = this.TagName (ms, "攻");
		this.attack *= ratio;
		this.exp *= addexp ? ratio : 1;
	}

	public void StrengthenDefence (MonsterStrength ms, bool addexp = true)
	{
		float ratio = this.TagName (ms, "防");
		this.defence *= ratio;
		this.exp *= addexp ? ratio : 1;
	}

	public void StrengthenHp (MonsterStrength ms, bool addexp = true)
	{
		float ratio = this.TagName (ms, "体");
		this.maxHp *= ratio;
		// hp is refilled to the new maxHp so the strengthened role starts at full health.
		this.hp = this.maxHp;
		this.exp *= addexp ? ratio : 1;
	}

	public void StrengthenGold (MonsterStrength ms, bool addexp = true)
	{
		float ratio = this.TagName (ms, "金");
		this.gold *= ratio;
		this.exp *= addexp ? ratio : 1;
	}

	public void StrengthenExp (MonsterStrength ms)
	{
		// Gold takes the plain ratio but exp takes five times it, so Commonly gives gold ×1.5 and
		// exp ×7.5.
		float ratio = this.TagName (ms, "经");
		this.gold *= ratio;
		this.exp *= ratio * 5;
	}

	/// <summary>
	/// Chooses the ratio and appends a tag to nickName as a side effect, so each call adds one tag.
	/// Normal and Commonly differ in bracket style, and SmallHead and EVIL share tag text but not
	/// ratio. Any other value gets 2.33.
	/// </summary>
	private float TagName (MonsterStrength ms, string tag)
	{
		float ratio;
		switch (ms) {
		case MonsterStrength.Normal:
			ratio = 1.2f;
			this.nickName = this.nickName + "[" + tag + "]";
			break;

		case MonsterStrength.Commonly:
			ratio = 1.5f;
			this.nickName = this.nickName + "【" + tag + "】";
			break;

		case MonsterStrength.SmallHead:
			ratio = 1.95f;
			this.nickName = this.nickName + "[强" + tag + "]";
			break;

		case MonsterStrength.EVIL:
			ratio = 3.21f;
			this.nickName = this.nickName + "[强" + tag + "]";
			break;
			
		default:
			ratio = 2.33f;
			this.nickName = this.nickName + "【强" + tag + "】";
			break;
		}
		return ratio;
	}
	public DateTime GetSignTime(){
		// Throws if signlist is empty, since the index Count - 1 is then -1, and log must be
		// non-null. Entries are decrypted before parsing, and Convert.ToDateTime uses the current
		// culture.
		string lastsigntime=this.log.signlist[this.log.signlist.Count-1];
		lastsigntime=EncryptionCode.Decrypt(lastsigntime);
		return Convert.ToDateTime(lastsigntime);
	}
}
/// <summary>
/// Serializable per-role settings and counters. signlist holds encrypted strings that GetSignTime
/// reads from the end.
/// </summary>
[Serializable]
public class LogSetting{
	public List<string> signlist=new List<string>();
	public int maxLogCount=30;
	public float maxbuyfood;
	public string signvip=string.Empty;
	public string vipstartdate30=string.Empty;
	public string vipenddate30=string.Empty;
	public string vipstartdate60=string.Empty;
	public string vipenddate60=string.Empty;
	public float maxBagCount=100;
	public float maxItemBagCount=50;
	public float gemstoneScore;
	public int buyBagcount=5;
	public int buyItemcount=5;
	public int makeitemcount=1000;
	public bool mapfilter;
	public int minlevel;
	public string exittime=string.Empty;
	public int orderbyarticle=1;
	public int clearEquipment=1;
	public int clearGems=1;
	public bool autoyb;
	//角色创建时的版本号
	public string version;
	public string birthtime;
	public string alltime;
}
[Serializable]
public class Reward{
	public string objectid=string.Empty;
	public string itemid="0000";
	public string rewardcount="1";
	public string rewardid=string.Empty;
	public string endtime=string.Empty;
}
[Serializable]
public class Item{
	public string id=string.Empty;
	public float level;
	public float quality;
	public string gemid=string.Empty;
	public float binding;
	public float maxAdd;
	public float sale;
	public bool use;
	public float getInShop;
	public float YBprice;
	public float MBprice;
	public float price;
	public string nickName=string.Empty;
	public string introduce=string.Empty;
	public float count=1;
	public float bigtype;
	public float madeType;
	public int smalltype;
	public string typeIntroduce=string.Empty;
	/// <summary>
	/// hole1 and hole2 default to -1. AddGems reads them as the values a gem contributes.
	/// </summary>
	public float hole1=-1;
	public float hole2=-1;
	public bool lockItem=false;
}
[Serializable]
public class CollectionItem{
}
