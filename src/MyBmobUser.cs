// 服务器用户表MyBmobUser：游戏在Bmob用户表里用到的各列。
using cn.bmob.io;

/// <summary>
/// 服务器用户表：玩家账号存放云存档与排行数值，主账号存放版本号、公告和签到倍数，排行账号存放排行榜，兑换码账号存放CDK列表。
/// </summary>
public class MyBmobUser : BmobUser
{
    /// <summary>
    /// The five rank columns are plain ints. readFields and write must use the same column strings
    /// as the server table, or a value is sent but never read back, or read but never sent.
    /// </summary>
    public int rankce { get; set; }
    public int rankanswer { get; set; }
    public int rankendless { get; set; }
    public int ranklevel { get; set; }
    public int rankpvp { get; set; }
    public string notice { get; set; }
    public string version { get; set; }
    public string readCloud { get; set; }
    public string playerdata { get; set; }
    public string playerdata2 { get; set; }
    public string playerdata3 { get; set; }
    public string isClear { get; set; }
    public string reward { get; set; }

    /// <summary>
    /// The base call comes first so objectId, createdAt and updatedAt are filled before the game
    /// columns. Each column name here must match the one used in write.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        rankce = input.getInt("rankce");
        rankanswer = input.getInt("rankanswer");
        rankendless = input.getInt("rankendless");
        ranklevel = input.getInt("ranklevel");
        rankpvp = input.getInt("rankpvp");
        notice = input.getString("notice");
        version = input.getString("version");
        readCloud = input.getString("readCloud");
        playerdata = input.getString("playerdata");
        playerdata2 = input.getString("playerdata2");
        playerdata3 = input.getString("playerdata3");
        isClear = input.getString("isClear");
        reward = input.getString("reward");
    }

    /// <summary>
    /// After the base columns, this puts the same thirteen columns that readFields reads, each
    /// under the same name. The all flag is only passed on to base.write.
    /// </summary>
    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);
        output.Put("rankce", rankce);
        output.Put("rankanswer", rankanswer);
        output.Put("rankendless", rankendless);
        output.Put("ranklevel", ranklevel);
        output.Put("rankpvp", rankpvp);
        output.Put("notice", notice);
        output.Put("version", version);
        output.Put("readCloud", readCloud);
        output.Put("playerdata", playerdata);
        output.Put("playerdata2", playerdata2);
        output.Put("playerdata3", playerdata3);
        output.Put("isClear", isClear);
        output.Put("reward", reward);
    }
}
