/// <summary>
/// 充值记录，CCDK写入本地XML的一条。rate默认为1：Create在读到比例之前就用它计算金额。
/// </summary>
public class Person
{
    /// <summary>
    /// There is no constructor. Every string starts null and every int except rate starts 0 until
    /// CCDK fills the record.
    /// </summary>
    public string QQAccount;
    public string QQName;
    public string GameName;
    public string ObjectID;
    public int rmb;
    public int RMBCount;
    public int vip;
    public int vipscore;
    public int GoldCard;
    public int GemCard;
    public int rate = 1;
    public string content;
    public string cdk;
    public string reward;
    public string time;
    public string log;
    /// <summary>
    /// 兑换码的Reward（JsonUtility），写入XML的Json节点，由SureCDK上传。
    /// </summary>
    public string json;
}
