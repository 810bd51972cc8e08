// 主界面入口UIManager，物品表与等级表LoadConfig，背包存档用的SaveList。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面的入口：载入物品表和等级表，读取本地存档或创建新角色，注册各面板的按钮，
/// 刷新顶部信息栏和角色属性，并负责本地与云端存档。
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// This is set in Awake. Heart.UpdateSkill, Other and the rest reach the UI through it, so they
    /// get null if they run before this object's Awake.
    /// </summary>
    public static UIManager manager;
    public Transform tran;
    public Knapsack knapsack;
    public Ranking ranklist;
    public LoadConfig Loadconfig;

    private void Awake()
    {
        manager = this;
        tran = transform;
        knapsack = tran.Find("Article").GetComponent<Knapsack>();
        ranklist = tran.Find("TopPanel/RankingPanel").GetComponent<Ranking>();
        // The LoadConfig field initializers read both tables here, so GetItem works as soon as
        // Awake finishes, before any Start.
        Loadconfig = new LoadConfig();
    }

    private void Start()
    {
        GetNetTime nettime = Camera.main.GetComponent<GetNetTime>();
        // One network time is used for both a new player's dates and the offline energy recovery
        // in DecryptTimer.
        DateTime now = nettime.GetNetworkTime();
        Player player = JsonUtility.FromJson(PlayerPrefs.GetString("PlayerInformation"), typeof(Player)) as Player;
        if (player == null)
        {
            NewPlayer(now);
        }
        else
        {
            StartBattle.player = player;
            SaveList<Equipment> equipments = JsonUtility.FromJson(PlayerPrefs.GetString("equipmentList"), typeof(SaveList<Equipment>)) as SaveList<Equipment>;
            SaveList<Item> items = JsonUtility.FromJson(PlayerPrefs.GetString("itemList"), typeof(SaveList<Item>)) as SaveList<Item>;
            // Each list is replaced only when its save parses, so a missing or broken save keeps
            // the knapsack's own list.
            if (equipments != null) knapsack.equipmentList = equipments.list;
            if (items != null) knapsack.itemList = items.list;
        }
        // The local is read again because NewPlayer sets StartBattle.player, not this variable.
        // The setup below then runs for both loaded and new players.
        player = StartBattle.player;
        player.Setholelist();
        player.SetBuylog();
        player.Register(tran);
        knapsack.Register(tran);
        tran.Find("Shop").GetComponent<Shop>().Register(tran);
        tran.Find("TopPanel/SettingPanel").GetComponent<Setting>().Init();
        tran.Find("Role/Achievement").GetComponent<Achievement>().Init();
        // 排行榜按钮：打开时下载排行榜，面板里的按钮再切换榜单和翻页
        tran.Find("Top/Ranking").GetComponent<Button>().onClick.AddListener(() => {
            HelloBmob.manager.GetRank(RankType.RankLevel, true);
        });
        tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
        // Attributes are calculated here because UpdateTopUI below is called with calculate false.
        player.CalculateBaseAttribute();
        // 离线期间按离开时间恢复精力
        nettime.DecryptTimer(now);
        // The icon is refreshed only at start; later calls pass icon false unless the avatar
        // changes.
        UpdateTopUI(false, true);
    }

    /// <summary>
    /// 新角色：服务器账号的id，随机昵称，无门派，一条日志，创建日期作为第一条签到记录，
    /// 退出时间从创建时开始，出生自带法宝。
    /// </summary>
    private void NewPlayer(DateTime now)
    {
        Player player = new Player();
        StartBattle.player = player;
        // This takes HelloBmob.mbu.objectId, so a logged-in server user must exist before a new
        // player is made.
        player.id = HelloBmob.mbu.objectId;
        player.nickName = new Increment().GetName();
        player.art = Art.NONE;
        // sex true gives 100 and false gives 200. UpdateTopUI loads paths of 200 and up from
        // icon/Girl/, so 100 loads from icon/Boy/.
        player.iconpath = player.sex ? 100 : 200;
        player.log = new LogSetting();
        player.log.version = Application.version;
        player.log.birthtime = now.ToString(GetNetTime.timeformat);
        // The first sign-in record is the creation date as yyyy-MM-dd, stored encrypted like
        // exittime below.
        player.log.signlist.Add(EncryptionCode.Encrypt(now.ToString("yyyy-MM-dd")));
        player.log.exittime = EncryptionCode.Encrypt(now.ToString());
        player.logCopy = new List<LogCopy>();
        player.bossCopy = new List<LogCopy>();
        player.secretCopy = new List<LogCopy>();
        player.logcollection = new List<LogCopy>();
        // bl starts with one BuyLog rather than empty.
        player.bl = new List<BuyLog> { new BuyLog() };
        player.reward = new List<string>();
        player.BaseEquipmentInit(false);
    }

    /// <summary>
    /// mode为1按id查找，为0按名称查找，默认两者都查；返回物品表中的一份新拷贝，找不到返回null。
    /// </summary>
    public Item GetItem(string key, int mode = -1)
    {
        Item item = null;
        // mode 1 looks only at the id key and mode 0 only at names. The default tries the id first
        // and falls back to the first item whose nickName matches.
        if (mode != 0) Loadconfig.library.TryGetValue(key, out item);
        if (item == null && mode != 1) item = Loadconfig.library.Values.FirstOrDefault(t => t.nickName == key);
        if (item == null) return null;
        // The JSON round trip returns a separate copy, so changing its count or other fields
        // leaves Loadconfig.library untouched.
        return JsonUtility.FromJson(JsonUtility.ToJson(item), typeof(Item)) as Item;
    }

    /// <summary>
    /// 按名称取背包里的物品（背包中的那一份），没有时返回null。
    /// </summary>
    public Item GetBagItem(string nick)
    {
        // This returns the bag's own object, so changes to it change the bag. When several stacks
        // share a name, the first one is returned.
        return knapsack.itemList.FirstOrDefault(t => t.nickName == nick);
    }

    /// <summary>
    /// 新物品的id，由角色日志的制造计数递增得到。
    /// </summary>
    public string GetID()
    {
        // The counter is raised before it is read, so a new player's first id is "1". Because it
        // lives in player.log, it is saved with the player and ids keep counting after a reload.
        StartBattle.player.log.makeitemcount++;
        return StartBattle.player.log.makeitemcount.ToString();
    }

    /// <summary>
    /// 记录退出时间后把角色、装备背包和物品背包写入本地存档；cloud为true时同时上传云端，
    /// refresh为true时刷新顶部信息栏。
    /// </summary>
    public void SaveGame(bool cloud, bool refresh)
    {
        // The exit time must be written into the player before v1 is serialized, or the save holds
        // the previous exit time.
        Camera.main.GetComponent<GetNetTime>().EncryptionTimer();
        string v1 = JsonUtility.ToJson(StartBattle.player);
        string v2 = JsonUtility.ToJson(new SaveList<Equipment> { list = knapsack.equipmentList });
        string v3 = JsonUtility.ToJson(new SaveList<Item> { list = knapsack.itemList });
        PlayerPrefs.SetString("PlayerInformation", v1);
        PlayerPrefs.SetString("equipmentList", v2);
        PlayerPrefs.SetString("itemList", v3);
        // The cloud gets exactly the three strings just written to PlayerPrefs.
        if (cloud) HelloBmob.manager.SaveGame(v1, v2, v3);
        if (refresh) UpdateTopUI(false, false);
    }

    /// <summary>
    /// 刷新顶部信息栏；calculate为true时先重新计算属性，icon为true时同时刷新头像。
    /// </summary>
    public void UpdateTopUI(bool calculate, bool icon)
    {
        Player player = StartBattle.player;
        // 重新计算属性时会再以(false,false)回到这里
        if (calculate) player.CalculateBaseAttribute();
        UseText("Top/nickName", player.nickName + " " + player.GetVIP());
        UseText("Top/level", "等级:" + player.level + " " + player.artstr);
        // The int casts drop the fraction, so an exp of 12.7 shows as 12.
        UseText("Top/exp", "经验:" + (int)player.exp + "/" + (int)player.maxExp);
        UseText("Top/energy", "精力:" + (int)player.energy + "/" + (int)player.maxenergy);
        UseText("Top/gold", "金币:" + player.gold);
        UseText("Top/magiccoin", "元宝:" + player.YB);
        if (icon) tran.Find("Top/Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>((player.iconpath >= 200 ? "icon/Girl/" : "icon/Boy/") + player.iconpath);
    }

    /// <summary>
    /// 刷新角色面板的属性文字；show为true时打开角色面板。
    /// </summary>
    public void UpdatePlayerInformation(bool show)
    {
        Player player = StartBattle.player;
        // Every stat is truncated by its int cast before it is shown.
        UseText("Role/State/Information", "昵称:" + player.nickName + "\n门派:" + player.artstr + "\n等级:" + player.level
            + "\n战力:" + (int)player.ce + "\n攻击:" + (int)player.attack + "\n防御:" + (int)player.defence + "\n生命:" + (int)player.maxHp
            + "\n命中:" + (int)player.hitRate + "\n闪避:" + (int)player.dodge + "\n暴击:" + (int)player.crit);
        if (show) tran.Find("Role").gameObject.SetActive(true);
    }

    public void UseText(Text t, string s)
    {
        t.text = s;
    }

    /// <summary>
    /// path是相对主界面的路径。
    /// </summary>
    public void UseText(string path, string s)
    {
        // If no child matches path, tran.Find returns null and the Transform overload throws
        // NullReferenceException on GetComponentInChildren.
        UseText(tran.Find(path), s);
    }

    /// <summary>
    /// 文字在物体本身或它的子物体上。
    /// </summary>
    public void UseText(Transform t, string s)
    {
        UseText(t.GetComponentInChildren<Text>(), s);
    }
}

/// <summary>
/// 物品表和等级表，从Config/Item和Config/LevelUp读取：第一行是字段名，第一列是键（物品id，等级），
/// 以','分隔，数字为invariant格式。
/// </summary>
public class LoadConfig
{
    public Dictionary<string, Item> library = Read<Item>("Config/Item");
    public Dictionary<string, LevelUp> levelup = Read<LevelUp>("Config/LevelUp");

    private static Dictionary<string, T> Read<T>(string path) where T : new()
    {
        Dictionary<string, T> table = new Dictionary<string, T>();
        // Both line endings are accepted and blank lines are dropped. A file with no lines makes
        // lines[0] throw IndexOutOfRangeException.
        string[] lines = Resources.Load<TextAsset>(path).text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        string[] header = lines[0].Split(',');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split(',');
            T row = new T();
            // j is bounded by both arrays. A short row leaves its remaining fields at their
            // defaults, and cells beyond the header are ignored.
            for (int j = 0; j < header.Length && j < cells.Length; j++)
            {
                // GetField finds only a public field with exactly the header's name. A header
                // naming a property or an unknown column is skipped.
                var field = typeof(T).GetField(header[j]);
                // An empty cell keeps the field's default. Numbers are parsed with the invariant
                // culture, so "1.5" means one and a half on any device, while text that cannot
                // convert throws FormatException.
                if (field != null && cells[j] != string.Empty) field.SetValue(row, Convert.ChangeType(cells[j], field.FieldType, CultureInfo.InvariantCulture));
            }
            // The key is the raw first cell, whether or not its header is a field. If two rows
            // share a key, the later row replaces the earlier one.
            table[cells[0]] = row;
        }
        return table;
    }
}

/// <summary>
/// 背包存档：JsonUtility只写对象，装备和物品列表包在这里存进"equipmentList"和"itemList"。
/// </summary>
[Serializable]
public class SaveList<T>
{
    /// <summary>
    /// The list starts empty, not null, so a SaveList made without list still serializes to an
    /// empty array.
    /// </summary>
    public List<T> list = new List<T>();
}
