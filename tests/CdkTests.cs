/*
 * Tests redeem codes and the operator tool that records recharges. The constructor makes the test
 * folder current before the scene loads, so the tool's XML is written inside that folder. Dispose
 * restores the directory and then runs GameTest's cleanup. Record fills the tool's inputs and
 * presses AddCDK, and Redeem goes through the player's CDK dialog. The cases pair the two and
 * check bag counts along with log and dialog messages.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Redeem codes: the role screen's CDK button, and the operator tool on Canvas/CCDK that records recharges in its XML
/// (its path, relative here, lands in the test's own folder) and uploads them to the redeem-code account.
/// </summary>
public class CdkTests : GameTest, IDisposable
{
    private const string Xml = "F:/MainGodSp2018/MainGodSp/Assets/WebPlayerTemplates/XML/CCDK.xml";
    /// <summary>
    /// Captured before the constructor changes the directory, so Dispose can put it back.
    /// </summary>
    private readonly string cwd = Environment.CurrentDirectory;

    public CdkTests()
    {
        // Both steps come before Load, because the scene's scripts start and can touch the XML
        // while Load plays.
        Directory.CreateDirectory(Path.Combine(folder, Path.GetDirectoryName(Xml)));
        Environment.CurrentDirectory = folder;
        Load("Main");
    }

    void IDisposable.Dispose()
    {
        // Restores the directory first, then runs the base cleanup that deletes the folder.
        Environment.CurrentDirectory = cwd;
        Dispose();
    }

    private static CCDK Tool { get { return At("Canvas/CCDK").GetComponent<CCDK>(); } }

    /// <summary>
    /// Unlike PlayTest's Log, entries here are separated by newlines.
    /// </summary>
    private static string Log { get { return string.Join("\n", HelloBmob.manager.loglist) + string.Join("\n", Tips()); } }

    private static float Count(string name)
    {
        Item item = UIManager.manager.GetBagItem(name);
        return item == null ? 0 : item.count;
    }

    private static void Type(string path, string text)
    {
        // GetComponentInChildren lets the path name an object whose InputField sits on it or on
        // one of its children.
        At(path).GetComponentInChildren<InputField>().text = text;
    }

    private static void Redeem(string code)
    {
        Click("Canvas/Role/State/BGClick/CDK");
        Type("Canvas/TopPanel/BGClick/InputField", code);
        Click("Canvas/TopPanel/BGClick/Sure");
    }

    /// <summary>Records a recharge (30 unless given) for the id with AddCDK and returns the code the tool shows.</summary>
    private static string Record(string id, string rmb = "30")
    {
        Type("Canvas/CCDK/gameID", id);
        Type("Canvas/CCDK/rmb", rmb);
        Click("Canvas/CCDK/AddCDK");
        return At("Canvas/CCDK/ShowCDK").GetComponent<InputField>().text;
    }

    [Fact]
    public void TheDailyCodeGivesItsWelfareOnceADay()
    {
        // The daily code gives one 鱼香肉丝 and two 10000元宝. A second use on the same day is refused,
        // and the counts stay as they were.
        Redeem("20185182018");
        Assert.Equal(1, Count("鱼香肉丝"));
        Assert.Equal(2, Count("10000元宝"));
        Redeem("20185182018");
        Assert.Contains("明天再来吧", Log);
        Assert.Equal(1, Count("鱼香肉丝"));
    }

    [Fact]
    public void EmptyAndShortCodesAreRefused()
    {
        // A blank code and a four-character code get different prompts, read from the open
        // dialogs.
        Redeem("  ");
        Assert.Contains("在群里回复“礼包”即可得到CDK...", Tips());
        Redeem("ab12");
        Assert.Contains("在群里回复“CDK”即可得到CDK...", Tips());
    }

    [Fact]
    public void ARecordedAndUploadedCodeIsRedeemedOnceByItsPlayer()
    {
        // goldVip is set to 1 through the console command, so the record carries a gold card.
        Program.Execute("type Canvas/CCDK/goldVip 1");
        string code = Record(StartBattle.player.id);
        Person record = Tool.QueryObjectID(StartBattle.player.id)[0];
        Assert.Equal(1, record.GoldCard);
        Assert.EndsWith("+6001350-1", record.reward);
        // SureCDK uploads the records. The player's own code then yields 40 VIP积分卡 and a 黄金月卡, and
        // a second use is refused without adding more.
        Click("Canvas/CCDK/SureCDK");
        Assert.Contains("生成CDK成功", Tips());
        Redeem(code);
        Assert.Equal(40, Count("VIP积分卡"));
        // The card's 30 leaves no 元宝 score beyond the one every recharge gets.
        Assert.Equal(1, Count("10000元宝"));
        Assert.Equal(1, Count("黄金月卡"));
        Redeem(code);
        Assert.Contains("已经使用过了哦", Log);
        Assert.Equal(40, Count("VIP积分卡"));
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void AnotherPlayersCodeIsRefused()
    {
        // A code recorded for a different id is refused with the permission message, and nothing
        // is added.
        string code = Record("someoneelse");
        Click("Canvas/CCDK/SureCDK");
        Redeem(code);
        Assert.Contains("无使用权限", Log);
        Assert.Equal(0, Count("VIP积分卡"));
    }

    [Fact]
    public void CreateAllCdkUploadsItsListAndAnExpiredCodeSaysSo()
    {
        // One frame after CreateALLCDK lets the upload finish. Redeeming a listed code then opens
        // the expiry dialog and gives nothing.
        Tool.CreateALLCDK();
        EngineLoop.Frame();
        Redeem("2018082901");
        Assert.Contains(Tips(), t => t.StartsWith("该CDK已经过期\n2018-09-01"));
        Assert.Equal(0, Count("10000元宝"));
    }

    [Fact]
    public void QueryIdFindsTheRecordsOfAnIdAndUpDateXmlRenumbersRecordZero()
    {
        // Two records for aaaaaa and one for bbbbbb: QueryObjectID finds 2 for aaaaaa, and the
        // QueryID button on bbbbbb logs one record found.
        Record("aaaaaa");
        Record("bbbbbb");
        string second = Record("aaaaaa");
        Assert.Equal(2, Tool.QueryObjectID("aaaaaa").Count);
        Type("Canvas/CCDK/gameID", "bbbbbb");
        Click("Canvas/CCDK/QueryID");
        Assert.Contains("找到1条记录", Log);
        Assert.Equal("AAAAAA3130", second);
        // A 200 recharge gives a different reward suffix from the 30 ones.
        Record("cccccc", "200");
        Assert.EndsWith("+6001339-131", Tool.QueryObjectID("cccccc")[0].reward);

        // After UpDateXml, the first record's Index is 1000 and the third's is 2.
        Tool.UpDateXml();
        var doc = new XmlDocument();
        doc.Load(Path.GetFullPath(Xml));
        var records = doc.DocumentElement.ChildNodes;
        Assert.Equal("1000", ((XmlElement)records[0]).GetAttribute("Index"));
        Assert.Equal("2", ((XmlElement)records[2]).GetAttribute("Index"));
    }
}
