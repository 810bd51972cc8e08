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
        MyBmobUser user = null;
        HelloBmob.manager.GetComponent<BmobUnity>().Login<MyBmobUser>(account, "YOUR_ACCOUNT_PASSWORD", (resp, e) => user = resp);
        return user;
    }

    /// <summary>Changes an account's row on the server, as an operator would.</summary>
    private static void SetServer(string account, Action<MyBmobUser> change)
    {
        var user = Server(account);
        change(user);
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

        HelloBmob.mbu = null;
        Load("Loading");
        Assert.Equal(id, HelloBmob.mbu.objectId);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void AStartWithAnAccountTheServerDoesNotKnowSaysWrongNameOrPassword()
    {
        PlayerPrefs.SetInt("ALREADYSIGN", 1);
        Load("Loading");
        Assert.Null(HelloBmob.mbu);
        Assert.Contains(Tips(), t => t.StartsWith("02用户名或密码不正确\n" + HelloBmob.manager.myaccount));
    }

    [Fact]
    public void AVersionCheckWithinThreeVersionsEnablesLoadingWhichLoadsTheMainScene()
    {
        Load("Loading");
        SetServer("ALL3", u => u.version = "1.0.4");
        HelloBmob.manager.CheckVersion(true);
        Assert.False(At("Canvas").GetComponent<Loading>().enabled);
        Assert.Equal("版本过低，请下载最新版本", TextAt("Canvas/PercentText"));

        SetServer("ALL3", u => u.version = "1.0.3");
        HelloBmob.manager.CheckVersion(true);
        Assert.True(At("Canvas").GetComponent<Loading>().enabled);
        EngineLoop.Run(0.5f);
        Assert.StartsWith("正在加载", TextAt("Canvas/PercentText"));
        EngineLoop.Run(1);
        Assert.NotNull(GameObject.Find("GameObjectBU"));
        Assert.Null(GameObject.Find("Canvas").GetComponent<Loading>());
    }

    [Fact]
    public void OperatorCallsZeroTheRankColumnsAndUploadFiles()
    {
        Load("Loading");
        SetServer("ALL3", u => { u.rankce = 9; u.ranklevel = 8; u.rankpvp = 7; u.rankanswer = 6; u.rankendless = 5; });
        HelloBmob.manager.ResetServer();
        Assert.Contains("重置完毕", Tips());
        var all3 = Server("ALL3");
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { all3.rankce, all3.ranklevel, all3.rankpvp, all3.rankanswer, all3.rankendless });

        var file = Path.Combine(folder, "up.txt");
        File.WriteAllText(file, "存档文件");
        HelloBmob.manager.FileUpLoad(new[] { file, Path.Combine(folder, "missing.txt") });
        var store = File.ReadAllText(BmobServer.dataFile);
        Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(file)), store);
        Assert.DoesNotContain("missing.txt", store);
        Assert.Empty(EngineLoop.exceptions);
    }
}
