// 装备：背包里和身上的一件装备，连同它的制作、评分、出售，以及身上装备的强化、镶嵌和刻铭面板。
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// madeType 既是部位也是身上的槽位：0-2 攻击装备，3 特殊装备，4-7 防御装备，8-11 时装、坐骑、法宝、暗器。
/// 普通装备的基础属性记在 base* 里，强化和刻铭按它算出 intensify*（详情里的“基础”行）；其余属性是附加属性，
/// 不受强化和刻铭影响。
/// </summary>
[Serializable]
public class Equipment : BaseItem
{
    public string qualityName = string.Empty;
    public string madein = string.Empty;
    public float reducelevel;

    /// <summary>
    /// Indexed by the part number, so Build only accepts parts 0-7.
    /// </summary>
    static readonly string[] typeNames = { "武器", "护腕", "戒指", "项链", "头盔", "衣服", "腰带", "鞋子" };
    /// <summary>
    /// Indexed by star count minus one, which is why Build clamps the star count to 1-9 first.
    /// </summary>
    static readonly string[] qualityWords = { "粗制", "普通", "精良", "优秀", "稀有", "史诗", "传说", "神话", "神器" };

    /// <summary>
    /// 奖励装备：type 部位 0-7，level 等级（10 的倍数），maker 制作者，mat 品质星数 1-9（越界取边界），
    /// god 为真时附加属性都取最大值。基础值为 (level + 10) * 26，0 级即新手装备的 260。
    /// </summary>
    public void CreatEquipment(int type, int level, string maker, int mat, bool god)
    {
        // Example: level 20 gives (20 + 10) * 26 = 780 as the base value.
        Build(type, level, (level + 10) * 26, mat, god);
        madein = maker;
    }

    /// <summary>
    /// 新手装备：type 部位，value 基础值，mat 小于 1 时为一星且没有附加属性；0 级，做好后直接放进背包。
    /// </summary>
    public void Customized(int type, int value, int mat)
    {
        Build(type, 0, value, mat, false);
        UIManager.manager.knapsack.AddEquipment(this, true);
    }

    /// <summary>
    /// 按部位分配基础值：攻击装备全是基础攻击，特殊装备分为命中和闪避，防御装备分为防御和生命；
    /// 附加属性的条数为 (星数 + 1) / 2，每条按等级取值。
    /// </summary>
    void Build(int type, int lv, float value, int mat, bool god)
    {
        int q = Mathf.Clamp(mat, 1, 9);
        id = UIManager.manager.GetID();
        bigtype = 1;
        madeType = type;
        level = lv;
        this.type = typeNames[type];
        nickName = qualityWords[q - 1] + typeNames[type];
        GetQualityName(q);
        if (type <= 2)
        {
            baseAttack = value;
        }
        else if (type == 3)
        {
            // With a base value of 260, this gives 130 hit rate and 78 dodge.
            baseHitrate = value * 0.5f;
            baseDodge = value * 0.3f;
        }
        else
        {
            // With a base value of 260, this gives 130 defence and 1300 HP.
            baseDefence = value * 0.5f;
            baseHp = value * 5;
        }
        // Examples: 1 star gives 1 extra attribute, 5 stars give 3, and 9 stars give 5.
        int n = mat < 1 ? 0 : (q + 1) / 2;
        for (int i = 0; i < n; i++)
        {
            // Random.Range(30, 101) returns 30 to 100, so each extra is 30%-100% of (lv + 10). At
            // level 0 that is 3 to 10, and god always takes the full 10.
            AddExtra((lv + 10) * (god ? 1 : Random.Range(30, 101) / 100f));
        }
        UpdateBase();
    }

    /// <summary>
    /// 一条附加属性：攻击和特殊装备在五行攻击、攻击、命中、暴击里取，防御装备在五行防御、防御、闪避、血上限里取，
    /// 两者都可能得到一项属性点。
    /// </summary>
    void AddExtra(float v)
    {
        // Part 3 counts as an attack item here, so its extras come from the attack set.
        bool attackType = madeType < 4;
        float a = attackType ? v * 2 : 0;
        float d = attackType ? 0 : v;
        // The integer Random.Range excludes 5, so each of the four stat branches and the
        // attribute-point branch has a 1-in-5 chance.
        switch (Random.Range(0, 5))
        {
            case 0:
                switch (Random.Range(0, 5))
                {
                    case 0: goldAttack += a; goldDefence += d; break;
                    case 1: woodAttack += a; woodDefence += d; break;
                    case 2: waterAttack += a; waterDefence += d; break;
                    case 3: fireAttack += a; fireDefence += d; break;
                    default: earthAttack += a; earthDefence += d; break;
                }
                break;
            case 1: if (attackType) attack += v * 5; else defence += v * 2; break;
            case 2: if (attackType) hitRate += v * 3; else dodge += v; break;
            case 3: if (attackType) crit += v * 0.1f; else maxHp += v * 20; break;
            default:
                switch (Random.Range(0, 5))
                {
                    case 0: strongPoint += v * 0.5f; break;
                    case 1: healthPoint += v * 0.5f; break;
                    case 2: staminaPoint += v * 0.5f; break;
                    case 3: bodyPoint += v * 0.5f; break;
                    default: allPoint += v * 0.2f; break;
                }
                break;
        }
    }

    /// <summary>
    /// 由基础属性算出强化后的值：+N 加上 LevelUp 表第 N 行的 intensifyValue 倍，刻铭再乘 1.1，然后重算评分。
    /// </summary>
    void UpdateBase()
    {
        // The levelup table is keyed by the level as a string. Example: an intensifyValue of 0.5
        // at +3 gives 1.5, and with an inscription 1.5 * 1.1 = 1.65, so a base attack of 260
        // becomes 429.
        float per = 1 + (intensifyLevel > 0 ? UIManager.manager.Loadconfig.levelup[intensifyLevel.ToString()].intensifyValue : 0);
        if (inscription > 0) per *= 1.1f;
        intensifyAttack = baseAttack * per;
        intensifyDefence = baseDefence * per;
        intensifyDodge = baseDodge * per;
        intensifyHitrate = baseHitrate * per;
        intensifyHp = baseHp * per;
        intensifyCrit = baseCrit * per;
        GetCe();
    }

    /// <summary>
    /// 评分：与角色战力相同的权重，算上基础（强化后）和附加属性；所有属性点计入四项。
    /// </summary>
    public void GetCe()
    {
        // allPoint is counted three times in the first point group and once more with bodyPoint.
        // Example: 260 attack and nothing else gives 260 * 0.27 = 70.2.
        ce = (intensifyAttack + attack) * 0.27f + (intensifyDefence + defence) * 0.27f + (intensifyHp + maxHp) * 0.05f
            + (intensifyHitrate + hitRate) * 0.25f + (intensifyCrit + crit) * 33.33f + (intensifyDodge + dodge) * 0.74f
            + (strongPoint + healthPoint + staminaPoint + allPoint * 3) * 2.22f + (bodyPoint + allPoint) * 5f
            + (goldAttack + woodAttack + waterAttack + fireAttack + earthAttack) * 2.22f
            + (goldDefence + woodDefence + waterDefence + fireDefence + earthDefence) * 3.04f;
    }

    /// <summary>
    /// t 颗实星加 9 - t 颗空星，品质即星数；t 大于 9 时 PadLeft 的宽度为负而抛出。
    /// </summary>
    public void GetQualityName(int t)
    {
        // Example: t = 3 gives ★★★☆☆☆☆☆☆.
        qualityName = string.Empty.PadLeft(t, '★') + string.Empty.PadLeft(9 - t, '☆');
        quality = t;
    }

    /// <summary>
    /// 名字前的标记：强化等级“+N”，刻铭过的加“[铭]”。
    /// </summary>
    public string NewName()
    {
        // Example: +5 with an inscription gives "+5[铭]". An item that is neither enhanced nor
        // inscribed gives an empty string.
        return (intensifyLevel > 0 ? "+" + intensifyLevel : string.Empty) + (inscription > 0 ? "[铭]" : string.Empty);
    }

    /// <summary>
    /// 回收（出售）背包里的这件装备：移出背包，pay 为真时付 (等级 + 10) * 星数 * 10 金币，tip 为真时提示。
    /// 上锁的和不在背包里的装备不回收。
    /// </summary>
    public void Recovery(bool pay, bool tip)
    {
        Knapsack knapsack = UIManager.manager.knapsack;
        if (lockItem)
        {
            if (tip) HelloBmob.manager.ShowRollTip("请解锁装备再出售");
            return;
        }
        // This stops gold from being paid for an item that is not in the bag.
        if (!knapsack.equipmentList.Contains(this)) return;
        knapsack.AddEquipment(this, false);
        // Example: a level 20, 5-star item pays (20 + 10) * 5 * 10 = 1500 gold.
        float gold = (level + 10) * quality * 10;
        if (pay) StartBattle.player.AddGold(gold);
        if (tip) HelloBmob.manager.ShowRollTip("出售了" + nickName + (pay ? "，获得金币" + gold : string.Empty));
    }

    /// <summary>
    /// 强化面板：41 级开放，最高 +15。Sure 消耗一个强化石和该级的 intensifyGold 金币，按 intensifyRate（0-1 的概率）成功；
    /// 冲击 11-15 级失败会掉一级，并有一成机会使装备消失，背包里有防爆符时消耗一张保住装备。
    /// Scroll 使用背包里等级最高的“卷轴·强化N”直接强化到 +N。特殊装备（8-11）没有基础属性，不能强化。
    /// </summary>
    public void Intensify(Transform tran, List<Item> itemList)
    {
        Player player = StartBattle.player;
        // CanMake checks for special parts before the level, so parts 8-11 get the special-item
        // tip even below level 41.
        if (!CanMake(player.level < 41, "41级开放强化功能")) return;
        Transform panel = tran.Find("ShowObject/IntensifyEquipment");
        panel.gameObject.SetActive(true);
        Item stone = itemList.FirstOrDefault(t => t.nickName == "强化石");
        Item guard = itemList.FirstOrDefault(t => t.nickName == "防爆符");
        // The table row is the target level, one above the current level; at +15 there is none.
        LevelUp next = intensifyLevel < 15 ? UIManager.manager.Loadconfig.levelup[(intensifyLevel + 1).ToString()] : null;
        UIManager.manager.UseText(panel.Find("Text"), "当前强化:+" + intensifyLevel + "\n" + (next == null ? "已经强化到最高等级" :
            "成功率:" + next.intensifyRate * 100 + "%\n消耗:强化石*1 金币*" + next.intensifyGold) +
            "\n强化石:" + (stone == null ? 0 : stone.count) + " 防爆符:" + (guard == null ? 0 : guard.count));
        // The handlers keep the stone, guard and next values read when the panel opened. Refresh
        // reopens the panel through Intensify, which reads them again after every attempt.
        Wire(panel, "Sure", delegate
        {
            if (next == null)
            {
                HelloBmob.manager.ShowRollTip("已经强化到最高等级");
                return;
            }
            if (stone == null || stone.count < 1)
            {
                HelloBmob.manager.ShowRollTip("需要强化石");
                return;
            }
            if (player.gold < next.intensifyGold)
            {
                HelloBmob.manager.ShowRollTip("金币不足");
                return;
            }
            // A false flag takes one stone out of the bag. The gold is also spent before the roll,
            // so a failed attempt still costs both.
            UIManager.manager.knapsack.AddItem(stone, false, 1);
            player.AddGold(-next.intensifyGold);
            // Random.Range(0, 100) returns 0 to 99, so a rate of 0.35 succeeds on 35 of the 100
            // values.
            if (Random.Range(0, 100) < next.intensifyRate * 100)
            {
                intensifyLevel++;
                HelloBmob.manager.ShowRollTip("强化成功，当前强化+" + intensifyLevel);
            }
            else if (intensifyLevel >= 10)
            {
                if (Random.Range(0, 100) < 10)
                {
                    if (guard == null || guard.count < 1)
                    {
                        // The slot gets an empty Equipment and the game saves. The return skips
                        // Refresh, so the panel is not rebuilt for the lost item.
                        player.equipmentlist[(int)madeType] = new Equipment();
                        player.CalculateBaseAttribute();
                        UIManager.manager.knapsack.ShowEquipment(false, this);
                        HelloBmob.manager.ShowTip("强化失败，" + nickName + "消失了", false);
                        UIManager.manager.SaveGame(false, true);
                        return;
                    }
                    UIManager.manager.knapsack.AddItem(guard, false, 1);
                    HelloBmob.manager.ShowRollTip("防爆符生效，装备保住了");
                }
                // The level drops by one both when the guard saves the item and when the 10% roll
                // misses.
                intensifyLevel--;
                HelloBmob.manager.ShowRollTip("强化失败，强化等级降为+" + intensifyLevel);
            }
            else
            {
                HelloBmob.manager.ShowRollTip("强化失败");
            }
            Refresh(tran, itemList, Intensify);
        });
        Wire(panel, "Scroll", delegate
        {
            // Sorting by level and taking the last picks the highest scroll above the current
            // level. A name with no number reads as level 0 and is never picked.
            Item scroll = itemList.Where(t => t.nickName.StartsWith("卷轴·强化") && ScrollLevel(t) > intensifyLevel && t.count > 0).OrderBy(ScrollLevel).LastOrDefault();
            if (scroll == null)
            {
                HelloBmob.manager.ShowRollTip("没有可用的强化卷轴");
                return;
            }
            UIManager.manager.knapsack.AddItem(scroll, false, 1);
            // A scroll numbered above 15 still sets the level to only +15.
            intensifyLevel = Mathf.Clamp(ScrollLevel(scroll), 0, 15);
            HelloBmob.manager.ShowRollTip("使用" + scroll.nickName + "，当前强化+" + intensifyLevel);
            Refresh(tran, itemList, Intensify);
        });
    }

    static int ScrollLevel(Item scroll)
    {
        int lv;
        // If parsing fails, TryParse leaves lv at 0.
        int.TryParse(scroll.nickName.Replace("卷轴·强化", string.Empty), out lv);
        return lv;
    }

    /// <summary>
    /// 镶嵌面板：30 级以上的装备才有四个孔（StartBattle.player.holelist[madeType]）。Gems 列出背包里能嵌入这件装备的宝石，
    /// 点击嵌入第一个空孔；Hole0-3 显示孔里的宝石，点击取回背包。攻击装备可嵌 2、4、5、7、8 类，防御装备 1、3、6、9、10 类，
    /// 特殊装备全部；四颗宝石至少要有三种类型。
    /// </summary>
    public void Inlay(Transform tran, List<Item> itemList)
    {
        // The special flag is false, so parts 8-11 can take gems. Only items below level 30 are
        // turned away.
        if (!CanMake(level < 30, "30级以上的装备才能镶嵌宝石", false)) return;
        Transform panel = tran.Find("ShowObject/InlayEquipment");
        panel.gameObject.SetActive(true);
        // The player's hole list is indexed by slot number. The loop below expects at least four
        // entries in it.
        List<Item> holes = StartBattle.player.holelist[(int)madeType];
        for (int i = 0; i < 4; i++)
        {
            // C# for loops share a single loop variable across iterations, so each lambda needs
            // its own copy of the hole index.
            int k = i;
            Item gem = holes[k];
            // A hole counts as empty when it is null or its gem's use flag is false.
            bool full = gem != null && gem.use;
            UIManager.manager.UseText(panel.Find("Hole" + k + "/Text"), full ? HelloBmob.manager.GetQualityColor(false, gem.quality, gem.nickName) : "空");
            Wire(panel, "Hole" + k, delegate
            {
                // If the gem cannot go back into the bag, the hole keeps it.
                if (!full || !UIManager.manager.knapsack.AddItem(gem, true, 1)) return;
                holes[k] = new Item();
                Refresh(tran, itemList, Inlay);
            });
        }
        List<Item> gems = itemList.FindAll(t => t.count > 0 && Fits(GemKind(t.nickName)));
        Transform content = panel.Find("Gems");
        // Cells beyond the number of matching gems are hidden rather than removed.
        for (int i = 0; i < Math.Max(gems.Count, content.childCount); i++)
        {
            Transform cell = content.GetChild(i);
            cell.gameObject.SetActive(i < gems.Count);
            if (i >= gems.Count) continue;
            Item gem = gems[i];
            UIManager.manager.UseText(cell.Find("Text"), HelloBmob.manager.GetQualityColor(false, gem.quality, gem.nickName) + "*" + gem.count);
            Button button = cell.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate
            {
                int k = holes.FindIndex(t => t == null || !t.use);
                // This list holds the kinds of the gems already in place plus the new one.
                // Examples: [2,2,5,7] has one repeat and is allowed; [2,2,5,5] and [2,2,2] have
                // two repeats and are refused.
                List<int> kinds = holes.Where(t => t != null && t.use).Select(t => GemKind(t.nickName)).ToList();
                kinds.Add(GemKind(gem.nickName));
                if (gem.lockItem)
                {
                    HelloBmob.manager.ShowRollTip("请解锁物品再使用");
                }
                else if (k < 0)
                {
                    HelloBmob.manager.ShowRollTip("没有空余的孔");
                }
                else if (kinds.Count - kinds.Distinct().Count() > 1)
                {
                    HelloBmob.manager.ShowRollTip("四颗宝石至少需要三种类型");
                }
                else
                {
                    // A single new copy goes into the hole marked as in use, while the stack in
                    // the bag drops by one. If the copy cannot be made, nothing is taken from the
                    // bag.
                    Item put = UIManager.manager.GetItem(gem.id, 1);
                    if (put == null || !UIManager.manager.knapsack.AddItem(gem, false, 1)) return;
                    put.count = 1;
                    put.use = true;
                    holes[k] = put;
                    HelloBmob.manager.ShowRollTip("镶嵌了" + put.nickName);
                    Refresh(tran, itemList, Inlay);
                }
            });
        }
    }

    /// <summary>
    /// 宝石类型（QuestionTip 的编号）：1 力量、体力、耐力、生命，2 五行攻击，3 五行防御，4 五行水晶，5 命中，6 闪避，
    /// 7 暴击，8 攻击，9 防御，10 身法；不是宝石为 0。
    /// </summary>
    static int GemKind(string n)
    {
        // Names are matched with Contains, so any text before or after the keyword, such as an
        // element, does not matter.
        if (n.Contains("力量宝石") || n.Contains("体力宝石") || n.Contains("耐力宝石") || n.Contains("生命宝石")) return 1;
        if (n.Contains("攻石")) return 2;
        if (n.Contains("防石")) return 3;
        if (n.Contains("晶石")) return 4;
        if (n.Contains("命中宝石")) return 5;
        if (n.Contains("闪避宝石")) return 6;
        if (n.Contains("暴击宝石")) return 7;
        if (n.Contains("攻击宝石")) return 8;
        if (n.Contains("防御宝石")) return 9;
        if (n.Contains("身法宝石")) return 10;
        return 0;
    }

    bool Fits(int kind)
    {
        if (kind == 0) return false;
        if (madeType <= 2) return kind == 2 || kind == 4 || kind == 5 || kind == 7 || kind == 8;
        if (madeType >= 4 && madeType <= 7) return kind == 1 || kind == 3 || kind == 6 || kind == 9 || kind == 10;
        // Part 3 and parts 8-11 accept every gem kind except 0.
        return true;
    }

    /// <summary>
    /// 刻铭面板：每件装备刻一次，花 (等级 + 10) * 100 金币，基础属性（含强化）增加 10%。特殊装备不能刻铭。
    /// </summary>
    public void Inscription(Transform tran, List<Item> itemList)
    {
        // Only the special-part check applies here. The panel opens for an item that is already
        // inscribed, and Sure refuses it.
        if (!CanMake(false, null)) return;
        Transform panel = tran.Find("ShowObject/InscriptionEquipment");
        panel.gameObject.SetActive(true);
        // Example: level 20 costs (20 + 10) * 100 = 3000 gold.
        float gold = (level + 10) * 100;
        UIManager.manager.UseText(panel.Find("Text"), inscription > 0 ? "已经刻铭" : "刻铭需要金币*" + gold + "\n基础属性+10%");
        Wire(panel, "Sure", delegate
        {
            if (inscription > 0)
            {
                HelloBmob.manager.ShowRollTip("已经刻铭");
                return;
            }
            if (StartBattle.player.gold < gold)
            {
                HelloBmob.manager.ShowRollTip("金币不足");
                return;
            }
            StartBattle.player.AddGold(-gold);
            // The 10% boost takes effect when Refresh calls UpdateBase.
            inscription = 1;
            HelloBmob.manager.ShowRollTip("刻铭成功");
            Refresh(tran, itemList, Inscription);
        });
    }

    /// <summary>
    /// 三个面板共同的前提：locked 为真时提示 tip；special 为真时（强化和刻铭）8-11 的特殊装备没有基础属性不能加工。
    /// </summary>
    bool CanMake(bool locked, string tip, bool special = true)
    {
        if (special && madeType >= 8)
        {
            HelloBmob.manager.ShowRollTip("特殊装备无法加工");
            return false;
        }
        if (locked)
        {
            HelloBmob.manager.ShowRollTip(tip);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 面板按钮：Close 关闭面板，name 的按钮换成新的处理。
    /// </summary>
    static void Wire(Transform panel, string name, UnityEngine.Events.UnityAction action)
    {
        // Close is rewired on every call, and each button's old listeners are removed first, so
        // reopening a panel does not stack handlers.
        Button close = panel.Find("Close").GetComponent<Button>();
        close.onClick.RemoveAllListeners();
        close.onClick.AddListener(delegate { panel.gameObject.SetActive(false); });
        Button button = panel.Find(name).GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(action);
    }

    /// <summary>
    /// 加工之后：重算这件装备和角色属性、存档，刷新身上装备的详情并重新打开同一个面板。
    /// </summary>
    void Refresh(Transform tran, List<Item> itemList, Action<Transform, List<Item>> panel)
    {
        // The item's values are recalculated first so that the player's totals, the save and the
        // detail view all use them. The panel is rebuilt last so it reads the new state.
        UpdateBase();
        StartBattle.player.CalculateBaseAttribute();
        UIManager.manager.SaveGame(false, true);
        UIManager.manager.knapsack.ShowEquipment(true, this, null, ItemState.OnBody);
        panel(tran, itemList);
    }
}
