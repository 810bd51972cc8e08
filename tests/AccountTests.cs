/*
 * Loads the loading and main scenes, clicks their buttons and checks the account, version,
 * cloud-save and operator results against the rows kept on the server. Server logs in through the
 * BmobUnity component of HelloBmob.manager and returns the row that the login callback handed
 * over. SetServer changes that row and writes it back with UpdateUser, so a test can set up what
 * the server holds before the game reads it. Each test loads a scene before it touches
 * HelloBmob.manager, and most end by asserting that no script exception was caught.
 */
using System;
using System.IO;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

/// <summary>Accounts, the version check, the loading scene and the operator calls, against the Bmob stand-in.</summary>
public class AccountTests : GameTest
{
    /// <summary>The account's row as a login gives it.</summary>
    private static MyBmobUser Server(string account)
    {
        // Stays null unless the login callback runs before Login returns, so the helper depends on
        // the login answering at once.
        MyBmobUser user = null;
        HelloBmob.manager.GetComponent<BmobUnity>().Login<MyBmobUser>(account, "YOUR_ACCOUNT_PASSWORD", (resp, e) => user = resp);
        return user;
    }

    /// <summary>Changes an account's row on the server, as an operator would.</summary>
    private static void SetServer(string account, Action<MyBmobUser> change)
    {
        var user = Server(account);
        change(user);
        // The row is written back under its own objectId and sessionToken; the Assert.Null inside
        // the callback can fail the test only if the callback runs.
        HelloBmob.manager.GetComponent<BmobUnity>().UpdateUser(user.objectId, user, user.sessionToken, (resp, e) => Assert.Null(e));
    }

    [Fact]
    public void FirstStartSignsUpAndSecondStartLogsInToTheSameAccount()
    {
        Load("Loading");
        Assert.NotNull(HelloBmob.mbu);
        var id = HelloBmob.mbu.objectId;
        Assert.Equal(1, PlayerPrefs.GetInt("ALREADYSIGN"));
        Assert.Equal(HelloBmob.manager.myaccount, At("Canvas/FindAccount/InputField").GetComponent<UnityEngine.UI.InputField>().text);
        // the signature check stops the start before the version check
        Assert.Null(HelloBmob.notice);
        Assert.False(At("Canvas").GetComponent<Loading>().enabled);

        // Clearing the user forces the second Load to log in again; the objectId check then proves
        // it reached the account made by the first start.
        HelloBmob.mbu = null;
        Load("Loading");
        Assert.Equal(id, HelloBmob.mbu.objectId);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void AStartWithAWrongPasswordSaysWrongNameOrPassword()
    {
        Load("Loading");
        // The password on the server no longer matches the stored credentials, so the next start's
        // login must fail and leave mbu null.
        SetServer(HelloBmob.manager.myaccount, u => u.password = "another");
        HelloBmob.mbu = null;
        Load("Loading");
        Assert.Null(HelloBmob.mbu);
        Assert.Contains(Tips(), t => t.StartsWith("02用户名或密码不正确\n" + HelloBmob.manager.myaccount));
    }

    [Fact]
    public void AVersionCheckWithinThreeVersionsEnablesLoadingWhichLoadsTheMainScene()
    {
        Load("Loading");
        // The client is at 1.0.0, as the later version tip expects, so 1.0.4 is four versions
        // ahead and keeps Loading disabled, while 1.0.3 is three ahead and enables it.
        SetServer("ALL3", u => u.version = "1.0.4");
        HelloBmob.manager.CheckVersion(true);
        Assert.False(At("Canvas").GetComponent<Loading>().enabled);
        Assert.Equal("版本过低，请下载最新版本", TextAt("Canvas/PercentText"));

        SetServer("ALL3", u => u.version = "1.0.3");
        HelloBmob.manager.CheckVersion(true);
        Assert.True(At("Canvas").GetComponent<Loading>().enabled);
        // With the default 0.1 s frames this runs about five frames, then about ten more, which
        // gives Loading time to show its text and then load the main scene.
        EngineLoop.Run(0.5f);
        Assert.StartsWith("正在加载", TextAt("Canvas/PercentText"));
        EngineLoop.Run(1);
        Assert.NotNull(GameObject.Find("GameObjectBU"));
        // The Canvas found now belongs to the main scene, which holds no Loading, so a null result
        // shows the scene switch happened.
        Assert.Null(GameObject.Find("Canvas").GetComponent<Loading>());
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void OperatorCallsZeroTheRankColumnsAndUploadFiles()
    {
        Load("Loading");
        // Nonzero values are set first so that the zeros read back afterwards prove the reset
        // wrote them.
        SetServer("ALL3", u => { u.rankce = 9; u.ranklevel = 8; u.rankpvp = 7; u.rankanswer = 6; u.rankendless = 5; });
        HelloBmob.manager.ResetServer();
        Assert.Contains("重置完毕", Tips());
        var all3 = Server("ALL3");
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { all3.rankce, all3.ranklevel, all3.rankpvp, all3.rankanswer, all3.rankendless });

        var file = Path.Combine(folder, "up.txt");
        File.WriteAllText(file, "存档文件");
        // The missing path is passed along with the real one; the upload must not stop, and
        // nothing under that name may reach the store.
        HelloBmob.manager.FileUpLoad(new[] { file, Path.Combine(folder, "missing.txt") });
        var store = File.ReadAllText(BmobServer.dataFile);
        // The server's data file is read as text, and the uploaded bytes are expected there in
        // Base64.
        Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(file)), store);
        Assert.DoesNotContain("missing.txt", store);
        Assert.Empty(EngineLoop.exceptions);
    }

    /// <summary>
    /// Path prefix of the setting panel's buttons, shared by the cloud tests.
    /// </summary>
    private const string Setting = "Canvas/TopPanel/SettingPanel/";

    private static CloudCount Counts()
    {
        // The readCloud column holds the CloudCount counters as JSON, parsed here with the same
        // JsonUtility the game uses.
        return (CloudCount)JsonUtility.FromJson(Server(HelloBmob.manager.myaccount).readCloud, typeof(CloudCount));
    }

    [Fact]
    public void TheVersionCheckSaysUpToDateOffersTheUpdateOfANewerVersionAndShowsTheNotice()
    {
        Load("Main");
        HelloBmob.manager.CheckVersion(true);
        Assert.Contains("已经是最新版本", Tips());

        SetServer("ALL3", u => u.version = "1.0.1");
        // With the server now one version ahead, the tip must show both versions and the update
        // button must be shown.
        Click(Setting + "Sign");
        Assert.Contains("当前版本为1.0.0\n<color=red>最新版本为1.0.1</color>", Tips());
        var update = HelloBmob.manager.go.transform.Find("Other");
        Assert.True(update.gameObject.activeSelf);
        Assert.Equal("更新", update.GetComponentInChildren<UnityEngine.UI.Text>().text);

        // About thirty frames, after which the notice panel is expected to be open with the
        // server's notice text.
        EngineLoop.Run(3);
        Assert.True(At("Canvas/Notice").activeSelf);
        Assert.Equal(Server("ALL3").notice, TextAt("Canvas/Notice/Text"));
        Click("Canvas/Notice/AboutGame");
        Assert.Contains(Tips(), t => t.StartsWith("作者：") && t.Contains("当前版本：1.0.0"));
        // Console.Out is swapped so that the output of the group button's click can be read, and
        // it is restored before the assertion.
        var console = Console.Out;
        var output = new System.IO.StringWriter();
        Console.SetOut(output);
        Click("Canvas/Notice/AddGroup");
        Console.SetOut(console);
        Assert.StartsWith("OpenURL: https://group.example/?k=group", output.ToString());
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void CloudSaveStoresTheSaveAndCloudLoadWritesItBackBothCounted()
    {
        Load("Main");
        // Two clicks on the button lead to a single counted save, as the currentSave of 1 below
        // shows.
        Click(Setting + "Cloud");
        Click(Setting + "Cloud");
        Assert.Contains("保存完毕", Tips());
        var keys = new[] { "PlayerInformation", "equipmentList", "itemList" };
        var saved = keys.Select(PlayerPrefs.GetString).ToArray();
        var me = Server(HelloBmob.manager.myaccount);
        Assert.Equal(saved, new[] { me.playerdata, me.playerdata2, me.playerdata3 });
        Assert.Equal(1, Counts().currentSave);

        // Clearing the local saves makes it visible when the cloud load writes them back.
        foreach (var k in keys) PlayerPrefs.SetString(k, string.Empty);
        Click(Setting + "ReadCloud");
        Click(Setting + "ReadCloud");
        // One frame lets the pending scene load run, since a load happens at the start of the next
        // frame; the Loading found afterwards shows that the loading scene was built.
        EngineLoop.Frame();
        Assert.NotNull(At("Canvas").GetComponent<Loading>());
        Assert.Equal(saved, keys.Select(PlayerPrefs.GetString).ToArray());
        Assert.Equal(1, Counts().currentDownLoad);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void CloudSaveAndLoadAreRefusedPastTheirLimits()
    {
        Load("Main");
        // The counters are set to 470 saves and 3 loads, past both limits, so both actions must be
        // refused and the counts left as they were.
        SetServer(HelloBmob.manager.myaccount, u => u.readCloud = JsonUtility.ToJson(new CloudCount { clear = true, currentSave = 470, currentDownLoad = 3 }));
        Click(Setting + "Cloud");
        Click(Setting + "Cloud");
        Assert.Contains("次数不足", Tips());
        Click(Setting + "ReadCloud");
        Click(Setting + "ReadCloud");
        // Two equal tips, one from the refused save and one from the refused load.
        Assert.Equal(2, Tips().Count(t => t == "次数不足"));
        // A refused save leaves the server's save column as it was, which is null for this
        // account.
        Assert.Null(Server(HelloBmob.manager.myaccount).playerdata);
        Assert.Equal(470, Counts().currentSave);
        Assert.Equal(3, Counts().currentDownLoad);
        // No Loading on the Canvas means the refused load started no scene change.
        Assert.Null(At("Canvas").GetComponent<Loading>());
    }
}
