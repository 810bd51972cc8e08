/*
 * Drives the VIP gift viewer on the Blessing page inside the started game that PlayTest supplies.
 * After each page move, unlock or claim, the test checks through the Get property whether the
 * claim button is visible. A tier can be claimed once, and the card pages never show the button.
 */
using UnityEngine;
using Xunit;

/// <summary>The VIP gift pages on the Blessing page and the claim.</summary>
public class VipTests : PlayTest
{
    const string Panel = "Canvas/Role/Blessing/VIPViewPanel/";

    static bool Get { get { return At(Panel + "Get").activeSelf; } }

    [Fact]
    public void TheGiftPagesPageUpDownAndToTheCardsAndATierAtOrBelowTheVipIsClaimedOnce()
    {
        Click("Canvas/UpFunction/FunctionBar_Role/Button (3)");
        Click("Canvas/Role/Blessing/VIPView");
        Assert.True(At(Panel.TrimEnd('/')).activeSelf);
        Assert.Contains("签到可获得1倍奖励", TextAt(Panel + "Text"));
        Assert.Equal("VIP1专享礼包", TextAt(Panel + "VIPViewUp/Text"));
        Assert.False(Get);

        // Setting isClear to "1" makes the VIP1 tier claimable on reopening; the second Get click
        // gives nothing more.
        HelloBmob.mbu.isClear = "1";
        Click("Canvas/Role/Blessing/VIPView");
        Assert.True(Get);
        Click(Panel + "Get");
        Click(Panel + "Get");
        Assert.Equal(1, Count("首充礼包"));
        Assert.False(Get);
        Click(Panel + "VIPViewDown");
        Assert.False(Get);

        Click(Panel + "VIPViewUp");
        Assert.Contains("VIP1专享礼包", TextAt(Panel + "Text"));
        Assert.False(Get);
        // After vipscore 100 and UpdateVIP, moving up and back down shows a tier within the new
        // level that has not yet been claimed.
        P.vipscore = 100;
        P.UpdateVIP();
        Click(Panel + "VIPViewUp");
        Click(Panel + "VIPViewDown");
        Assert.True(Get);

        // The Gold and Gem card pages show no claim button, and Up and Down move between the two
        // cards.
        Click(Panel + "Gold");
        Assert.Contains("黄金礼包每日可领取", TextAt(Panel + "Text"));
        Assert.False(Get);
        Click(Panel + "Gem");
        Assert.Contains("钻石礼包每日可领取", TextAt(Panel + "Text"));
        Click(Panel + "VIPViewUp");
        Assert.Contains("钻石礼包每日可领取", TextAt(Panel + "Text"));
        Click(Panel + "VIPViewDown");
        Assert.Contains("黄金礼包每日可领取", TextAt(Panel + "Text"));
        Assert.Empty(EngineLoop.exceptions);
    }
}
