using System.Linq;
using UnityEngine;
using Xunit;

public class GearTests : PlayTest
{
    /// <summary>A piece of the given slot, level and stars put in the bag as a chest reward is.</summary>
    static Equipment Piece(int type, int level, int stars = 5)
    {
        Equipment e = new Equipment();
        e.CreatEquipment(type, level, "GOD", stars, false);
        K.AddEquipment(e, true);
        return e;
    }

    /// <summary>Wears the piece and opens it from the character screen, as the slot button does.</summary>
    static Equipment Wear(Equipment e)
    {
        K.UseEquipment(e, true);
        Click("Canvas/Role/State/EquipmentItem" + (int)e.madeType);
        return e;
    }

    [Fact]
    public void ThePieceFromTheBagTabIsWornWithUseAndTheOldOneGoesBack()
    {
        new Equipment().Customized(0, 260, -1);
        Equipment first = K.equipmentList[0];
        Assert.Equal("★☆☆☆☆☆☆☆☆", first.qualityName);
        Click("Canvas/UpFunction/FunctionBar_Article/Equipment");
        Press(K.poolKnapsack[0]);
        Assert.Contains("基础攻击  +260", TextAt("Canvas/ShowObject/Text2"));
        Assert.Equal("穿戴", TextAt("Canvas/ShowObject/Content/Use/Text"));
        float attack = P.attack;
        Click("Canvas/ShowObject/Content/Use");
        Assert.Same(first, P.equipmentlist[0]);
        Assert.Empty(K.equipmentList);
        Assert.Equal(attack + 260, P.attack, 1);

        Equipment second = Piece(0, 0);
        K.UseEquipment(second, true);
        Assert.Same(second, P.equipmentlist[0]);
        Assert.Same(first, K.equipmentList.Single());
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void APieceAboveThePlayersLevelIsRefused()
    {
        Equipment e = Piece(4, 20);
        K.UseEquipment(e, true);
        Assert.Contains("装备等级过高无法使用", Log);
        Assert.Contains(e, K.equipmentList);
        Assert.Empty(P.equipmentlist[4].id);
    }

    [Fact]
    public void IntensifyUsesOneStoneAndRaisesTheBaseAScrollJumpsToItsLevel()
    {
        P.level = 41;
        P.AddGold(100000);
        Equipment e = Wear(Piece(0, 0));
        Bag("强化石", 1);
        Click("Canvas/ShowObject/Content/Make/Intensify");
        Assert.True(At("Canvas/ShowObject/IntensifyEquipment").activeSelf);
        Click("Canvas/ShowObject/IntensifyEquipment/Sure");
        LevelUp row = UIManager.manager.Loadconfig.levelup["1"];
        Assert.Equal(1, e.intensifyLevel);
        Assert.Equal(0, Count("强化石"));
        Assert.Equal(260 * (1 + row.intensifyValue), e.intensifyAttack, 1);
        Assert.Equal(100000 - row.intensifyGold, P.gold);
        Assert.StartsWith("+1", e.NewName());
        Click("Canvas/ShowObject/IntensifyEquipment/Sure");
        Assert.Contains("需要强化石", Log);
        Assert.Equal(1, e.intensifyLevel);
        Bag("卷轴·强化10");
        Click("Canvas/ShowObject/IntensifyEquipment/Scroll");
        Assert.Equal(10, e.intensifyLevel);
        Assert.Equal(0, Count("卷轴·强化10"));
    }

    [Fact]
    public void AFailureAboveTenDropsALevelAndTheCharmSavesThePiece()
    {
        P.level = 41;
        P.AddGold(1000000);
        Equipment e = Wear(Piece(0, 0));
        e.intensifyLevel = 10;
        UIManager.manager.Loadconfig.levelup["11"].intensifyRate = 0;
        Bag("强化石", 1);
        Bag("防爆符", 1);
        Click("Canvas/ShowObject/Content/Make/Intensify");
        Click("Canvas/ShowObject/IntensifyEquipment/Sure");
        Assert.Equal(9, e.intensifyLevel);
        Assert.Same(e, P.equipmentlist[0]);
    }

    [Fact]
    public void InlayPutsFittingGemsInSocketsWithThreeKindsAtLeast()
    {
        P.level = 30;
        Equipment e = Wear(Piece(0, 30));
        Bag("三级攻击宝石", 3);
        Bag("三级体力宝石", 1);
        Click("Canvas/ShowObject/Content/Make/Inlay");
        Transform gems = At("Canvas/ShowObject/InlayEquipment/Gems").transform;
        Assert.Equal(1, Enumerable.Range(0, gems.childCount).Count(i => gems.GetChild(i).gameObject.activeSelf));
        float attack = P.attack;
        Click("Canvas/ShowObject/InlayEquipment/Gems/Gems (0)");
        Assert.Equal("三级攻击宝石", P.E1hole[0].nickName);
        Assert.Equal(attack + 60, P.attack, 1);
        Assert.Equal(2, Count("三级攻击宝石"));
        Click("Canvas/ShowObject/InlayEquipment/Gems/Gems (0)");
        Click("Canvas/ShowObject/InlayEquipment/Gems/Gems (0)");
        Assert.Contains("四颗宝石至少需要三种类型", Log);
        Assert.Equal(1, Count("三级攻击宝石"));
        Assert.Contains("孔2:", TextAt("Canvas/ShowObject/Text2"));

        Click("Canvas/ShowObject/InlayEquipment/Hole0");
        Assert.False(P.E1hole[0].use);
        Assert.Equal(2, Count("三级攻击宝石"));
    }

    [Fact]
    public void InscriptionAddsTenPercentOfTheBaseOnce()
    {
        P.AddGold(100000);
        Equipment e = Wear(Piece(4, 0));
        float defence = e.intensifyDefence;
        Click("Canvas/ShowObject/Content/Make/Inscription");
        Click("Canvas/ShowObject/InscriptionEquipment/Sure");
        Assert.Equal(defence * 1.1f, e.intensifyDefence, 1);
        Assert.Equal(100000 - 1000, P.gold);
        Assert.Contains("[铭]", TextAt("Canvas/ShowObject/Text2"));
        Click("Canvas/ShowObject/InscriptionEquipment/Sure");
        Assert.Contains("已经刻铭", Log);
        Assert.Equal(100000 - 1000, P.gold);
    }

    [Fact]
    public void SellingPaysAndAFullBagClearsItsUnlockedLowPieces()
    {
        Equipment e = Piece(2, 10, 3);
        Click("Canvas/UpFunction/FunctionBar_Article/Equipment");
        Press(K.poolKnapsack[0]);
        Click("Canvas/ShowObject/Content/Sell");
        Assert.Empty(K.equipmentList);
        Assert.Equal((10 + 10) * 3 * 10, P.gold);

        P.log.maxBagCount = 2;
        new Equipment().Customized(1, 260, -1);
        new Equipment().Customized(5, 260, -1);
        K.equipmentList[1].lockItem = true;
        Equipment kept = K.equipmentList[1];
        Piece(3, 0, 6);
        Assert.Equal(2, K.equipmentList.Count);
        Assert.Contains(kept, K.equipmentList);
        Assert.Contains("背包已满，已经自动清理", Log);
    }

    [Fact]
    public void AddExpLevelsUpWithThatLevelsRewardAndStopsAtTheRebirthCap()
    {
        P.AddExp(P.maxExp);
        Assert.Equal(2, P.level);
        Assert.Equal(6, K.equipmentList.Single().madeType);
        Assert.Contains("恭喜你升到2级", Log);

        P.level = 59;
        P.AddExp(1e9f);
        Assert.Equal(59, P.level);
        Assert.Equal(P.maxExp * 5, P.exp);
    }

    [Fact]
    public void TransferNeedsItsMaterialsAndThenRebirths()
    {
        P.level = 59;
        Assert.False(P.Transfer());
        Assert.Equal(Rebirth.Zero, P.rb);
        Assert.Contains("突破至筑基", Log);

        P.killcount = 20000;
        P.killbosscount = 30;
        Bag("小魔石", 50);
        Bag("强化石", 2);
        Bag("碎石头", 360);
        Assert.True(P.Transfer());
        Assert.Equal(Rebirth.One, P.rb);
        Assert.True(P.heart2.use);
        Assert.Equal(0, Count("小魔石"));
        Assert.Equal(1, Count("强化石"));
        P.AddExp(1e9f);
        Assert.Equal(60, P.level);
    }

    [Fact]
    public void VipTiersFollowTheScore()
    {
        foreach (var c in new[] { (0d, 0, "0"), (100d, 1, "3000"), (12000d, 4, "20000"), (499999d, 11, "500000"), (1000000d, 13, "Infinity") })
        {
            P.vipscore = c.Item1;
            Assert.Equal(c.Item3, P.UpdateVIP());
            Assert.Equal(c.Item2, P.vip);
        }
    }

    [Fact]
    public void StrengtheningTagsTheNameAndScales()
    {
        Monster m = new Monster { nickName = "狼", attack = 100, exp = 10 };
        m.StrengthenAttack(MonsterStrength.Commonly);
        Assert.Equal("狼【攻】", m.nickName);
        Assert.Equal(150, m.attack, 3);
        Assert.Equal(15, m.exp, 3);
        m.StrengthenAttack(MonsterStrength.Normal, false);
        Assert.Equal("狼【攻】[攻]", m.nickName);
        Assert.Equal(180, m.attack, 3);
        Assert.Equal(15, m.exp, 3);
        m.StrengthenAttack(MonsterStrength.Lord);
        Assert.EndsWith("【强攻】", m.nickName);
    }
}
