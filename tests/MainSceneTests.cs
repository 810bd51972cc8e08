/*
 * Exercises the main scene end to end through the shared GameTest helpers. Each test loads "Main",
 * drives the UI with clicks, simulated keys and frame steps, and then checks the player in
 * StartBattle.player, the knapsack, PlayerPrefs, the tip dialogs and the log. Tests read the
 * player through the static P property, so a test that nulls StartBattle.player must reload the
 * scene before using P again. Several tests end by asserting that EngineLoop.exceptions is empty,
 * which catches errors thrown inside scene scripts during the frames the test ran.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main scene's start, saving and leaving, clearing the account, help, the character screen and the log.</summary>
public class MainSceneTests : GameTest
{
    /// <summary>
    /// Reads StartBattle.player on each use rather than caching it, so after a reload P is the
    /// player the new scene built.
    /// </summary>
    private static Player P { get { return StartBattle.player; } }

    [Fact]
    public void EnteringWithoutSaveMakesANewPlayerAndWithASaveRestoresHimAndHisBag()
    {
        // With no saved PlayerInformation, the load builds a level 1 player whose id comes from
        // HelloBmob.mbu.objectId and who has one bl entry and one sign entry.
        Load("Main");
        Assert.Equal(1, P.level);
        Assert.Equal(HelloBmob.mbu.objectId, P.id);
        Assert.Equal(Art.NONE, P.art);
        // On a new player, slot 10 of equipmentlist must be the treasure-type slot.
        Assert.Equal("法宝", P.equipmentlist[10].type);
        Assert.Single(P.bl);
        Assert.Single(P.log.signlist);
        Assert.Equal("元宝:0", TextAt("Canvas/Top/magiccoin"));
        Assert.False(At("Canvas/TopPanel/SettingPanel").activeSelf);

        P.AddYB(500);
        UIManager.manager.knapsack.AddItem(UIManager.manager.GetItem("6001299"), true, 3);
        UIManager.manager.knapsack.AddEquipment(new Equipment { id = UIManager.manager.GetID(), nickName = "青锋剑" }, true);
        // The save has to be written before the reload; without it, the second Load would make a
        // new player and the name, coin and bag checks would fail.
        UIManager.manager.SaveGame(false, true);
        var name = P.nickName;
        // Clearing the static player forces the next Load to rebuild it from the save instead of
        // reusing the object in memory.
        StartBattle.player = null;
        Load("Main");
        Assert.Equal(name, P.nickName);
        Assert.Equal("元宝:500", TextAt("Canvas/Top/magiccoin"));
        // The bag is searched by display name, taken from the config library entry for the same
        // id, so the 3 items added above must survive the save and load.
        Assert.Equal(3, UIManager.manager.GetBagItem(UIManager.manager.Loadconfig.library["6001299"].nickName).count);
        Assert.Equal("青锋剑", UIManager.manager.knapsack.equipmentList.Single().nickName);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void GetItemFindsByIdOrNameAndGivesAFreshCopy()
    {
        Load("Main");
        var entry = UIManager.manager.Loadconfig.library["6001299"];
        // Going by the assertions below, mode 1 matches an id and mode 0 matches a name; a name
        // passed with mode 1 gives null.
        var copy = UIManager.manager.GetItem("6001299", 1);
        Assert.Equal(entry.nickName, copy.nickName);
        // GetItem must return a new object, not the library entry, so setting copy.count below
        // leaves later lookups untouched.
        Assert.NotSame(entry, copy);
        copy.count = 99;
        Assert.NotEqual(99, UIManager.manager.GetItem(entry.nickName, 0).count);
        Assert.Null(UIManager.manager.GetItem(entry.nickName, 1));
        Assert.Null(UIManager.manager.GetItem("没有这个物品"));
        // GetID returns numeric strings that rise by one per call, so parsing two calls in a row
        // gives n and n + 1.
        var id = int.Parse(UIManager.manager.GetID());
        Assert.Equal(id + 1, int.Parse(UIManager.manager.GetID()));
    }

    [Fact]
    public void ExitTwiceOrEscapeThreeTimesSavesAndQuits()
    {
        Load("Main");
        // Counts Application.quitting events instead of letting the process exit; the handler is
        // removed in finally so later tests are not affected.
        int quits = 0;
        Action quit = () => quits++;
        Application.quitting += quit;
        try
        {
            Click("Canvas/TopPanel/SettingPanel/Exit");
            Assert.Equal(0, quits);
            // The first Exit click neither quits nor writes the save; only the second click does
            // both.
            Assert.Equal(string.Empty, PlayerPrefs.GetString("PlayerInformation"));
            Click("Canvas/TopPanel/SettingPanel/Exit");
            Assert.Equal(1, quits);
            Assert.NotEqual(string.Empty, PlayerPrefs.GetString("PlayerInformation"));

            // Deleting the save key lets the Escape part show that it writes the save again by
            // itself.
            PlayerPrefs.DeleteKey("PlayerInformation");
            for (int i = 0; i < 3; i++)
            {
                Input.SimulateKeyDown(KeyCode.Escape);
                EngineLoop.Frame();
                // Escape needs three presses: after presses 1 and 2, quits stays at 1 from the
                // Exit part, and the third press raises it to 2.
                Assert.Equal(i < 2 ? 1 : 2, quits);
            }
            Assert.Contains("再按二次退出游戏", Tips());
            Assert.NotEqual(string.Empty, PlayerPrefs.GetString("PlayerInformation"));
        }
        finally
        {
            Application.quitting -= quit;
        }
    }

    [Fact]
    public void ClearAllNeedsTheExactTextThenDeletesTheSaveAndReloadsLoading()
    {
        Load("Main");
        // Makes sure a save exists, so the last check shows that ClearAll removed it.
        UIManager.manager.SaveGame(false, true);
        Click("Canvas/TopPanel/SettingPanel/ClearAll");
        var input = At("Canvas/TopPanel/BGClick/InputField").GetComponent<InputField>();
        // With an empty input, Sure only shows a tip and deletes nothing.
        Click("Canvas/TopPanel/BGClick/Sure");
        Assert.Contains("再考虑一下吧", Tips());
        // A near-miss text is refused as well; the tip names the exact phrase required and the
        // save stays.
        input.text = "清号";
        Click("Canvas/TopPanel/BGClick/Sure");
        Assert.Contains(Tips(), t => t.Contains("我要清号"));
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("PlayerInformation"));

        input.text = "我要清号";
        Click("Canvas/TopPanel/BGClick/Sure");
        // One more frame lets the deletion and the switch to loading run before the checks.
        EngineLoop.Frame();
        Assert.Equal(string.Empty, PlayerPrefs.GetString("PlayerInformation"));
        // A Loading component on Canvas shows that the loading scene was entered.
        Assert.NotNull(GameObject.Find("Canvas").GetComponent<Loading>());
    }

    [Fact]
    public void HelpOpensTheHelpPanelAndTheQuestionPageAndIconsShowTheirTexts()
    {
        Load("Main");
        Click("Canvas/TopPanel/SettingPanel/Help");
        Assert.True(At("Canvas/TopPanel/HelpPanel").activeSelf);

        Click("Canvas/UpFunction/FunctionBar_Role/Button (4)");
        // The child at index 4 of the Question page has no named path, so it is clicked directly;
        // its answer text is checked below.
        Program.Click(At("Canvas/Role/Question").transform.GetChild(4).gameObject);
        Assert.StartsWith("强化可以", TextAt("Canvas/Role/Question/State"));
        Click("Canvas/ShowObject/IntensifyEquipment/QuestionIcon");
        Assert.Contains(Tips(), t => t.StartsWith("强化最高为15级"));
    }

    [Fact]
    public void EachRolePageShowsAndBlessingShowsStateAndPaysTheVipCompensationOnce()
    {
        Load("Main");
        // The order matches the FunctionBar_Role buttons: the first is named "Button" and later
        // ones "Button (i)".
        var pages = new[] { "State", "TheHeart", "Skill", "Blessing", "Question", "Achievement" };
        for (int i = 0; i < pages.Length; i++)
        {
            Click("Canvas/UpFunction/FunctionBar_Role/Button" + (i == 0 ? "" : " (" + i + ")"));
            // After each click, the matching page must be the only active one among the six.
            Assert.All(pages, p => Assert.Equal(p == pages[i], At("Canvas/Role/" + p).activeSelf));
        }
        Assert.Contains("累计签到:1次", TextAt("Canvas/Role/Blessing/State"));
        Assert.False(At("Canvas/Role/Blessing/Compensate").activeSelf);

        // A vipscore of 60000 shows as 60000 of 100000 and makes the compensation button appear
        // the next time Blessing opens.
        P.vipscore = 60000;
        Click("Canvas/UpFunction/FunctionBar_Role/Button (3)");
        Assert.Contains("60000/100000", TextAt("Canvas/Role/Blessing/State"));
        Assert.True(At("Canvas/Role/Blessing/Compensate").activeSelf);
        Click("Canvas/Role/Blessing/Compensate");
        // The second click must pay nothing: the counts stay at 1 of 6001240 and 4 of 6001299, and
        // the log says it was already claimed.
        Click("Canvas/Role/Blessing/Compensate");
        Assert.Equal(1, UIManager.manager.knapsack.itemList.Single(t => t.id == "6001240").count);
        Assert.Equal(4, UIManager.manager.knapsack.itemList.Single(t => t.id == "6001299").count);
        Assert.Contains("已经领取过了", HelloBmob.manager.loglist.Last());
        // Once the claim is recorded, reopening Blessing hides the button.
        Click("Canvas/UpFunction/FunctionBar_Role/Button (3)");
        Assert.False(At("Canvas/Role/Blessing/Compensate").activeSelf);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void TipsRollTipsAndTheLogShowTheirTextAndClearLogEmptiesIt()
    {
        Load("Main");
        HelloBmob.manager.ShowTip("对话框");
        Assert.Contains("对话框", Tips());
        HelloBmob.manager.ShowTip("第二个");
        // Clicking the top dialog closes it and leaves only the second tip.
        Click("Canvas/Dialog(Clone)");
        Assert.Equal(new[] { "第二个" }, Tips());
        HelloBmob.manager.ShowRollTip("滚动提示");
        var rolltips = At("Canvas/RollTip").transform;
        Assert.Contains(Enumerable.Range(0, rolltips.childCount), i => rolltips.GetChild(i).GetComponentInChildren<Text>().text == "滚动提示");
        HelloBmob.manager.Log("战斗日志");
        // The roll tip is also written to the log, so the big log ends with both lines in order.
        Assert.EndsWith("滚动提示\n战斗日志\n", TextAt("Canvas/Fight/BigLog/Viewport/Content/Text"));
        HelloBmob.manager.ClearLog();
        // ClearLog leaves a single completion line rather than an empty list.
        Assert.Equal(new[] { "清理完毕\n" }, HelloBmob.manager.loglist);
    }

    [Fact]
    public void ComponentsWithLittleBodyAttachAndRun()
    {
        Load("Main");
        Assert.NotNull(At("Canvas/Role/Icon").GetComponent<ChangeIcon>());
        Assert.NotNull(At("Canvas/UpFunction").GetComponent<StartUpDown>());
        Assert.NotNull(At("Canvas/Tasks").GetComponent<Tasks>());
        Assert.NotNull(At("Canvas/BOSS").GetComponent<BOSS>());
        Assert.False(At("Canvas/Role/Achievement").activeSelf);
        // On an inactive page, ShowAchievement only produces an in-development tip, and it must
        // throw nothing.
        At("Canvas/Role/Achievement").GetComponent<Achievement>().ShowAchievement(1);
        Assert.Contains("正在开发中", Tips());
        Assert.Empty(EngineLoop.exceptions);
    }
}
