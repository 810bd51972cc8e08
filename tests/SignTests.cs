/*
 * Tests daily sign-in, the two month cards and offline energy, all of which depend on network time
 * that GetNetTime fetches from the url kept in Scenes.timeUrl. Enter backdates the player's only
 * sign entry to yesterday so that a sign-in today is allowed. Sign clicks the button and then runs
 * the engine for some seconds, so the time request and the reward steps can finish. Rewards are
 * checked through bag counts by item name and through the log.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Daily sign-in and month cards (Setting's Sign button), offline energy, and the time stand-in behind them.</summary>
public class SignTests : GameTest
{
    private static Player P { get { return StartBattle.player; } }

    /// <summary>
    /// Returns 0 when there is no stack of that name, so a missing item and an empty one read the
    /// same.
    /// </summary>
    private static float Count(string name)
    {
        var item = UIManager.manager.GetBagItem(name);
        return item == null ? 0 : item.count;
    }

    private static bool Logged(string text)
    {
        return HelloBmob.manager.loglist.Any(l => l.Contains(text));
    }

    /// <summary>Enters the main game with a player of that level who was created yesterday.</summary>
    private void Enter(int level)
    {
        Load("Main");
        P.level = level;
        // Sign entries are stored as encrypted yyyy-MM-dd dates; yesterday's date makes today
        // count as a new day.
        P.log.signlist[0] = EncryptionCode.Encrypt(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
    }

    private static void Sign(float seconds = 0.5f)
    {
        Click("Canvas/TopPanel/SettingPanel/Sign");
        // Half a second is enough for a refused sign-in; the granted one below runs for 3 seconds.
        EngineLoop.Run(seconds);
    }

    [Fact]
    public void SignInFromLevel35GivesTheDayRewardsOncePerDay()
    {
        Enter(34);
        Sign();
        // Level 34 is refused, and no sign entry or reward is added.
        Assert.True(Logged("35级才可以签到"));
        Assert.Single(P.log.signlist);
        Assert.Equal(0, Count("青椒肉丝"));

        P.level = 35;
        Sign(3);
        Assert.Equal(2, P.log.signlist.Count);
        Assert.Equal(1, Count("青椒肉丝"));
        Assert.Equal(1, Count("50元宝"));
        Assert.Equal(4, Count("易经"));
        Assert.True(Logged("新的一天也要元气满满喔！"));
        // The sign-in also saves, so the stored player already has two sign entries.
        Assert.Equal(2, (JsonUtility.FromJson(PlayerPrefs.GetString("PlayerInformation"), typeof(Player)) as Player).log.signlist.Count);

        Sign();
        // A second sign-in on the same day is refused and changes nothing.
        Assert.True(Logged("你已经签到过了"));
        Assert.Equal(2, P.log.signlist.Count);
        Assert.Equal(1, Count("青椒肉丝"));
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void MonthCardsGiveTheirRewardsAfterTheWaitUntilTheyExpire()
    {
        Enter(35);
        var today = DateTime.Now.ToString("yyyy-MM-dd");
        // cardlv and cardLV are separate flags: the first card runs 10 more days, and the second
        // ends today.
        P.cardlv = true;
        P.log.vipstartdate30 = today;
        P.log.vipenddate30 = DateTime.Now.AddDays(10).ToString("yyyy-MM-dd");
        P.cardLV = true;
        P.log.vipstartdate60 = today;
        P.log.vipenddate60 = today;

        Sign();
        // Card rewards come after a wait: nothing is given in the first half second, and the
        // rewards are there one second later.
        Assert.Equal(0, Count("咖喱饭"));
        EngineLoop.Run(1);
        Assert.Equal(1, Count("咖喱饭"));
        Assert.Equal(5, Count("龙鳞"));
        Assert.Equal(3, Count("10000元宝"));
        // A card that pays moves its start date to tomorrow, so it pays once per day.
        Assert.Equal(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), P.log.vipstartdate30);
        Assert.True(P.cardLV);

        // On the next step the card ending today expires: cardLV turns false, cardlv stays true,
        // no 青龙宝珠 is given, and both the player and the item list are saved.
        EngineLoop.Run(1);
        Assert.True(Logged("钻石月卡已经到期"));
        Assert.False(P.cardLV);
        Assert.True(P.cardlv);
        Assert.Equal(0, Count("青龙宝珠"));
        Assert.False((JsonUtility.FromJson(PlayerPrefs.GetString("PlayerInformation"), typeof(Player)) as Player).cardLV);
        Assert.Contains("咖喱饭", PlayerPrefs.GetString("itemList"));
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void LeavingAndEnteringAnHourLaterGrantsThatHoursEnergy()
    {
        Load("Main");
        // The exit stamp is first set two days back, so the check below shows that Exit rewrote it
        // to now.
        P.log.exittime = EncryptionCode.Encrypt(DateTime.Now.AddDays(-2).ToString());
        Click("Canvas/TopPanel/SettingPanel/Exit");
        Click("Canvas/TopPanel/SettingPanel/Exit");
        var saved = PlayerPrefs.GetString("PlayerInformation");
        var player = JsonUtility.FromJson(saved, typeof(Player)) as Player;
        var left = Convert.ToDateTime(EncryptionCode.Decrypt(player.log.exittime));
        // The stamp is stored encrypted in the save and must lie within a minute of now.
        Assert.InRange((DateTime.Now - left).TotalSeconds, 0, 60);

        // an hour passes: the exit stamp is an hour old when the player comes back
        player.log.exittime = EncryptionCode.Encrypt(left.AddHours(-1).ToString());
        // Writing the edited player back makes the next Load read the older stamp.
        PlayerPrefs.SetString("PlayerInformation", JsonUtility.ToJson(player));
        Load("Main");
        // Energy gained is seconds away times excessenergy; for example, 3600 s with excessenergy
        // 0.5 gives 1800. The range allows up to 60 more seconds.
        var expected = 3600 * P.excessenergy;
        Assert.InRange(P.energy - player.energy, expected, expected + 60 * P.excessenergy);
        Assert.True(Logged("离线1小时"));
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void WithoutTheTimeServerSignInSaysTheTimeIsWrong()
    {
        Enter(35);
        // Stopping the server makes the time request fail. The finally block starts a new server
        // and points Scenes.timeUrl and the camera's GetNetTime at its url, so later tests get
        // network time again.
        TimeServer.Stop();
        try
        {
            Sign();
        }
        finally
        {
            Scenes.timeUrl = TimeServer.Start();
            Camera.main.GetComponent<GetNetTime>().timeUrl = Scenes.timeUrl;
        }
        // The failed request shows a time-error tip and adds no sign entry.
        Assert.Contains(Tips(), t => t.Contains("时间异常"));
        Assert.Single(P.log.signlist);
        Assert.Empty(EngineLoop.exceptions);
    }
}
