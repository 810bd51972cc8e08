/*
 * Covers equipment handling and player progression. Pieces are made with Piece or Customized, worn
 * with UseEquipment and opened from the character screen. Their panels' Intensify, Inlay,
 * Inscription and Sell buttons are clicked, and results are read from the player's stats, bag
 * counts and log. The progression cases call the player's methods directly (AddExp, Transfer,
 * TotalScore, UpdateVIP), and a Monster is built by hand to test strengthening.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Gear (wear, intensify, inlay, inscription, selling, bag clearing) and progression (exp, rebirth, VIP, strengthening).</summary>
public class GearTests : PlayTest
{
    /// <summary>Wears the piece and opens it from the character screen, as the slot button does.</summary>
    static Equipment Wear(Equipment e)
    {
        // The slot button's path number is the piece's madeType, so the piece must be worn first
        // for that slot to show it.
        K.UseEquipment(e, true);
        Click("Canvas/Role/State/EquipmentItem" + (int)e.madeType);
        return e;
    }

    static int Gems
    {
        get
        {
            Transform gems = At("Canvas/ShowObject/InlayEquipment/Gems").transform;
            // Counts the active children under Gems, which is the number of gem choices the inlay
            // panel offers.
            return Enumerable.Range(0, gems.childCount).Count(i => gems.GetChild(i).gameObject.activeSelf);
        }
    }

    [Fact]
    public void ThePieceFromTheBagTabIsWornWithUseAndTheOldOneGoesBack()
    {
        // A piece with 260 base attack becomes the bag's first entry, and its quality shows one
        // filled star out of nine.
        new Equipment().Customized(0, 260, -1);
        Equipment first = K.equipmentList[0];
        Assert.Equal("★☆☆☆☆☆☆☆☆", first.qualityName);
        Click("Canvas/UpFunction/FunctionBar_Article/Equipment");
        Press(K.poolKnapsack[0]);
        // The panel lists base attack +260 and a 穿戴 button. Wearing moves the same object into
        // slot 0, empties the bag and raises attack by 260.
        Assert.Contains("基础攻击  +260", TextAt("Canvas/ShowObject/Text2"));
        Assert.Equal("穿戴", TextAt("Canvas/ShowObject/Content/Use/Text"));
        float attack = P.attack;
        Click("Canvas/ShowObject/Content/Use");
        Assert.Same(first, P.equipmentlist[0]);
        Assert.Empty(K.equipmentList);
        Assert.Equal(attack + 260, P.attack, 1);

        // A second piece for slot 0 takes the slot, and the first goes back as the only piece in
        // the bag.
        Equipment second = Piece(0, 0);
        K.UseEquipment(second, true);
        Assert.Same(second, P.equipmentlist[0]);
        Assert.Same(first, K.equipmentList.Single());
        Assert.Empty(EngineLoop.exceptions);

        float hp = P.maxHp;
        // hpAbsorb of 0.5 scales maxHp by 1.5 once recalculated, so 1000 would become 1500.
        second.hpAbsorb = 0.5f;
        P.CalculateBaseAttribute();
        Assert.Equal(hp * 1.5f, P.maxHp, 1);
    }

    [Fact]
    public void APieceAboveThePlayersLevelIsRefused()
    {
        // A level-20 piece is refused for a fresh player. It stays in the bag, and slot 4 keeps an
        // empty id.
        Equipment e = Piece(4, 20);
        K.UseEquipment(e, true);
        Assert.Contains("装备等级过高无法使用", Log);
        Assert.Contains(e, K.equipmentList);
        Assert.Empty(P.equipmentlist[4].id);
    }

    [Fact]
    public void IntensifyUsesOneStoneAndRaisesTheBaseAScrollJumpsToItsLevel()
    {
        // At level 41 with 100000 gold, one stone makes intensifyLevel 1. It sets intensifyAttack
        // to 260 × (1 + intensifyValue) from row "1", so 0.1 would give 286, takes that row's
        // intensifyGold, and prefixes the name with +1.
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
        // With no stones left, the button is refused. The scroll then jumps straight to level 10
        // and is used up.
        Click("Canvas/ShowObject/IntensifyEquipment/Sure");
        Assert.Contains("需要强化石", Log);
        Assert.Equal(1, e.intensifyLevel);
        Bag("卷轴·强化10");
        Click("Canvas/ShowObject/IntensifyEquipment/Scroll");
        Assert.Equal(10, e.intensifyLevel);
        Assert.Equal(0, Count("卷轴·强化10"));
    }

    [Fact]
    public void FailuresAboveTenDropALevelAndTheCharmsSaveThePiece()
    {
        P.level = 41;
        P.gold = 1e9f;
        Equipment e = Wear(Piece(0, 0));
        // A rate of 0 in row "11" makes every attempt from +10 fail.
        UIManager.manager.Loadconfig.levelup["11"].intensifyRate = 0;
        Bag("强化石", 200);
        Bag("防爆符", 200);
        // Each failure at +10 has a one-in-ten roll to destroy: 200 tries miss it with odds 0.9^200.
        for (int i = 0; i < 200; i++)
        {
            // The level is reset to 10 on each pass, so every attempt is a +10 failure that drops
            // the piece to 9. The piece stays worn, and the remaining charm count shows that some
            // charms were used, but no more than 100.
            e.intensifyLevel = 10;
            Click("Canvas/ShowObject/Content/Make/Intensify");
            Click("Canvas/ShowObject/IntensifyEquipment/Sure");
            Assert.Equal(9, e.intensifyLevel);
        }
        Assert.Same(e, P.equipmentlist[0]);
        Assert.InRange(Count("防爆符"), 100, 199);
    }

    [Fact]
    public void InlayPutsFittingGemsInSocketsWithThreeKindsAtLeast()
    {
        P.level = 30;
        // A worn level-30 piece offers one gem choice. Clicking it puts the attack gem in hole 0,
        // adds 60 attack and leaves 2 of 3 in the bag.
        Equipment e = Wear(Piece(0, 30));
        Bag("三级攻击宝石", 3);
        Bag("三级体力宝石", 1);
        Click("Canvas/ShowObject/Content/Make/Inlay");
        Assert.Equal(1, Gems);
        float attack = P.attack;
        Click("Canvas/ShowObject/InlayEquipment/Gems/Gems (0)");
        Assert.Equal("三级攻击宝石", P.E1hole[0].nickName);
        Assert.Equal(attack + 60, P.attack, 1);
        Assert.Equal(2, Count("三级攻击宝石"));
        // Of the next two clicks, one more gem is inlaid and the other is refused with the
        // gem-kinds message, leaving 1 in the bag. The panel text lists hole 2.
        Click("Canvas/ShowObject/InlayEquipment/Gems/Gems (0)");
        Click("Canvas/ShowObject/InlayEquipment/Gems/Gems (0)");
        Assert.Contains("四颗宝石至少需要三种类型", Log);
        Assert.Equal(1, Count("三级攻击宝石"));
        Assert.Contains("孔2:", TextAt("Canvas/ShowObject/Text2"));

        // Clicking Hole0 removes that gem: the hole is marked unused, and the gem returns to the
        // bag.
        Click("Canvas/ShowObject/InlayEquipment/Hole0");
        Assert.False(P.E1hole[0].use);
        Assert.Equal(2, Count("三级攻击宝石"));
    }

    [Fact]
    public void SpecialGearTakesEveryGemAndTheArtifactNoIntensify()
    {
        // Reaching level 30 raises special slot 10 to level 30. A level-30 slot-0 piece offers 2
        // gem choices, and a slot-3 piece offers 4.
        P.level = 29;
        P.AddExp(1e6f);
        Assert.Equal(30, P.equipmentlist[10].level);
        Wear(Piece(0, 30));
        Click("Canvas/ShowObject/Content/Make/Inlay");
        Assert.Equal(2, Gems);
        Wear(Piece(3, 30));
        Click("Canvas/ShowObject/Content/Make/Inlay");
        Assert.Equal(4, Gems);

        // Slot 10 refuses intensify with the special-gear message but still offers 4 inlay
        // choices. The second choice puts a level-three attack gem in E11hole[0], adding 60
        // attack.
        Click("Canvas/Role/State/EquipmentItem10");
        Click("Canvas/ShowObject/Content/Make/Intensify");
        Assert.Contains("特殊装备无法加工", Log);
        Click("Canvas/ShowObject/Content/Make/Inlay");
        Assert.Equal(4, Gems);
        float attack = P.attack;
        Click("Canvas/ShowObject/InlayEquipment/Gems/Gems (1)");
        Assert.Equal("三级攻击宝石", P.E11hole[0].nickName);
        Assert.Equal(attack + 60, P.attack, 1);
    }

    [Fact]
    public void InscriptionAddsTenPercentOfTheBaseOnce()
    {
        P.AddGold(100000);
        Equipment e = Wear(Piece(4, 0));
        // Inscription on a slot-4 piece raises intensifyDefence by 10%, for example 50 to 55,
        // costs 1000 gold and adds [铭] to the text. A second try is refused and charges nothing.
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
        // Selling a level-10, 3-star piece pays (10 + 10) × 3 × 10 = 600 gold.
        Equipment e = Piece(2, 10, 3);
        Click("Canvas/UpFunction/FunctionBar_Article/Equipment");
        Press(K.poolKnapsack[0]);
        Click("Canvas/ShowObject/Content/Sell");
        Assert.Empty(K.equipmentList);
        Assert.Equal((10 + 10) * 3 * 10, P.gold);

        // With maxBagCount at 2, the second piece locked and a third piece added, the bag clears
        // down to 2 and keeps the locked one.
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
        // Exactly maxExp reaches level 2, and that level's reward is the single bag piece, of
        // madeType 6.
        P.AddExp(P.maxExp);
        Assert.Equal(2, P.level);
        Assert.Equal(6, K.equipmentList.Single().madeType);
        Assert.Contains("恭喜你升到2级", Log);

        // At level 59 a huge exp gain does not level up, and exp is capped at five times maxExp.
        P.level = 59;
        P.AddExp(1e9f);
        Assert.Equal(59, P.level);
        Assert.Equal(P.maxExp * 5, P.exp);
    }

    [Fact]
    public void TransferNeedsItsMaterialsAndThenRebirths()
    {
        P.level = 59;
        P.art = Art.XingXiu;
        // Without materials, Transfer returns false, rb stays Zero and the message to break
        // through is logged.
        Assert.False(P.Transfer());
        Assert.Equal(Rebirth.Zero, P.rb);
        Assert.Contains("突破至筑基", Log);

        // Normal kills give 魂魄 and true kills give 魔核; with the bagged materials, Transfer
        // succeeds. Attack rises by 7% (1000 would become 1070), heart2 is put in use, all 50 小魔石
        // and one of the two 强化石 are used, and level 60 becomes reachable.
        P.AddKillCount(20000, false);
        P.AddKillCount(30, true);
        Assert.Equal(20000, Count("魂魄"));
        Assert.Equal(30, Count("魔核"));
        Bag("小魔石", 50);
        Bag("强化石", 2);
        Bag("碎石头", 360);
        P.CalculateBaseAttribute();
        float attack = P.attack;
        Assert.True(P.Transfer());
        Assert.Equal(Rebirth.One, P.rb);
        Assert.Equal(attack * 1.07f, P.attack, 1);
        Assert.True(P.heart2.use);
        Assert.Equal(0, Count("小魔石"));
        Assert.Equal(1, Count("强化石"));
        P.AddExp(1e9f);
        Assert.Equal(60, P.level);
    }

    [Fact]
    public void ResetCardsRefillTheirOwnMapsAndTotalScoreKeepsTheBestFloors()
    {
        LogCopy copy = new LogCopy { maptype = 2, alreadyCount = 3 }, secret = new LogCopy { maptype = 3, alreadyCount = 1 };
        LogCopy boss = new LogCopy { maptype = 4, birthtime = "2024-01-01" }, endless = new LogCopy { id = "5070095", maxFloor = 44 };
        P.logCopy.AddRange(new[] { copy, secret, boss, endless, new LogCopy { id = "5070103", maxFloor = 3 }, new LogCopy { id = "5070105", maxFloor = 4 } });
        // The reset card sets the copy map's alreadyCount to 0 and its limit to 3 and leaves the
        // secret map alone. The secret card does the same with a limit of 1, and the BOSS card
        // clears the boss record's birthtime.
        Bag("副本重置卡");
        Use("副本重置卡");
        Assert.Equal(new[] { 0, 3, 1, 0 }, new[] { copy.alreadyCount, copy.limitCount, secret.alreadyCount, secret.limitCount });
        Bag("秘境刷新卡");
        Use("秘境刷新卡");
        Assert.Equal(new[] { 0, 3, 0, 1 }, new[] { copy.alreadyCount, copy.limitCount, secret.alreadyCount, secret.limitCount });
        Assert.NotNull(boss.birthtime);
        Bag("BOSS刷新卡");
        Use("BOSS刷新卡");
        Assert.Null(boss.birthtime);

        // Lowering the endless record's maxFloor from 44 to 10 leaves endlessScore at 45, so the
        // best floor is kept.
        P.TotalScore();
        Assert.Equal(45, P.endlessScore);
        Assert.Equal(7, P.answerScore);
        endless.maxFloor = 10;
        P.TotalScore();
        Assert.Equal(45, P.endlessScore);
    }

    [Fact]
    public void VipTiersFollowTheScore()
    {
        // Each tuple holds a score, the tier it should give, and the text UpdateVIP should return.
        // For example, 100 gives tier 1 and returns "3000", and 1000000 returns "Infinity".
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
        // Commonly tags 【攻】 and scales attack and exp by 1.5 (100 to 150, 10 to 15). Normal with
        // false adds [攻] and raises attack to 180 while exp stays 15. Lord appends 【强攻】, and a
        // strengthenCount of 2 prints as "+2".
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
        m.strengthenCount = 2;
        Assert.Equal("+2", m.GetStrengthenCount());
    }
}
