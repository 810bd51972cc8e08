/*
 * Tests the repair buttons under Canvas/Fixed, the GoldFinger cheat panel, the chat box and the
 * file helpers reached from the main scene. GoldFinger is attached only when Application.platform
 * is an editor platform at scene load, so tests that need it set the platform first and then load.
 * The Add helper puts items in the knapsack and returns the stack, so a test can change that
 * stack's flags or count.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The repair panel, the editor-only cheat panel, the chat box and the file utilities, from the main scene.</summary>
public class PanelTests : GameTest
{
    private static Player P { get { return StartBattle.player; } }
    private static Knapsack Bag { get { return UIManager.manager.knapsack; } }

    /// <summary>
    /// Returns the first stack with that id after the add, which is what the tests then lock or
    /// empty.
    /// </summary>
    private static Item Add(string id, int count)
    {
        Bag.AddItem(UIManager.manager.GetItem(id), true, count);
        return Bag.itemList.Find(t => t.id == id);
    }

    [Fact]
    public void FixedButtonsRepairThePlayersLogsBagAndId()
    {
        Load("Main");
        // The Collection button must clear the empty LogCopy added here.
        P.logcollection.Add(new LogCopy());
        Click("Canvas/Fixed/Collection");
        Assert.Empty(P.logcollection);

        var scroll = Add("6001221", 3);
        // The locked item must survive SpeedClear, which sells only the unlocked scroll stack.
        Add("6001222", 1).lockItem = true;
        Click("Canvas/Fixed/SpeedClear");
        // Selling pays the YB price times the count times 0.9, truncated to an int.
        Assert.Equal((int)(scroll.YBprice * 3 * 0.9f), P.YB);
        Assert.DoesNotContain(scroll, Bag.itemList);
        Assert.NotNull(Bag.itemList.Find(t => t.id == "6001222"));

        var empty = Add("6001201", 1);
        // A stack whose count is zero is what ClearBag removes.
        empty.count = 0;
        Click("Canvas/Fixed/ClearBag");
        Assert.DoesNotContain(empty, Bag.itemList);

        // RecoveryID resets the id from HelloBmob.mbu.objectId and shows a tip.
        P.id = "lost";
        Click("Canvas/Fixed/RecoveryID");
        Assert.Equal(HelloBmob.mbu.objectId, P.id);
        Assert.Contains("ID已经恢复", Tips());
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void GoldFingerLeavesThePlayerAndInTheEditorSavesLoadsAndAddsItems()
    {
        Load("Main");
        // Outside the editor there is no GoldFinger component, so clicking a cheat button throws
        // and the player's YB stays unchanged.
        Assert.Null(At("Canvas").GetComponent<GoldFinger>());
        float yb = P.YB;
        Assert.Throws<InvalidOperationException>(() => Click("Canvas/GoldFinger/GameObject/GameObject (4)"));
        Assert.Equal(yb, P.YB);

        // The platform is set before the reload so that the scene attaches GoldFinger.
        Application.platform = RuntimePlatform.WindowsEditor;
        Load("Main");
        Assert.NotNull(At("Canvas").GetComponent<GoldFinger>());
        Assert.False(At("Canvas/GoldFinger").activeSelf);
        // Pressing G shows the hidden panel.
        Input.SimulateKeyDown(KeyCode.G);
        EngineLoop.Frame();
        Assert.True(At("Canvas/GoldFinger").activeSelf);

        const string button = "Canvas/GoldFinger/GameObject/GameObject (";
        var input = At("Canvas/GoldFinger/InputField").GetComponent<InputField>();
        // An id with a trailing line break still finds the item: one 6001221 is added and logged.
        input.text = "6001221\r\n";
        Click(button + "15)");
        Assert.Equal(1, Bag.itemList.Find(t => t.id == "6001221").count);
        Assert.Contains("得到卷轴·一级速度\n", HelloBmob.manager.loglist);
        // An id with no library entry logs that the item does not exist.
        input.text = "0";
        Click(button + "15)");
        Assert.Contains("指定物品不存在\n", HelloBmob.manager.loglist);

        var name = P.nickName;
        // Button 3 saves and button 7 loads, so the renamed player reverts to the saved name.
        Click(button + "3)");
        P.nickName = "改过";
        Click(button + "7)");
        Assert.Equal(name, P.nickName);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void GoldFingerStatEditorWritesTheTypedValues()
    {
        Application.platform = RuntimePlatform.WindowsEditor;
        Load("Main");
        // Space opens the stat editor, with each field filled from the player's current value.
        Input.SimulateKeyDown(KeyCode.Space);
        EngineLoop.Frame();
        const string editor = "Canvas/GoldFinger/Image2/TestInput (";
        Assert.Equal("攻击", TextAt(editor + "1)/Text"));
        Assert.Equal(((int)P.attack).ToString(), At(editor + "1)/InputField").GetComponent<InputField>().text);
        // Fields 1 to 7 map in order to attack, defence, hp, maxHp, energy, level and exp; each
        // gets 100 plus its index.
        for (int i = 1; i <= 7; i++)
        {
            At(editor + i + ")/InputField").GetComponent<InputField>().text = (100 + i).ToString();
        }
        Click("Canvas/GoldFinger/Image2/Button");
        Assert.Equal(new float[] { 101, 102, 103, 104, 105, 106, 107 }, new[] { P.attack, P.defence, P.hp, P.maxHp, P.energy, P.level, P.exp });
        // Applying the values also closes the panel.
        Assert.False(At("Canvas/GoldFinger").activeSelf);
    }

    [Fact]
    public void ChatAppendsEachMessageOnEnterAndIgnoresAnEmptyInput()
    {
        Load("Main");
        var input = At("Canvas/Chat/InputField").GetComponent<InputField>();
        const string text = "Canvas/Chat/Scroll View/Viewport/Content/Text";
        // The empty message in the middle must add no line.
        foreach (var message in new[] { "你好", "", "再见" })
        {
            input.text = message;
            Input.SimulateKeyDown(KeyCode.Return);
            EngineLoop.Frame();
        }
        // Each message gets a red label, and messages are joined by newlines with none after the
        // last.
        Assert.Equal("<color=red>我</color>: 你好\n<color=red>我</color>: 再见", TextAt(text));
        Assert.Equal(string.Empty, input.text);
        // A vertical position of 0 means the scroll view is moved to the bottom.
        Assert.Equal(0, At("Canvas/Chat/Scroll View").GetComponent<ScrollRect>().verticalNormalizedPosition);
    }

    [Fact]
    public void DownloadAndCreateFileCreateThenAppendALine()
    {
        Load("Main");
        // Each Download click appends one line to BBB.text in the persistent data path, so two
        // clicks give two lines.
        Click("Canvas/Download");
        Click("Canvas/Download");
        Assert.Equal(new[] { "sdf", "sdf" }, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "BBB.text")));

        var file = Path.Combine(folder, "line.txt");
        // WriteFileByLine creates the file on the first call and appends to it on the second.
        new CreateFile().WriteFileByLine(file, "一");
        new CreateFile().WriteFileByLine(file, "二");
        Assert.Equal(new[] { "一", "二" }, File.ReadAllLines(file));
    }

    [Fact]
    public void CompressRoundTripOfTheRankEncryptionLogsTrue()
    {
        // Console output is captured because Compress.Create prints its round-trip result; the
        // last printed word must be True.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Compress.Create();
        }
        finally
        {
            Console.SetOut(console);
            // The three text files used by Compress.Create are deleted even if it throws.
            for (int i = 1; i <= 3; i++) File.Delete(@"C:\Users\Administrator\Documents\AAA" + i + ".txt");
        }
        Assert.EndsWith("True", output.ToString().TrimEnd());
    }
}
