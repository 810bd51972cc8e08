/*
 * Drives the bag through the main scene's UI the way a player would. PlayTest loads the scene in
 * its constructor and supplies helpers that put items or pieces in the bag, open an item's detail
 * panel and press its buttons. Other helpers read back bag counts, messages and the visible bag
 * slots. Each BagTests case sets state directly on the player or bag, acts by clicking scene
 * paths, and then checks the player's fields, the UI texts and the saved prefs. Messages come from
 * the log list plus any open dialogs, so a check sees everything shown since the scene loaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main scene with a new player; the bag, the detail panel and its buttons are reached as a player would.</summary>
public abstract class PlayTest : GameTest
{
    /// <summary>
    /// Runs after GameTest's constructor has reset the static state and made a fresh save folder,
    /// so every test starts from a newly created player.
    /// </summary>
    protected PlayTest()
    {
        Load("Main");
    }

    /// <summary>
    /// Both are read through the statics on each access, so they always reach the player and bag
    /// that the loaded scene created.
    /// </summary>
    protected static Player P { get { return StartBattle.player; } }
    protected static Knapsack K { get { return UIManager.manager.knapsack; } }

    /// <summary>
    /// Adds the library item for the name (looked up with 0 as its second argument) with the given
    /// count. It then returns the bag's entry for that name, so callers such as the lock test
    /// change the entry the bag actually holds.
    /// </summary>
    protected static Item Bag(string name, int count = 1)
    {
        K.AddItem(UIManager.manager.GetItem(name, 0), true, count);
        return UIManager.manager.GetBagItem(name);
    }

    /// <summary>A piece of the given slot, level and stars put in the bag as a chest reward is.</summary>
    protected static Equipment Piece(int type, int level, int stars = 5)
    {
        // A new piece is built on each call, with "GOD" and false passed as they stand.
        // AddEquipment with true puts it in equipmentList, which the sort, sell and clearing cases
        // read.
        Equipment e = new Equipment();
        e.CreatEquipment(type, level, "GOD", stars, false);
        K.AddEquipment(e, true);
        return e;
    }

    protected static float Count(string name)
    {
        // A missing entry counts as 0, so a test can check that the last unit was used up without
        // checking for null.
        Item item = UIManager.manager.GetBagItem(name);
        return item == null ? 0 : item.count;
    }

    /// <summary>Opens the item's detail and presses Use.</summary>
    protected static void Use(string name)
    {
        // Opens the panel for the bag's current entry of that name, so repeated uses keep working
        // after earlier uses have changed the entry's count.
        K.ShowEquipment(true, null, UIManager.manager.GetBagItem(name));
        Click("Canvas/ShowObject/Content/Use");
    }

    protected static void Press(GameObject go)
    {
        // Takes the object itself, for pooled slots that have no fixed path. One frame runs
        // afterwards so the panel the click opens is built before the test checks it.
        Program.Click(go);
        EngineLoop.Frame();
    }

    protected static void Type(string path, string text)
    {
        // Only the field's text changes here; the value takes effect when a later button click
        // reads it.
        At(path).GetComponent<InputField>().text = text;
    }

    /// <summary>
    /// Log entries are joined with nothing between them, and the dialog texts follow directly.
    /// Contains checks therefore work on substrings but cannot tell where one message ends and the
    /// next begins.
    /// </summary>
    protected static string Log { get { return string.Join("", HelloBmob.manager.loglist) + string.Join("\n", Tips()); } }

    /// <summary>
    /// Counts the active pooled bag slots. Every page reuses the same pool, so slots that are not
    /// needed on the current page are inactive.
    /// </summary>
    protected static int Shown { get { return K.poolKnapsack.Count(t => t.activeSelf); } }
}

public class BagTests : PlayTest
{
    [Fact]
    public void TheBagTabOpensAnItemWhoseUseButtonEatsIt()
    {
        Bag("面包", 3);
        Click("Canvas/UpFunction/FunctionBar_Article/Prop");
        // On the Prop tab the bread fills the first pooled slot; pressing it opens the detail
        // panel, whose Use button reads 使用 for a usable item.
        Press(K.poolKnapsack[0]);
        Assert.Contains("面包", TextAt("Canvas/ShowObject/Content/Image/Text"));
        Assert.Equal("使用", TextAt("Canvas/ShowObject/Content/Use/Text"));
        Click("Canvas/ShowObject/Content/Use");
        Assert.Equal(2, Count("面包"));
        Assert.Equal(1800, (int)P.energy);
        // Exceptions raised during the clicks are collected in EngineLoop.exceptions, so they are
        // checked here explicitly.
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void FoodFillsEnergyToTheCapAndIsRefusedWhenFull()
    {
        Bag("面包", 2);
        // Starting 100 below the cap shows that the fill is clamped: energy ends exactly at
        // maxenergy, not above it.
        P.energy = P.maxenergy - 100;
        Use("面包");
        Assert.Equal(P.maxenergy, P.energy);
        // With energy full, the second use is refused and one bread is left.
        Use("面包");
        Assert.Contains("已经吃饱啦", Log);
        Assert.Equal(1, Count("面包"));

        // Adding 2 to the 1 left makes 3. Asking for 5 then uses only the 3 held, as the 面包*3
        // message shows, and the emptied entry is also removed from the saved itemList pref.
        Bag("面包", 2);
        P.energy = 0;
        K.ShowEquipment(true, null, UIManager.manager.GetBagItem("面包"));
        Type("Canvas/ShowObject/Content/InputField", "5");
        Click("Canvas/ShowObject/Content/Use");
        Assert.Equal(0, Count("面包"));
        Assert.Contains("消耗了 面包*3", Log);
        Assert.DoesNotContain("面包", PlayerPrefs.GetString("itemList"));
    }

    [Fact]
    public void TheTianfaScrollsAreLearnedInTheirOrder()
    {
        P.level = 10;
        Bag("技能·天罚");
        Bag("技能·真·天罚");
        // The upgraded scroll is tried first and refused, because the base skill has not been
        // learned yet.
        Use("技能·真·天罚");
        Assert.Contains("需要先学会天罚", Log);
        // Learning the base skill fills heart8's first skill, uses up the scroll and removes it
        // from the saved prefs, all without the already-learned message.
        Use("技能·天罚");
        Assert.Equal("天罚", P.heart8.skill1.nickName);
        Assert.Equal(0, Count("技能·天罚"));
        Assert.Contains("恭喜你学会了技能·天罚", Log);
        Assert.DoesNotContain("已经学会了天罚", Log);
        Assert.DoesNotContain("技能·天罚", PlayerPrefs.GetString("itemList"));
        // The upgraded scroll then replaces that skill with the upgraded one, marks it main and is
        // used up.
        Use("技能·真·天罚");
        Assert.Equal("真·天罚", P.heart8.skill1.nickName);
        Assert.True(P.heart8.skill1.main);
        Assert.Equal(0, Count("技能·真·天罚"));
        Assert.DoesNotContain("无需重复学习", Log);
    }

    [Fact]
    public void YuanbaoItemsAddTheirAmountAndALockedItemIsRefused()
    {
        Bag("100元宝", 2);
        // Using one of the two 100元宝 items adds 100 and refreshes the top bar's text.
        Use("100元宝");
        Assert.Equal(100, P.YB);
        Assert.Equal("元宝:100", TextAt("Canvas/Top/magiccoin"));

        K.ShowEquipment(true, null, UIManager.manager.GetBagItem("100元宝"));
        // The panel's Lock button sets lockItem on the bag entry. Use is then refused with the
        // unlock message, so yuanbao stay at 100 and one item remains.
        Click("Canvas/ShowObject/Content/Lock");
        Assert.True(UIManager.manager.GetBagItem("100元宝").lockItem);
        Click("Canvas/ShowObject/Content/Use");
        Assert.Contains("请解锁物品再使用", Log);
        Assert.Equal(100, P.YB);
        Assert.Equal(1, Count("100元宝"));
    }

    [Fact]
    public void SpeedScrollsOnlyWorkInTheirOrder()
    {
        Bag("卷轴·二级速度");
        Bag("卷轴·一级速度");
        // Used before level one, the level-two scroll is not used up and fightspeed stays at 1.5.
        // After level one sets it to 2, the level-two scroll doubles it to 4, and the Fight
        // panel's label shows 4倍.
        Use("卷轴·二级速度");
        Assert.Equal(1.5, P.fightspeed);
        Assert.Equal(1, Count("卷轴·二级速度"));
        Use("卷轴·一级速度");
        Assert.Equal(2, P.fightspeed);
        Use("卷轴·二级速度");
        Assert.Equal(4, P.fightspeed);
        Assert.Equal("战斗速度:4倍", TextAt("Canvas/Fight/FightSpeed"));
    }

    [Fact]
    public void ATabPagesTwentySevenAtATime()
    {
        // Thirty gems from the library (bigtype 3) fill the Gemstone tab past one page.
        foreach (Item gem in UIManager.manager.Loadconfig.library.Values.Where(t => t.bigtype == 3).Take(30).ToList())
        {
            K.AddItem(gem, true, 1);
        }
        Click("Canvas/UpFunction/FunctionBar_Article/Gemstone");
        // A page holds 27, so 30 gems show as 27 on page one and 3 on page two. Down is offered
        // only while more items follow, and Up appears once the view is past the first page.
        // Pressing Down again on the last page leaves the same 3.
        Assert.Equal(27, Shown);
        Assert.True(At("Canvas/Article/Down").activeSelf);
        Assert.False(At("Canvas/Article/Up").activeSelf);
        Click("Canvas/Article/Down");
        Assert.Equal(3, Shown);
        Assert.True(At("Canvas/Article/Up").activeSelf);
        Click("Canvas/Article/Down");
        Assert.Equal(3, Shown);
    }

    [Fact]
    public void SortButtonsReorderTheEquipmentBagAndTheShownItems()
    {
        // The three pieces get 2, 7 and 4 stars, and quality holds those star counts. Sort button
        // (1) orders equipmentList by quality from high to low, giving 7, 4, 2, and redraws the
        // first slot with the top piece.
        Piece(0, 0, 2);
        Piece(5, 0, 7);
        Piece(3, 0, 4);
        Click("Canvas/UpFunction/FunctionBar_Article/Equipment");
        Click("Canvas/Article/Orderby/ShopItem (1)");
        Assert.Equal(new float[] { 7, 4, 2 }, K.equipmentList.Select(t => t.quality));
        Assert.Contains(K.equipmentList[0].nickName, K.poolKnapsack[0].GetComponent<Text>().text);

        // Sort button (3) shows the names as bread, reset card, stone. Each name is cut from a
        // slot's rich text between the first '>' and the next '<'. itemList keeps the stone first,
        // so this sort changes only the order shown.
        Bag("一级原石");
        Bag("面包");
        Bag("副本重置卡");
        Click("Canvas/UpFunction/FunctionBar_Article/Prop");
        Click("Canvas/Article/Orderby/ShopItem (3)");
        Assert.Equal(new[] { "面包", "副本重置卡", "一级原石" }, K.poolKnapsack.Take(3).Select(t => t.GetComponent<Text>().text.Split('>')[1].Split('<')[0]));
        Assert.Equal("一级原石", K.itemList[0].nickName);

        // After orderbyarticle is set back to 0, reopening the tab still shows all three items.
        P.log.orderbyarticle = 0;
        Click("Canvas/UpFunction/FunctionBar_Article/Prop");
        Assert.Equal(3, Shown);
    }

    [Fact]
    public void AFullBagSellsItsUnlockedLowGemsFirst()
    {
        Bag("一级攻击宝石", 5);
        Bag("一级体力宝石", 2).lockItem = true;
        Bag("二级攻击宝石");
        // Setting the limit to the 3 kinds already held makes the bread trigger a clear. The 5
        // unlocked level-one attack gems are sold at 20 gold each, for 5 × 20 = 100 gold. The
        // locked level-one stamina gems and the level-two gem stay, and the bread is still added.
        P.log.maxItemBagCount = K.itemList.Count;
        Bag("面包");
        Assert.Equal(0, Count("一级攻击宝石"));
        Assert.Equal(new float[] { 2, 1, 1 }, new[] { Count("一级体力宝石"), Count("二级攻击宝石"), Count("面包") });
        Assert.Equal(5 * 20, P.gold);
        Assert.Contains("清理了1种宝石", Log);
    }

    [Fact]
    public void RenameTakesAValidNameAndRefusesEmptyLongOrSensitiveOnes()
    {
        Bag("更名卡");
        // Using the rename card opens the top panel. An empty name, an eight-character name and
        // one with a space and '!' each leave the name unchanged. They produce the length message
        // (one to seven characters) and the sensitive-character message.
        Use("更名卡");
        string name = P.nickName;
        foreach (string bad in new[] { "", "一二三四五六七八", "a b!" })
        {
            Type("Canvas/TopPanel/BGClick/InputField", bad);
            Click("Canvas/TopPanel/BGClick/Sure");
            Assert.Equal(name, P.nickName);
        }
        Assert.Contains("昵称长度最少一个字符最多七个", Log);
        Assert.Contains("有敏感字符", Log);
        // A name of seven characters using an underscore and digits is accepted, and the top bar's
        // name text starts with it.
        Type("Canvas/TopPanel/BGClick/InputField", "少侠_01");
        Click("Canvas/TopPanel/BGClick/Sure");
        Assert.Equal("少侠_01", P.nickName);
        Assert.StartsWith("少侠_01", TextAt("Canvas/Top/nickName"));
    }

    [Fact]
    public void IconPillsOfTheSameSexChangeThePortraitAndChangingSexResetsIt()
    {
        // With sex true, the portrait pill of the other sex is refused and iconpath is unchanged,
        // while the matching pill sets it to 101. The sex-change pill sets sex to false and
        // iconpath to 200.
        P.sex = true;
        Bag("易容丹-扈三娘");
        Bag("易容丹-杨云峰");
        int icon = P.iconpath;
        Use("易容丹-扈三娘");
        Assert.Contains("无法使用异性头像", Log);
        Assert.Equal(icon, P.iconpath);
        Use("易容丹-杨云峰");
        Assert.Equal(101, P.iconpath);
        Bag("转性丹");
        Use("转性丹");
        Assert.False(P.sex);
        Assert.Equal(200, P.iconpath);
    }

    [Fact]
    public void JoiningASectTeachesTheFirstHeartRebuildsSpecialGearAndTheInvitationConvertsGems()
    {
        // Slots 11, 9 and 8 are given levels before joining, so the later check shows that
        // rebuilding the special gear keeps 35, 20 and 10.
        P.equipmentlist[11].level = 35;
        P.equipmentlist[9].level = 20;
        P.equipmentlist[8].level = 10;
        P.level = 9;
        // Enough exp from level 9 lands on level 10 and opens the sect choice.
        P.AddExp(1e6f);
        Assert.Equal(10, P.level);
        Assert.True(At("Canvas/SelectArt").activeSelf);
        // Wood followed by Sure joins 星宿. The first heart and its second skill are put in use, and
        // its first skill is the same object as skill slot 4.
        Click("Canvas/SelectArt/SelectArt/Wood");
        Click("Canvas/SelectArt/SureJoin/Sure");
        Assert.Equal(Art.XingXiu, P.art);
        Assert.Equal("星宿", P.artstr);
        Assert.True(P.heart1.use && P.heart1.skill2.use);
        Assert.Same(P.heart1.skill1, P.skill[4]);
        // The three special slots are rebuilt as 暗器, 坐骑 and 时装 at their kept levels, with wood
        // attack on the first two and defence on the third.
        Equipment[] gear = { P.equipmentlist[11], P.equipmentlist[9], P.equipmentlist[8] };
        Assert.Equal(new[] { "暗器", "坐骑", "时装" }, gear.Select(t => t.type));
        Assert.Equal(new[] { 35f, 20, 10 }, gear.Select(t => t.level));
        Assert.True(gear[0].woodAttack > 0 && gear[1].woodAttack > 0 && gear[2].defence > 0);
        Click("Canvas/UpFunction/FunctionBar_Role/Button (2)");
        Assert.Contains(P.heart1.nickName, TextAt("Canvas/Role/Skill/State"));

        // A used level-three metal attack gem goes into holelist[3][2], which the test reads back
        // as E4hole[2].
        Item gem = UIManager.manager.GetItem("三级金攻石", 0);
        gem.use = true;
        P.holelist[3][2] = gem;
        // The invitation reopens the choice. Joining through Water converts that gem to the water
        // kind while keeping it in use, and slot 11 is rebuilt with water attack and no wood
        // attack.
        Bag("门派邀请函");
        Use("门派邀请函");
        Click("Canvas/SelectArt/SelectArt/Water");
        Click("Canvas/SelectArt/SureJoin/Sure");
        Assert.Equal("天山", P.artstr);
        Assert.Equal("三级水攻石", P.E4hole[2].nickName);
        Assert.True(P.E4hole[2].use);
        Assert.Contains("属性宝石已经自动转换为门派主属性", Log);
        Assert.True(P.equipmentlist[11].waterAttack > 0 && P.equipmentlist[11].woodAttack == 0);
    }

    [Fact]
    public void BuyingInTheShopTakesYuanbaoAndRefusesWhenShortOrFull()
    {
        Shop shop = At("Canvas/Shop").GetComponent<Shop>();
        P.AddYB(1000);
        Click("Canvas/UpFunction/FunctionBar_Shop/Prop");
        Press(shop.poolShop[0]);
        // The item's name is cut from the panel's rich text between the first '>' and the next
        // '<'. Buying 2 with 1000 yuanbao leaves 1000 − 2 × YBprice and adds 2 to the bag.
        Item item = UIManager.manager.GetItem(TextAt("Canvas/ShowObject/Content/Image/Text").Split('>')[1].Split('<')[0], 0);
        Assert.Equal("购买", TextAt("Canvas/ShowObject/Content/Use/Text"));
        Type("Canvas/ShowObject/Content/InputField", "2");
        Click("Canvas/ShowObject/Content/Use");
        Assert.Equal(1000 - 2 * item.YBprice, P.YB);
        Assert.Equal(2, Count(item.nickName));

        // AddYB with the negated balance brings yuanbao to zero. The same panel's Use is then
        // refused, and the count stays at 2.
        P.AddYB(-P.YB);
        Click("Canvas/ShowObject/Content/Use");
        Assert.Contains("元宝不足", Log);
        Assert.Equal(2, Count(item.nickName));

        P.AddYB(1000);
        // With the limit 5 below the kinds already held, the purchase is refused for a full bag.
        P.log.maxItemBagCount = K.itemList.Count - 5;
        Click("Canvas/ShowObject/Content/Use");
        Assert.Contains("背包已经达到上限无法购买", Log);
        Assert.Equal(2, Count(item.nickName));

        // With a limit of 100 and 11000 yuanbao, the gem opened through the '#2' path is checked
        // to be the one poolShop[1] shows. Buying one costs exactly one YBprice.
        P.log.maxItemBagCount = 100;
        P.AddYB(10000);
        Click("Canvas/UpFunction/FunctionBar_Shop/Gemstone");
        Click("Canvas/Shop/Viewport/Content/KnapsackItem(Clone)#2");
        Item gem = UIManager.manager.GetItem(TextAt("Canvas/ShowObject/Content/Image/Text").Split('>')[1].Split('<')[0], 0);
        Assert.Contains(">" + gem.nickName + "<", shop.poolShop[1].transform.Find("Text").GetComponent<Text>().text);
        Assert.False(gem.use);
        Assert.True(At("Canvas/ShowObject/Content/Use").activeSelf);
        Type("Canvas/ShowObject/Content/InputField", "1");
        Click("Canvas/ShowObject/Content/Use");
        Assert.Equal(11000 - gem.YBprice, P.YB);
        Assert.Equal(1, Count(gem.nickName));

        // On the Prop tab, Type (1) is labelled 宝石加工. Clicking it shows exactly the library items
        // with madeType 22 and a getInShop other than -1, and each active slot names one of them.
        Click("Canvas/UpFunction/FunctionBar_Shop/Prop");
        Assert.Equal("宝石加工", TextAt("Canvas/Shop/Type/Type (1)"));
        Click("Canvas/Shop/Type/Type (1)");
        var listed = UIManager.manager.Loadconfig.library.Values.Where(t => t.madeType == 22 && t.getInShop != -1).ToList();
        Assert.Equal(listed.Count, shop.poolShop.Count(t => t.activeSelf));
        Assert.All(shop.poolShop.Where(t => t.activeSelf), t => Assert.Contains(listed, i => t.transform.Find("Text").GetComponent<Text>().text.Contains(">" + i.nickName + "<")));
    }
}
