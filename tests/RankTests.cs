/*
 * Tests the leaderboards kept in a cloud account's readCloud field, which holds all five boards as
 * one rank-encrypted string. Boards are separated by "#######" and each entry ends with "PPP".
 * SetBoards writes known data through BmobServer, Boards decrypts what the game stored, and
 * Qualify with CloudSave drives the game's own submission. The assertions check the order within
 * boards, the cut-off when a board is full, paging in the ranking panel and rank rewards.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

/// <summary>Leaderboards: submitted on a cloud save, downloaded into the panel and paged, rank rewards.</summary>
public class RankTests : GameTest
{
    private const string Panel = "Canvas/TopPanel/RankingPanel/";
    private static Player P { get { return StartBattle.player; } }

    /// <summary>
    /// Logs in and returns the account's fields, of which objectId, sessionToken and readCloud are
    /// used here.
    /// </summary>
    private static Dictionary<string, object> RankAccount()
    {
        return BmobServer.Login("Balalaxiaomuxian", "YOUR_ACCOUNT_PASSWORD");
    }

    /// <summary>The five boards as the rank account holds them, decrypted.</summary>
    private static string[] Boards()
    {
        // Splits into the five boards in the game's order: as the tests below show, index 0 ranks
        // by level and index 4 by endless score.
        return EncryptionCode.DecryptionRank((string)RankAccount()["readCloud"]).Split("#######");
    }

    /// <summary>Five equal boards of n players, as HelloBmob.Rank writes them; player i has the value 1000 - i everywhere.</summary>
    private static void SetBoards(int n, string myId = null, int myIndex = -1)
    {
        // Entry i gets id "p" + i, or myId at myIndex, scores of 1000 - i and a ce of 5000 - i, so
        // the list is already descending; for example, entry 1 has 999 and 4999. InvariantCulture
        // keeps the numbers free of locale formatting.
        var board = string.Concat(Enumerable.Range(0, n).Select(i => string.Format(CultureInfo.InvariantCulture,
            "{{\"id\":\"{0}\",\"nickname\":\"侠客ppp{1}\",\"artstr\":\"少林\",\"pvpScore\":{2},\"answerScore\":{2},\"endlessScore\":{2},\"ce\":{3},\"level\":{2},\"iconpath\":100}}PPP",
            i == myIndex ? myId : "p" + i, i, 1000 - i, 5000 - i)));
        var account = RankAccount();
        // Writes straight to the account with its session token and replaces whatever the game
        // stored there.
        BmobServer.UpdateUser((string)account["objectId"], (string)account["sessionToken"], new Dictionary<string, object>
        {
            { "readCloud", EncryptionCode.EncryptionRank(string.Join("#######", Enumerable.Repeat(board, 5))) }
        });
    }

    /// <summary>A player who meets the game's rules for the boards: five redeemed codes, an endless score, a sect.</summary>
    private static void Qualify(string id, float level)
    {
        P.id = id;
        P.level = level;
        // Five reward codes, a nonzero endless score and a sect; InitArt applies the sect.
        P.reward.AddRange(new[] { "a", "b", "c", "d", "e" });
        P.endlessScore = 10;
        P.art = Art.ShaoLin;
        P.InitArt();
    }

    private static void CloudSave()
    {
        // A cloud save takes two clicks on the Cloud button.
        Click("Canvas/TopPanel/SettingPanel/Cloud");
        Click("Canvas/TopPanel/SettingPanel/Cloud");
    }

    [Fact]
    public void CloudSaveSubmitsToAllBoardsRanksByValueAndLeavesOutPlayersBelowAFullBoard()
    {
        Load("Main");
        Qualify("first", 3);
        CloudSave();
        // The raw field is encrypted, so the plain id is absent from it while every decrypted
        // board contains it.
        Assert.DoesNotContain("\"first\"", (string)RankAccount()["readCloud"]);
        Assert.All(Boards(), b => Assert.Contains("\"first\"", b));
        Click("Canvas/Top/Ranking");
        // With one entry on the boards, the player is first on the level board the panel opens
        // with.
        Assert.Equal(P.nickName, TextAt(Panel + "Ranklist/RankItem1/Name"));

        P.id = "second";
        P.level = 7;
        P.endlessScore = 8;
        CloudSave();
        var boards = Boards();
        // Level 7 beats 3 on board 0, while endless score 10 beats 8 on board 4, so the order
        // flips between the two boards.
        Assert.True(boards[0].IndexOf("\"second\"") < boards[0].IndexOf("\"first\""));
        Assert.True(boards[4].IndexOf("\"first\"") < boards[4].IndexOf("\"second\""));

        // A full board of 100 players with values 1000 down to 901 leaves no room for a player at
        // level 7 and endless score 8.
        SetBoards(100);
        P.id = "third";
        CloudSave();
        Assert.DoesNotContain("third", string.Concat(Boards()));
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void APlayerWithoutASectEmptiesTheBoardsAndTheNextSubmitFillsThem()
    {
        Load("Main");
        P.reward.AddRange(new[] { "a", "b", "c", "d", "e" });
        P.endlessScore = 10;
        CloudSave();
        CloudSave();
        // A player without a sect leaves every board empty after saving.
        Assert.All(Boards(), b => Assert.Empty(b));
        Qualify("first", 3);
        CloudSave();
        Assert.All(Boards(), b => Assert.Contains("\"first\"", b));
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void ThePanelDownloadsPagesSwitchesBoardsAndCopiesAnId()
    {
        Load("Main");
        SetBoards(30);
        Click("Canvas/Top/Ranking");
        Assert.Equal("排行榜-等级", TextAt(Panel + "Text"));
        // Row 1 shows rank, name, sect and level value of the top entry.
        Assert.Equal(new[] { "1", "侠客ppp0", "少林", "1000" }, new[] { "Level", "Name", "Art", "Grade" }.Select(c => TextAt(Panel + "Ranklist/RankItem1/" + c)));

        // Pages hold 12 rows: page 2 starts at rank 13 and page 3 at rank 25. With 30 entries,
        // page 3 fills only 6 rows, so row 7 is hidden.
        Click(Panel + "Down");
        Assert.Equal("13", TextAt(Panel + "Ranklist/RankItem1/Level"));
        Click(Panel + "Down");
        Assert.Equal("25", TextAt(Panel + "Ranklist/RankItem1/Level"));
        Assert.False(At(Panel + "Ranklist/RankItem7").activeSelf);
        Click(Panel + "Last");
        Click(Panel + "Down");
        // After Last and Down, the current page is 9 and shows no row; First then Up gives page 1,
        // so Up does not go below 1.
        Assert.Equal(9, UIManager.manager.ranklist.currentPage);
        Assert.False(At(Panel + "Ranklist/RankItem1").activeSelf);
        Click(Panel + "First");
        Click(Panel + "Up");
        Assert.Equal(1, UIManager.manager.ranklist.currentPage);
        Assert.Equal("1", TextAt(Panel + "Ranklist/RankItem1/Level"));

        Click(Panel + "Rank2");
        Assert.Equal("排行榜-战力", TextAt(Panel + "Text"));
        // Rank2 switches to the combat power board, where row 2 is entry p1 with 5000 - 1.
        Assert.Equal("4999", TextAt(Panel + "Ranklist/RankItem2/Grade"));
        Click(Panel + "Ranklist/RankItem2");
        // Clicking a row copies that player's id to the system clipboard.
        Assert.Equal("p1", GUIUtility.systemCopyBuffer);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void RankRewardNeedsNinetyPlayersAndGivesTheItemByRank()
    {
        Load("Main");
        // The player sits at index 2, rank 3, on boards of only 60 entries, which is too few for a
        // reward.
        SetBoards(60, P.id, 2);
        HelloBmob.manager.GetRankReward();
        Assert.Contains("排行榜人数须大于90人才可领取", HelloBmob.manager.loglist.Last());
        Assert.Null(UIManager.manager.GetBagItem("易经"));

        SetBoards(100, P.id, 2);
        HelloBmob.manager.GetRankReward();
        // With 100 entries the reward is paid; the rank 3 level-board message carries *88, and the
        // bag ends with 88 * 4 of the item.
        Assert.Contains(HelloBmob.manager.loglist, l => l.Contains("获得等级榜第3名奖励") && l.Contains("*88"));
        Assert.Contains(HelloBmob.manager.loglist, l => l.Contains("获得百人道场第3名奖励"));
        Assert.Equal(88 * 4, UIManager.manager.GetBagItem("易经").count);
        Assert.Empty(EngineLoop.exceptions);
    }
}
