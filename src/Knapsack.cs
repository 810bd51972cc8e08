/*
 * Keeps the player's bag as two lists, equipment pieces and stacked items, and drives the bag UI
 * built from them. Register wires the category, sort, paging and lock buttons to OpenKnapsack,
 * which filters, sorts and pages a list into pooled slot objects; clicking a slot calls
 * ShowEquipment, which builds the detail text and rewires the use, sell, compare and crafting
 * buttons for that entry. Those buttons lead to UseEquipment, UseItem or the sell handler, which
 * change the lists through AddEquipment and AddItem, save, and reopen the view. AddItem records
 * each gain or loss in the player's buy log through LogADD. The fields _isEquipment, _bigtype,
 * page and prefix carry state between these calls, so paging and sorting rely on a category having
 * been opened first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 背包
/// </summary>
public class Knapsack : MonoBehaviour
{
    /// <summary>
    /// Bag equipment. When a sort mode is set, OpenKnapsack replaces this field with a new sorted
    /// list, so a reference taken earlier keeps the old order.
    /// </summary>
    public List<Equipment> equipmentList = new List<Equipment>();
    /// <summary>
    /// Stacked items; each entry carries its own count, and AddItem removes an entry once its count
    /// drops below 1.
    /// </summary>
    public List<Item> itemList = new List<Item>();

    /// <summary>
    /// Slot objects reused across refreshes: OpenKnapsack hides them all, then re-enables or
    /// creates one for each entry on the current page.
    /// </summary>
    public List<GameObject> poolKnapsack = new List<GameObject>();//临时物品文件
    /// <summary>
    /// ShowEquipment hides every text in this list when it is called with open set to false.
    /// </summary>
    public List<Text> poolEquipment = new List<Text>();//临时装备文件

    /// <summary>
    /// Remembered so the paging and sort buttons can reopen the same view.
    /// </summary>
    bool _isEquipment;//背包在查看物品or装备
    /// <summary>
    /// Category code of the last opened view: 1 is the equipment tab, 2 to 7 are the item tabs
    /// wired in Register.
    /// </summary>
    int _bigtype;
    /// <summary>
    /// Colour tag shared with EnterList. ShowEquipment reassigns it before each block of lines, so
    /// every EnterList call that follows picks up that colour.
    /// </summary>
    string prefix = string.Empty; //品质开头
    /// <summary>
    /// Closing tag that EnterList appends after every coloured line.
    /// </summary>
    string suffix = "</color>"; //颜色结尾
    /// <summary>
    /// ShowEquipment assigns this field and lockEquipment on every call; the Lock handler checks
    /// this one first.
    /// </summary>
    Item lockItem;//解锁按钮所使用物品
    Equipment lockEquipment;//解锁按钮所使用装备
    /// <summary>
    /// 1-based page number, clamped in OpenKnapsack to the range 1..maxPage.
    /// </summary>
    int page = 1;
    /// <summary>
    /// Adds listeners to the panel under tran without removing any first, so calling this twice
    /// makes each button fire its handler twice.
    /// </summary>
    public void Register(Transform tran)
    {
        tran.Find("UpFunction/FunctionBar_Article/Equipment").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Equipment tab: bigtype 1 with isEquipment true; the default p of 1 resets to the
            // first page.
            OpenKnapsack(true, 1);
        });
        tran.Find("UpFunction/FunctionBar_Article/Prop").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Item tabs pass bigtype 2 to 7, which OpenKnapsack compares with Item.bigtype.
            OpenKnapsack(false, 2, 1);
        });
        tran.Find("UpFunction/FunctionBar_Article/Gemstone").GetComponent<Button>().onClick.AddListener(delegate
        {
            OpenKnapsack(false, 3, 1);
        });
        tran.Find("UpFunction/FunctionBar_Article/Pet").GetComponent<Button>().onClick.AddListener(delegate
        {
            OpenKnapsack(false, 4, 1);
        });
        tran.Find("UpFunction/FunctionBar_Article/Material").GetComponent<Button>().onClick.AddListener(delegate
        {
            OpenKnapsack(false, 5, 1);
        });
        tran.Find("UpFunction/FunctionBar_Article/Book").GetComponent<Button>().onClick.AddListener(delegate
        {
            OpenKnapsack(false, 6, 1);
        });
        tran.Find("UpFunction/FunctionBar_Article/Other").GetComponent<Button>().onClick.AddListener(delegate
        {
            OpenKnapsack(false, 7, 1);
        });
        tran.Find("Article/Orderby/ShopItem").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Sort modes are stored in the player's log, where OpenKnapsack reads them: 1 and 2
            // sort by quality ascending and descending, 3 and 4 by madeType ascending and
            // descending.
            StartBattle.player.log.orderbyarticle = 1;
            // Reopens the current category on page 1 so the new order is shown from the start.
            OpenKnapsack(_isEquipment, _bigtype, 1);
        });
        tran.Find("Article/Orderby/ShopItem (1)").GetComponent<Button>().onClick.AddListener(delegate
        {
            StartBattle.player.log.orderbyarticle = 2;
            OpenKnapsack(_isEquipment, _bigtype, 1);
        });
        tran.Find("Article/Orderby/ShopItem (2)").GetComponent<Button>().onClick.AddListener(delegate
        {
            StartBattle.player.log.orderbyarticle = 3;
            OpenKnapsack(_isEquipment, _bigtype, 1);
        });
        tran.Find("Article/Orderby/ShopItem (3)").GetComponent<Button>().onClick.AddListener(delegate
        {
            StartBattle.player.log.orderbyarticle = 4;
            OpenKnapsack(_isEquipment, _bigtype, 1);
        });
        tran.Find("Article/Up").GetComponent<Button>().onClick.AddListener(delegate
        {
            // p 2 steps back a page and p 3 forward; the category arguments passed here are
            // ignored because OpenKnapsack restores them from _isEquipment and _bigtype.
            OpenKnapsack(false, -1, 2);
        });
        tran.Find("Article/Down").GetComponent<Button>().onClick.AddListener(delegate
        {
            OpenKnapsack(false, -1, 3);
        });
        tran.Find("ShowObject/Content/Lock").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Lock toggle for the entry last shown in the detail panel; it flips the flag in place
            // and then updates the button image.
            bool locked = false;
            if (lockItem != null)
            {
                // The item is looked up again in itemList by nickName, so the flag flips on the
                // bag entry with that name even when lockItem is another object with the same
                // name.
                lockItem = itemList.FirstOrDefault(t => t.nickName == lockItem.nickName);
                lockItem.lockItem = !lockItem.lockItem;
                locked = lockItem.lockItem;
            }
            else if (lockEquipment != null)
            {
                // Equipment is toggled on the same object that was passed to ShowEquipment.
                lockEquipment.lockItem = !lockEquipment.lockItem;
                locked = lockEquipment.lockItem;
            }
            // Copies the sprite of the Yes or No child onto the Lock button; when neither target
            // is set, locked stays false and the No sprite is used.
            tran.Find("ShowObject/Content/Lock").GetComponent<Image>().sprite = locked ? tran.Find("ShowObject/Content/Lock/Yes").GetComponent<Image>().sprite : tran.Find("ShowObject/Content/Lock/No").GetComponent<Image>().sprite;
        });
    }
    /// <summary>
    /// 打开背包
    /// </summary>
    /// <param name="isEquipment">默认装备</param>
    /// <param name="bigtype">大类型</param>
    public void OpenKnapsack(bool isEquipment, int bigtype, int p = 1)
    {
        // Only a fresh open (p 1) refreshes the count label, written as entries over cap: 12
        // pieces with a cap of 50 read "12/50".
        if (p == 1)
        {
            transform.Find("Max").GetComponent<Text>().text = (isEquipment ? equipmentList.Count : itemList.Count) + "/" + (isEquipment ? StartBattle.player.log.maxBagCount : StartBattle.player.log.maxItemBagCount);
        }

        // p 1 resets to page 1, p 2 goes back and p 3 forward with the stored category; any other
        // value, such as the -1 that callers pass, keeps the current page and uses the passed
        // category.
        if (p == 1) page = 1;
        else if (p == 2)
        {
            page--;
            isEquipment = _isEquipment;
            bigtype = _bigtype;
        }
        else if (p == 3)
        {
            page++;
            isEquipment = _isEquipment;
            bigtype = _bigtype;
        }
        // Stored after the paging branches so the next paging or sort click reopens this same
        // view.
        _isEquipment = isEquipment;//装备or大类型
        _bigtype = bigtype;//装备or大类型

        // Resets the scroll content to the top on every refresh.
        transform.Find("Viewport/Content").GetComponent<RectTransform>().localPosition = Vector2.zero;

        // Every pooled slot is hidden first; only those for the current page are turned back on
        // below.
        for (int i = 0; i < poolKnapsack.Count; i++)//关闭背包数据
        {
            poolKnapsack[i].SetActive(false);
        }

        GameObject go = null;
        List<Item> items = null;
        int count = 0;
        if (isEquipment)
        {
            // Mode 0 keeps the current order, and a mode outside 1..4 also falls through without
            // sorting.
            switch (StartBattle.player.log.orderbyarticle)
            {
                case 0: break;
                // LINQ OrderBy is stable, so pieces with equal quality keep their previous
                // relative order.
                case 1: equipmentList = equipmentList.OrderBy(t => t.quality).ToList(); break;
                case 2: equipmentList = equipmentList.OrderByDescending(t => t.quality).ToList(); break;
                case 3: equipmentList = equipmentList.OrderBy(t => t.madeType).ToList(); break;
                case 4: equipmentList = equipmentList.OrderByDescending(t => t.madeType).ToList(); break;
            }
            // Only the number of matching pieces is counted. The loop below still indexes
            // equipmentList directly from start.
            count = equipmentList.FindAll(t => t.bigtype == bigtype).Count;
        }
        else
        {
            // Items are first filtered to the category into a new list and only that list is
            // sorted; itemList keeps its own order.
            switch (StartBattle.player.log.orderbyarticle)
            {
                case 0: items = itemList.FindAll(t => t.bigtype == bigtype); break;
                case 1: items = itemList.FindAll(t => t.bigtype == bigtype).OrderBy(t => t.quality).ToList(); break;
                case 2: items = itemList.FindAll(t => t.bigtype == bigtype).OrderByDescending(t => t.quality).ToList(); break;
                case 3: items = itemList.FindAll(t => t.bigtype == bigtype).OrderBy(t => t.madeType).ToList(); break;
                case 4: items = itemList.FindAll(t => t.bigtype == bigtype).OrderByDescending(t => t.madeType).ToList(); break;
            }
            count = items.Count;
        }

        // An empty item category shows a tip and stops with all slots hidden and the page arrows
        // unchanged; the equipment view (bigtype 1) carries on and shows an empty page.
        if (count < 1 && bigtype != 1)
        {
            HelloBmob.manager.ShowRollTip("背包里没有此种类型的物品");
            return;
        }
        // Entries per page.
        int pageSize = 27;
        // maxPage is count/27 rounded up: 54 gives 54/27 + 1 = 3, then 54 % 27 == 0 lowers it to
        // 2; 55 gives 3 and stays 3. An empty list gives 1 and then 0.
        int maxPage = count / pageSize + 1;
        if (count % pageSize == 0) maxPage--;
        // With maxPage 0, page becomes 0, which the start calculation below maps to index 0, so no
        // slot is filled.
        if (page > maxPage) page = maxPage;
        else if (page < 1) page = 1;

        // up means a previous page exists and down a next one: the first page gets only down, the
        // last only up, middle pages both, and a single page neither.
        bool up = false;
        bool down = false;
        if (maxPage > 1)
        {
            if (page == 1) down = true;
            else if (page == maxPage) up = true;
            else
            {
                down = true;
                up = true;
            }
        }
        transform.Find("Up").gameObject.SetActive(up);
        transform.Find("Down").gameObject.SetActive(down);

        // Example: page 2 gives start 27 and end 54, cut down to count if fewer.
        int start = page < 1 ? 0 : (page - 1) * pageSize;
        // end is exclusive; for 30 entries page 2 runs from 27 to 30 after the cut.
        int end = start + pageSize;
        if (end > count)
        {
            end = count;
        }
        // i indexes the whole sorted list (equipmentList or the filtered items), not the page, and
        // the same i picks the pooled slot.
        for (int i = start; i < end; i++)//打开背包数据
        {
            Equipment e = null;
            Item item = null;
            if (isEquipment)
            {
                e = equipmentList[i];
            }
            else
            {
                item = items[i];
            }
            // A new slot is created under the Article content only when the pool has no object at
            // index i; otherwise the pooled one is reused and re-enabled.
            if (i >= poolKnapsack.Count)//生成背包物品数据
            {
                go = Instantiate(Resources.Load<GameObject>("_ItemPrefab/KnapsackItem"), UIManager.manager.tran.Find("Article/Viewport/Content"));
            }
            else
            {
                go = poolKnapsack[i];
                go.SetActive(true);
            }
            // A failure while building the coloured name is logged with code 23 and the loop goes
            // on with the next fields of this slot.
            try
            {
                // Equipment quality is the number of ★ characters in its qualityName; items use
                // their numeric quality field.
                UIManager.manager.UseText(go.transform, HelloBmob.manager.GetQualityColor(false, isEquipment ? e.qualityName.Count(t => t == '★') : item.quality, isEquipment ? e.nickName : item.nickName));
            }
            catch
            {
                HelloBmob.manager.QuestionLog(23, "未知错误");
            }
            // The count label is filled only for items stacked above 1; equipment and single items
            // get an empty label.
            string countText = string.Empty;
            if (!isEquipment && item.count > 1)
            {
                // "F0" prints the count as a whole number with no decimals.
                countText = item.count.ToString("F0");
            }
            UIManager.manager.UseText(go.transform.Find("Count"), countText);
            Button btn = go.GetComponent<Button>();
            // Slots are reused across pages and categories, so old listeners are removed first;
            // otherwise one click would open every entry this slot ever showed.
            btn.onClick.RemoveAllListeners();
            // e and item are declared inside the loop, so each closure captures the entry of its
            // own slot.
            btn.onClick.AddListener(delegate
            {
                if (isEquipment)
                {
                    ShowEquipment(true, e, null);
                }
                else
                {
                    ShowEquipment(true, null, item);
                }
            });
            // Newly created slots join the pool once; reused ones are already in it.
            if (!poolKnapsack.Contains(go))
            {
                poolKnapsack.Add(go);
            }
        }
    }
    /// <summary>
    /// 奖励装备-打开宝箱
    /// </summary>
    public void AddEquipment(float level, int mat, bool god)
    {
        // The level is rounded down to a multiple of 10: 47.9 becomes (int)4.79 * 10 = 40.
        int roundedLevel = (int)(level / 10) * 10;
        // Random.Range with int bounds excludes the upper bound, so type is 0..7.
        int type = Random.Range(0, 8);
        Equipment equipment = new Equipment();
        // The new piece goes through the same add path as other gains, including the full-bag
        // handling.
        equipment.CreatEquipment(type, roundedLevel, "GOD", mat, god);
        AddEquipment(equipment, true);
    }
    /// <summary>
    /// 显示物品
    /// </summary>
    public void ShowEquipment(bool open, Equipment e, Item item = null, ItemState itemstate = ItemState.Knapsack, bool onlyGetText = false, bool view = false)
    {
        // Stores the targets for the Lock button; a close call with null arguments clears both.
        lockEquipment = e;
        lockItem = item;
        if (item != null)
        {
            // Item entries are refreshed from the template with the same id, so introduce and use
            // follow the current item data rather than whatever the entry held.
            Item template = UIManager.manager.GetItem(item.id, 1);
            item.introduce = template.introduce;
            item.use = template.use;
            lockItem = item;
        }
        // view mode leaves the Lock button where it is.
        if (!view)
        {
            if (itemstate == ItemState.Knapsack || itemstate == ItemState.OnBody)
            {
                // The Lock button sits at one position for equipment and at another for items, and
                // is moved only in the bag and on-body states.
                Vector2 v2 = new Vector2(611.3f, -583.7f);
                if (item != null)
                {
                    v2.x = 587;
                    v2.y = -281;
                }
                UIManager.manager.tran.Find("ShowObject/Content/Lock").GetComponent<RectTransform>().localPosition = v2;
            }
        }
        // Derived only from item, so a call that passes both e and item shows the item.
        bool isEquipment = item == null;
        Transform tran = UIManager.manager.tran;
        // The three crafting sub-panels are closed on every call, whether opening or closing.
        tran.Find("ShowObject").gameObject.SetActive(open);
        tran.Find("ShowObject/IntensifyEquipment").gameObject.SetActive(false);
        tran.Find("ShowObject/InlayEquipment").gameObject.SetActive(false);
        tran.Find("ShowObject/InscriptionEquipment").gameObject.SetActive(false);

        // Closing returns before any field of e or item is read, so ShowEquipment(false, null) is
        // a valid way to close.
        if (!open)
        {
            for (int i = 0; i < poolEquipment.Count; i++)
            {
                poolEquipment[i].gameObject.SetActive(false);
            }
            return;
        }

        // Use button label: one label for bag equipment, another for bag items, a third for the
        // shop state; other states keep it empty.
        string buttonText = string.Empty;
        if (itemstate == ItemState.Knapsack)
        {
            if (isEquipment)
            {
                buttonText = "穿戴";
            }
            else
            {
                buttonText = "使用";
            }
        }
        else if (itemstate == ItemState.YBShop)
        {
            buttonText = "购买";
        }

        // The quantity field appears for the shop and for usable bag items, and is reset to 1 each
        // time; UseItem reads it as the number of units to use.
        bool showcount = itemstate == ItemState.YBShop || (itemstate == ItemState.Knapsack && !isEquipment && item != null && item.use);
        if (showcount)
        {
            UIManager.manager.tran.Find("ShowObject/Content/InputField").GetComponent<InputField>().text = "1";
        }
        UIManager.manager.tran.Find("ShowObject/Content/InputField").gameObject.SetActive(showcount);

        UIManager.manager.UseText(tran.Find("ShowObject/Content/Use/Text"), buttonText);
        // Detail lines, joined with line breaks by SetObject at the end.
        List<string> showString = new List<string>();//最终返回的字符串
        string prefixWhite = "<color=#ffffffff>";
        string prefixGreen = "<color=#00ff00ff>";
        string prefixBlue = "<color=#6495edff>";//蓝色
        string prefixChartreuse = "<color=#ccff00ff>";
        string prefixRed = "<color=#fd0000ff>";
        try
        {
            // Puts the quality colour tag into the shared prefix; if this fails, code 24 is logged
            // and prefix keeps the tag left by the previous call.
            prefix = HelloBmob.manager.GetQualityColor(true, isEquipment ? e.qualityName.Count(t => t == '★') : item.quality);
        }
        catch
        {
            HelloBmob.manager.QuestionLog(24, "未知错误");
        }
        if (isEquipment)
        {
            // Lock image follows the piece's own lock flag.
            tran.Find("ShowObject/Content/Lock").GetComponent<Image>().sprite = e.lockItem ? tran.Find("ShowObject/Content/Lock/Yes").GetComponent<Image>().sprite : tran.Find("ShowObject/Content/Lock/No").GetComponent<Image>().sprite;
            string titleLine = "  " + e.NewName();
            // The marker after the name is added only when onlyGetText is true, which is how the
            // Contrast button shows the piece currently worn.
            titleLine += prefix + " " + e.nickName + suffix + (onlyGetText == false && isEquipment ? string.Empty : "(已装备)");
            showString.Add(titleLine);
            showString.Add(e.qualityName);
            // color false: the level requirement is printed without a colour tag, and is dropped
            // when the level is 0.
            EnterList(showString, "等级需求:", e.level, false);
            int type = (int)e.madeType;
            // madeType 8 to 11 get an extra advance-cost line.
            if (type == 8 || type == 9 || type == 10 || type == 11)
            {
                int advanceCost = 0;
                string advanceText = "无";
                if (type == 10)
                {
                    // Type 10 cost comes from the player's artifact values: artifact 2 and
                    // artifact2 1 give (2 + 1) * 10 + 1 * 90 = 120; the text depends on whether
                    // the player is below level 90.
                    int rebirth = (int)StartBattle.player.artifact;
                    advanceCost = (rebirth + 1) * 10 + (int)StartBattle.player.artifact2 * 90;
                    advanceText = StartBattle.player.level < 90 ? "角色90级可进阶" : "进阶需要" + HelloBmob.manager.GetQualityColor(false, 9, "四象宝珠") + "*";
                }
                else
                {
                    // Other types read the worn piece in the same slot, so that slot must hold a
                    // piece: above level 100 the cost is 100, otherwise 10 raised to level / 100 +
                    // 1.09, truncated to int.
                    advanceCost = StartBattle.player.equipmentlist[type].level > 100 ? 100 : (int)Mathf.Pow(10, StartBattle.player.equipmentlist[type].level / 100 + 1.09f);
                    if (type == 8)
                    {
                        advanceText = "进阶需要" + HelloBmob.manager.GetQualityColor(false, 9, "龙鳞") + "*";
                    }
                    else if (type == 9)
                    {
                        advanceText = "进阶需要" + HelloBmob.manager.GetQualityColor(false, 9, "龙血石") + "*";
                    }
                    else if (type == 11)
                    {
                        advanceText = "进阶需要" + HelloBmob.manager.GetQualityColor(false, 3, "空冥石") + "*";
                    }
                }
                // The cost is appended straight after the text, which ends with "*" in the advance
                // cases, so a cost of 120 reads "...*120".
                showString.Add(advanceText + advanceCost);
            }
            string str = "攻击";
            // Category tag by madeType: 0 to 2 attack, 4 to 7 defence, 3 and 8 to 11 special; any
            // other value keeps the unbracketed default.
            switch (type)
            {
                case 0: str = "[攻击]"; break;
                case 1: str = "[攻击]"; break;
                case 2: str = "[攻击]"; break;
                case 4: str = "[防御]"; break;
                case 5: str = "[防御]"; break;
                case 6: str = "[防御]"; break;
                case 7: str = "[防御]"; break;
                case 3: str = "[特殊]"; break;
                case 8: str = "[特殊]"; break;
                case 9: str = "[特殊]"; break;
                case 10: str = "[特殊]"; break;
                case 11: str = "[特殊]"; break;
            }
            showString.Add("类别:" + e.type + str);
        }
        else
        {
            tran.Find("ShowObject/Content/Lock").GetComponent<Image>().sprite = item.lockItem ? tran.Find("ShowObject/Content/Lock/Yes").GetComponent<Image>().sprite : tran.Find("ShowObject/Content/Lock/No").GetComponent<Image>().sprite;
            showString.Add(prefix + item.nickName + suffix);
            // Item lines after the title use white; the level line below is uncoloured because it
            // passes color false.
            prefix = prefixWhite;
            EnterList(showString, "等级需求:", item.level, false);
            showString.Add("类别:" + item.typeIntroduce);
            // Price is truncated to int and omitted when it is 0.
            EnterList(showString, "元宝价格:", (int)item.YBprice);
        }
        //装备
        if (isEquipment)
        {
            // Stat block chosen by madeType; callers truncate each value with an int cast before
            // EnterList, so 0.7 becomes 0 and the line is dropped.
            if (e.madeType == 0 || e.madeType == 1 || e.madeType == 2 || e.madeType == 3)
            {
                if (e.madeType == 0 || e.madeType == 1 || e.madeType == 2)
                {
                    EnterList(showString, "基础攻击  +", (int)e.intensifyAttack);
                }
                else if (e.madeType == 3)
                {
                    EnterList(showString, "基础命中  +", (int)e.intensifyHitrate);
                    EnterList(showString, "基础闪避  +", (int)e.intensifyDodge);
                }
                // Green marks the five elemental values and blue the general ones that follow.
                prefix = prefixGreen;
                EnterList(showString, "金攻击  +", (int)e.goldAttack);
                EnterList(showString, "木攻击  +", (int)e.woodAttack);
                EnterList(showString, "水攻击  +", (int)e.waterAttack);
                EnterList(showString, "火攻击  +", (int)e.fireAttack);
                EnterList(showString, "土攻击  +", (int)e.earthAttack);
                prefix = prefixBlue;
                EnterList(showString, "攻击  +", (int)e.attack);
                EnterList(showString, "命中  +", (int)e.hitRate);
                EnterList(showString, "暴击  +", (int)e.crit);
            }
            else if (e.madeType == 4 || e.madeType == 5 || e.madeType == 6 || e.madeType == 7)
            {
                // Defence pieces list base defence and hp, then a header line that is always
                // added, even when no extra stat follows.
                EnterList(showString, "基础防御  +", (int)e.intensifyDefence);
                EnterList(showString, "基础生命  +", (int)e.intensifyHp);
                showString.Add("附加属性");
                prefix = prefixGreen;
                EnterList(showString, "金防御  +", (int)e.goldDefence);
                EnterList(showString, "木防御  +", (int)e.woodDefence);
                EnterList(showString, "水防御  +", (int)e.waterDefence);
                EnterList(showString, "火防御  +", (int)e.fireDefence);
                EnterList(showString, "土防御  +", (int)e.earthDefence);
                prefix = prefixBlue;
                EnterList(showString, "防御  +", (int)e.defence);
                EnterList(showString, "闪避  +", (int)e.dodge);
                EnterList(showString, "血上限  +", (int)e.maxHp);
            }
            else if (e.madeType == 8 || e.madeType == 9 || e.madeType == 10 || e.madeType == 11)
            {
                prefix = prefixBlue;
                EnterList(showString, "攻击  +", (int)e.attack);
                EnterList(showString, "防御  +", (int)e.defence);
                EnterList(showString, "血上限  +", (int)e.maxHp);
                EnterList(showString, "命中  +", (int)e.hitRate);
                EnterList(showString, "暴击  +", (int)e.crit);
                EnterList(showString, "暴击抵抗  +", (int)e.critRisistance);
                EnterList(showString, "闪避  +", (int)e.dodge);
                prefix = prefixGreen;
                // One elemental attack line is chosen by the player's art; GaiBang shows the
                // earthAttack value under the five-element label, and any art not listed shows
                // none.
                switch (StartBattle.player.art)
                {
                    case Art.ShaoLin: EnterList(showString, "金攻击  +", (int)e.goldAttack); break;
                    case Art.XingXiu: EnterList(showString, "木攻击  +", (int)e.woodAttack); break;
                    case Art.TianShan: EnterList(showString, "水攻击  +", (int)e.waterAttack); break;
                    case Art.MingJiao: EnterList(showString, "火攻击  +", (int)e.fireAttack); break;
                    case Art.MuRong: EnterList(showString, "土攻击  +", (int)e.earthAttack); break;
                    case Art.GaiBang: EnterList(showString, "五行攻击  +", (int)e.earthAttack); break;
                }
                EnterList(showString, "五行防御  +", (int)e.earthDefence);

                if (e.madeType == 10)
                {
                    if (e.critTime > 0)
                    {
                        // critTime is a fraction: 0.25 is shown as 25%.
                        showString.Add("暴击伤害  +" + e.critTime * 100 + "%");
                    }
                    if (e.hpPercent > 0)
                    {
                        showString.Add("生命  +" + e.hpPercent + "%");
                    }
                }
            }
            // Attribute points are chartreuse and the gem holes that follow are red.
            prefix = prefixChartreuse;
            EnterList(showString, "体力  +", (int)e.healthPoint);
            EnterList(showString, "力量  +", (int)e.strongPoint);
            EnterList(showString, "耐力  +", (int)e.staminaPoint);
            EnterList(showString, "身法  +", (int)e.bodyPoint);
            EnterList(showString, "所有属性  +", (int)e.allPoint);
            prefix = prefixRed;
            // Holes are listed only for pieces of level 30 or more outside view mode and outside
            // the bag, read from the player's holelist slot for this madeType; a null or unused
            // gem reads as empty.
            if (e.level >= 30 && !view && itemstate != ItemState.Knapsack)
            {
                Item gem = StartBattle.player.holelist[(int)e.madeType][0];
                if (gem == null || !gem.use)
                {
                    showString.Add("孔1:空");
                }
                else
                {
                    showString.Add("孔1:" + HelloBmob.manager.GetQualityColor(false, gem.quality, gem.nickName));
                }

                gem = StartBattle.player.holelist[(int)e.madeType][1];
                if (gem == null || !gem.use)
                {
                    showString.Add("孔2:空");
                }
                else
                {
                    showString.Add("孔2:" + HelloBmob.manager.GetQualityColor(false, gem.quality, gem.nickName));
                }
                gem = StartBattle.player.holelist[(int)e.madeType][2];
                if (gem == null || !gem.use)
                {
                    showString.Add("孔3:空");
                }
                else
                {
                    showString.Add("孔3:" + HelloBmob.manager.GetQualityColor(false, gem.quality, gem.nickName));
                }
                gem = StartBattle.player.holelist[(int)e.madeType][3];
                if (gem == null || !gem.use)
                {
                    showString.Add("孔4:空");
                }
                else
                {
                    showString.Add("孔4:" + HelloBmob.manager.GetQualityColor(false, gem.quality, gem.nickName));
                }
            }
            // Score is truncated to an int; the maker line is added only when madein has text.
            showString.Add("评分：" + (int)e.ce);
            if (!string.IsNullOrEmpty(e.madein))
            {
                showString.Add("✿MADE IN " + e.madein + "✿");
            }
        }
        else
        {
            showString.Add(item.introduce);
        }
        // onlyGetText writes to the separate ShowObject/Text and returns before any button is
        // rewired, so the comparison text overlays the current details and leaves their buttons
        // working.
        tran.Find("ShowObject/Text").gameObject.SetActive(onlyGetText);
        if (onlyGetText)
        {
            SetObject(tran, showString, "Text");
            return;
        }
        Button change = tran.Find("ShowObject/Content/Contrast").GetComponent<Button>();
        change.onClick.RemoveAllListeners();
        // Contrast opens the piece worn in the same slot in onlyGetText mode, and does nothing
        // while that slot's piece is not in use.
        change.onClick.AddListener(delegate
        {
            Equipment btnE = StartBattle.player.equipmentlist[(int)e.madeType];
            if (btnE.use)
            {
                ShowEquipment(true, btnE, null, itemstate, true);
            }
        });

        Button sell = tran.Find("ShowObject/Content/Sell").GetComponent<Button>();
        // Contrast and Sell are offered only for equipment in the bag.
        if (isEquipment && itemstate == ItemState.Knapsack)
        {
            change.gameObject.SetActive(true);
            sell.gameObject.SetActive(true);
        }
        else
        {
            change.gameObject.SetActive(false);
            sell.gameObject.SetActive(false);
        }
        sell.onClick.RemoveAllListeners();
        sell.onClick.AddListener(delegate
        {
            // Selling equipment calls Recovery on it; selling an item removes one unit and pays
            // item.price, but only when the removal succeeds. Both paths then save and reopen the
            // equipment view on page 1.
            if (isEquipment)
            {
                e.Recovery(true, true);
                ShowEquipment(false, e);
            }
            else
            {
                if (AddItem(item, false, 1))
                {
                    StartBattle.player.AddGold(item.price);
                    ShowEquipment(false, null, item);
                }
            }
            UIManager.manager.SaveGame(false, true);
            OpenKnapsack(true, 1, 1);
        });

        Button use = tran.Find("ShowObject/Content/Use").GetComponent<Button>();
        use.onClick.RemoveAllListeners();
        // btype 2 shows Use and Close; 1 hides Use and moves Close (see TransitionButtonLocation).
        int btype = 2;
        if (isEquipment)
        {
            use.onClick.AddListener(delegate
            {
                UseEquipment(e, true);
            });
        }
        else
        {
            // Items that cannot be used in the bag get Close only.
            if (!item.use && itemstate == ItemState.Knapsack)
            {
                btype = 1;
            }
            use.onClick.AddListener(delegate
            {
                if (item.use)
                {
                    UseItem(true, item);
                }
                else
                {
                    HelloBmob.manager.ShowTip("该物品不能直接使用", false);
                }
            });
        }

        // Worn pieces outside view mode get the crafting buttons, wired to this piece with
        // itemList as the material source, and Use is hidden.
        if (itemstate == ItemState.OnBody)
        {
            if (view)
            {
                tran.Find("ShowObject/Content/Make").gameObject.SetActive(false);
            }
            else
            {
                btype = 1;
                tran.Find("ShowObject/Content/Make").gameObject.SetActive(true);
                Button intensify = tran.Find("ShowObject/Content/Make/Intensify").GetComponent<Button>();
                intensify.onClick.RemoveAllListeners();
                intensify.onClick.AddListener(delegate
                {
                    e.Intensify(tran, itemList);
                });
                Button inlay = tran.Find("ShowObject/Content/Make/Inlay").GetComponent<Button>();
                inlay.onClick.RemoveAllListeners();
                inlay.onClick.AddListener(delegate
                {
                    e.Inlay(tran, itemList);
                });
                Button inscription = tran.Find("ShowObject/Content/Make/Inscription").GetComponent<Button>();
                inscription.onClick.RemoveAllListeners();
                inscription.onClick.AddListener(delegate
               {
                   e.Inscription(tran, itemList);
               });
            }
        }
        else
        {
            tran.Find("ShowObject/Content/Make").gameObject.SetActive(false);
        }
        // Button layout is applied after every listener is set.
        TransitionButtonLocation(btype, itemstate, isEquipment, view);
        // Equipment uses the full panel image and Text2; items use the smaller box under
        // Content/Image.
        if (isEquipment)
        {
            tran.Find("ShowObject").GetComponent<Image>().enabled = true;
            tran.Find("ShowObject/Text2").gameObject.SetActive(true);
            tran.Find("ShowObject/Content/Image").gameObject.SetActive(false);
            SetObject(tran, showString, "Text2");
        }
        else
        {
            tran.Find("ShowObject").GetComponent<Image>().enabled = false;
            tran.Find("ShowObject/Text2").gameObject.SetActive(false);
            tran.Find("ShowObject/Content/Image").gameObject.SetActive(true);
            SetObject(tran, showString, "Content/Image/Text");
        }
    }
    /// <summary>
    /// Joins the lines with line breaks. The childPath parameter here is a child path under
    /// ShowObject.
    /// </summary>
    void SetObject(Transform tran, List<string> list, string childPath)
    {
        // Every line, the last one included, ends with a line break; an empty list writes an empty
        // text.
        string str = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            str += list[i] + "\n";
        }
        tran.Find("ShowObject/" + childPath).GetComponent<Text>().text = str;
    }
    /// <summary>
    /// 过度按钮位置 用于装备物品物品
    /// </summary>
    /// <param name="state">0装备1使用2单关闭</param>
    /// <param name="istate">物品状态 比如杂物</param>
    /// <param name="isEquipment">是否是装备</param>
    void TransitionButtonLocation(int state, ItemState istate, bool isEquipment, bool view = false)
    {
        // Use and Close positions depend on state and on whether a bag item or a shop entry is
        // shown; v2 starts at the default Use position.
        RectTransform rect = UIManager.manager.tran.Find("ShowObject/Content/Use").GetComponent<RectTransform>();
        Vector2 v2 = new Vector2(564, -745);

        // state 1 hides Use and parks it at the default position; Close goes to x 315, and for bag
        // items also to y -363.
        if (state == 1)//过度使用物品按钮
        {
            rect.gameObject.SetActive(false);
            rect.localPosition = v2;
            rect = UIManager.manager.tran.Find("ShowObject/Content/Close").GetComponent<RectTransform>();
            v2.x = 315;
            //杂物
            if (istate == ItemState.Knapsack && !isEquipment)
            {
                v2.y = -363;
            }
            rect.localPosition = v2;
        }
        else//过度装备使用按钮
        {
            // Otherwise Use shows unless view is set.
            rect.gameObject.SetActive(!view);
            //购买杂物
            if (istate == ItemState.YBShop || (istate == ItemState.Knapsack && !isEquipment))
            {
                // Shop entries and bag items put Use at (316, -363); equipment keeps it at (564,
                // -745).
                v2.x = 316;
                v2.y = -363;
                rect.localPosition = v2;
            }
            else
            {
                rect.localPosition = v2;
            }
            rect = UIManager.manager.tran.Find("ShowObject/Content/Close").GetComponent<RectTransform>();
            //杂物
            if (istate == ItemState.YBShop || (istate == ItemState.Knapsack && !isEquipment))
            {
                // Close then sits at (522, -363) beside Use for shop entries and bag items, or at
                // (396, -745) for equipment.
                v2.x = 522;
                v2.y = -363;
            }
            else
            {
                v2.x = 396;
            }
            rect.localPosition = v2;
        }
    }
    /// <summary>
    /// Adds a line only when num is above 0, so zero and negative values are left out; the value is
    /// truncated to int, and with color the line is wrapped in the current prefix and suffix. With
    /// a green prefix, 12.8 gives the green tag, the label, 12 and the closing tag.
    /// </summary>
    void EnterList(List<string> list, string str, float num, bool color = true)
    {
        if (num > 0)
        {
            list.Add((color ? prefix : string.Empty) + str + (int)num + (color ? suffix : string.Empty));
        }
    }
    /// <summary>
    /// 穿戴装备
    /// </summary>
    /// <param name="use">是否使用</param>
    public void UseEquipment(Equipment e, bool use)
    {
        // Bag membership is checked by id, and only matters when putting the piece on.
        bool have = false;
        for (int i = 0; i < equipmentList.Count; i++)
        {
            if (equipmentList[i].id == e.id)
            {
                have = true;
                break;
            }
        }
        if (use && !have)
        {
            HelloBmob.manager.ShowTip("无效物品", false);
            return;
        }
        Player player = StartBattle.player;
        e.use = use;

        // The required level is level minus reducelevel: a level 60 piece with reducelevel 10
        // needs player level 50.
        if (use && player.level < e.level - e.reducelevel)
        {
            HelloBmob.manager.ShowTip("装备等级过高无法使用", false);
            return;
        }
        // A piece already in the slot with a non-empty id goes back into the bag first, through
        // the add path with its full-bag handling; then e leaves the bag.
        Equipment eq = player.equipmentlist[(int)e.madeType];
        if (!string.IsNullOrEmpty(eq.id))
        {
            AddEquipment(eq, true);
        }
        AddEquipment(e, false);
        // The slot holds e when putting on and null when taking off.
        player.equipmentlist[(int)e.madeType] = use ? e : null;
        // Player stats are recomputed after the slot changes.
        player.CalculateBaseAttribute();
        UIManager.manager.knapsack.ShowEquipment(false, e);
        // p -1 keeps the current page while reopening the equipment view.
        OpenKnapsack(true, 1, -1);
    }
    /// <summary>
    /// 使用物品
    /// </summary>
    public void UseItem(bool use, Item item)
    {
        // With use set, an entry with no units left is refused.
        if (use && item.count < 1)
        {
            HelloBmob.manager.ShowTip("无效物品", false);
            return;
        }
        Player player = StartBattle.player;
        item.use = use;
        if (use)
        {
            // The level requirement comes from the template looked up by nickName, not from the
            // bag entry.
            Item template = UIManager.manager.GetItem(item.nickName, 0);
            if (player.level < template.level)
            {
                HelloBmob.manager.ShowTip("装备或物品等级过高无法使用", false);
                return;
            }
        }
        // Locked items are refused before any check or removal.
        if (item.lockItem)
        {
            HelloBmob.manager.ShowRollTip("请解锁物品再使用");
            return;
        }
        // In the check pass, a gift is refused when the bag's free space is lower than the number
        // of entries the gift would add.
        if (item.nickName == "首充礼包")
        {
            // First pass of two: every branch in this chain runs its helper in check mode or only
            // tests the current speed, so nothing changes before the removal loop; names not
            // listed pass straight through.
            if (!OpenVIPGift(0, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP1礼包")
        {
            if (!OpenVIPGift(1, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP2礼包")
        {
            if (!OpenVIPGift(2, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP3礼包")
        {
            if (!OpenVIPGift(3, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP4礼包")
        {
            if (!OpenVIPGift(4, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP5礼包")
        {
            if (!OpenVIPGift(5, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP6礼包")
        {
            if (!OpenVIPGift(6, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP7礼包")
        {
            if (!OpenVIPGift(7, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP8礼包")
        {
            if (!OpenVIPGift(8, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP9礼包")
        {
            if (!OpenVIPGift(9, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP10礼包")
        {
            if (!OpenVIPGift(10, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP11礼包")
        {
            if (!OpenVIPGift(11, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP12礼包")
        {
            if (!OpenVIPGift(12, true))
            {
                return;
            }
        }
        else if (item.nickName == "VIP13礼包")
        {
            if (!OpenVIPGift(13, true))
            {
                return;
            }
        }
        else if (item.nickName == "卷轴·一级速度")
        {
            // Speed scrolls must be used in order: each one accepts only one current fightspeed
            // (1.5, 2, 4, 6 and so on up to 16), tested here and again in the loop.
            if (player.fightspeed == 1.5)
            {
                // Empty statement: the matching speed simply passes on.
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n该道具只能在1.5倍时使用", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·二级速度")
        {
            if (player.fightspeed == 2)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用1级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·三级速度")
        {
            if (player.fightspeed == 4)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用2级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·四级速度")
        {
            if (player.fightspeed == 6)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用3级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·五级速度")
        {
            if (player.fightspeed == 8)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用4级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·六级速度")
        {
            if (player.fightspeed == 10)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用5级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·七级速度")
        {
            if (player.fightspeed == 12)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用6级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·八级速度")
        {
            if (player.fightspeed == 14)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用7级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "卷轴·九级速度")
        {
            if (player.fightspeed == 16)
            {
                ;
            }
            else
            {
                HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用8级速度卷轴", false);
                return;
            }
        }
        else if (item.nickName == "心法·天机卷")
        {
            // Manuals call LearnHeart with true here and with false in the loop below.
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart1, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·玄心卷")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart2, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·秋水卷")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart3, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·逍遥卷")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart4, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·离殇卷")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart5, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·大雅卷")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart6, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·七星卷")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart7, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·阴阳卷")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart8, true))
            {
                return;
            }
        }
        else if (item.nickName == "心法·战神图录")
        {
            if (!StartBattle.player.LearnHeart(StartBattle.player.heart9, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·乾坤一掷")
        {
            // Skill books run StudySkill in check mode, which tests only the art and a duplicate
            // name. Several books write to the same slot, for example two books each to heart2's
            // skill1, skill2 and skill3, so learning one replaces the other's name there.
            if (!StudySkill(ref player.heart1.skill4, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·破坏")
        {
            if (!StudySkill(ref player.heart2.skill1, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·碰瓷")
        {
            if (!StudySkill(ref player.heart2.skill2, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·偷窃")
        {
            if (!StudySkill(ref player.heart2.skill3, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·不败佛指")
        {
            if (!StudySkill(ref player.heart2.skill1, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·摧心魔咒")
        {
            if (!StudySkill(ref player.heart2.skill2, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·飞雪龙闪")
        {
            if (!StudySkill(ref player.heart2.skill3, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·圣火圣隐")
        {
            if (!StudySkill(ref player.heart2.skill4, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·醉仙神剑")
        {
            if (!StudySkill(ref player.heart3.skill1, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·断浪龙印")
        {
            if (!StudySkill(ref player.heart3.skill2, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·金光乍现")
        {
            if (!StudySkill(ref player.heart3.skill3, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·春木之歌")
        {
            if (!StudySkill(ref player.heart3.skill4, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·鬼雾水刃")
        {
            if (!StudySkill(ref player.heart4.skill1, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·火蛇之舞")
        {
            if (!StudySkill(ref player.heart4.skill2, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·土流大河")
        {
            if (!StudySkill(ref player.heart4.skill3, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·上苍之怒")
        {
            if (!StudySkill(ref player.heart4.skill4, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·越战越勇")
        {
            if (!StudySkill(ref player.heart7.skill4, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·天罚")
        {
            // The plain and the advanced book share heart8.skill1: the plain one is refused once
            // that slot is in use, and the advanced one requires it to be in use.
            if (player.heart8.skill1.use)
            {
                HelloBmob.manager.ShowRollTip("已经学会了天罚");
                return;
            }
            if (!StudySkill(ref player.heart8.skill1, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·真·天罚")
        {
            if (!player.heart8.skill1.use)
            {
                HelloBmob.manager.ShowRollTip("需要先学会天罚");
                return;
            }
            if (!StudySkill(ref player.heart8.skill1, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·不死之身")
        {
            if (!StudySkill(ref player.heart9.skill1, item, true))
            {
                return;
            }
        }
        else if (item.nickName == "技能·技能32")
        {
            if (!StudySkill(ref player.heart8.skill4, item, true))
            {
                return;
            }
        }
        string str = string.Empty;
        int count = 1;
        // Units to use come from the quantity field: TryParse leaves 0 for text that is not a
        // number and the clamp raises it to 1, while 250000 is cut to 100000.
        int.TryParse(UIManager.manager.tran.Find("ShowObject/Content/InputField").GetComponent<InputField>().text, out count);
        count = Mathf.Clamp(count, 1, 100000);
        BuyLog log = player.GetBuylog();
        // Each pass removes one unit first and then applies its effect, so the effect runs once
        // per unit removed.
        for (int x = 0; x < count; x++)
        {
            // Energy items (madeType 26) stop once energy is full. Units already used stay
            // consumed, and the game is saved with the count actually used.
            if (item.madeType == 26 && player.FullEnergy())
            {
                if (x == 0) return;
                count = x;
                break;
            }
            //弹出背包数据
            if (!AddItem(item, false, 1))
            {
                // If not even the first unit can be removed, nothing has changed and the method
                // returns without saving.
                if (x == 0) return;
                count = x;
                break;
            }
            //使用物品

            if (item.nickName == "50元宝")
            {
                // Currency items add the amount parsed from their own name with the suffix
                // removed: "500元宝" adds 500, and each adds to its own counter in the log.
                log.yb50++;
                str = "元宝+" + 50;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "100元宝")
            {
                log.yb100++;
                str = "元宝+" + 100;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "200元宝")
            {
                log.yb200++;
                str = "元宝+" + 200;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "500元宝")
            {
                log.yb500++;
                str = "元宝+" + 500;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "502元宝")
            {
                log.yb502++;
                str = "元宝+" + 502;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "1000元宝")
            {
                log.yb1000++;
                str = "元宝+" + 1000;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "5000元宝")
            {
                log.yb5000++;
                str = "元宝+" + 5000;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "9999元宝")
            {
                log.yb9999++;
                str = "元宝+" + 9999;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "10000元宝")
            {
                log.yb10000++;
                str = "元宝+" + 10000;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "10001元宝")
            {
                log.yb10001++;
                str = "元宝+" + 10001;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "500000元宝")
            {
                log.yb500000++;
                str = "元宝+" + 500000;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "1000000元宝")
            {
                log.yb1000000++;
                str = "元宝+" + 1000000;
                player.AddYB(float.Parse(item.nickName.Replace("元宝", string.Empty)));
            }
            else if (item.nickName == "心法·天机卷")
            {
                // In the loop LearnHeart runs with false; a failure returns without the save and
                // refresh at the end, while units removed in earlier passes stay removed.
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart1, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·玄心卷")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart2, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·秋水卷")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart3, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·逍遥卷")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart4, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·离殇卷")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart5, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·大雅卷")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart6, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·七星卷")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart7, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·阴阳卷")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart8, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "心法·战神图录")
            {
                if (!StartBattle.player.LearnHeart(StartBattle.player.heart9, false))
                {
                    return;
                }
                str = "学会了" + item.nickName;
            }
            else if (item.nickName == "vip积分卡")
            {
                str = "使用成功，VIP积分增加";
                // Two card names differing only in letter case: one adds 1 point, the other 100,
                // and both call UpdateVIP.
                StartBattle.player.vipscore++;
                StartBattle.player.UpdateVIP();
            }
            else if (item.nickName == "VIP积分卡")
            {
                str = "使用成功，VIP积分增加";
                StartBattle.player.vipscore += 100;
                StartBattle.player.UpdateVIP();
            }
            else if (item.nickName == "黄金月卡")
            {
                str = "黄金月卡开通成功";
                // Start date comes from HelloBmob.mbu.updatedAt. If cardlv is already set, the
                // stored end date is pushed back 31 days; otherwise the end is 31 days after the
                // start. Each use also adds 10 units of the item looked up by name.
                System.DateTime now = System.Convert.ToDateTime(HelloBmob.mbu.updatedAt);
                StartBattle.player.log.vipstartdate30 = now.ToString("yyyy-MM-dd");
                if (player.cardlv)
                {
                    StartBattle.player.log.vipenddate30 = System.Convert.ToDateTime(player.log.vipenddate30).AddDays(31).ToString("yyyy-MM-dd");
                }
                else
                {
                    StartBattle.player.log.vipenddate30 = now.AddDays(31).ToString("yyyy-MM-dd");
                }
                StartBattle.player.cardlv = true;
                Item _item = UIManager.manager.GetItem("10000元宝", 0);
                UIManager.manager.knapsack.AddItem(_item, true, 10);
                HelloBmob.manager.ShowRollTip("得到钻石月卡奖励【" + _item.nickName + "】*" + 10);
            }
            else if (item.nickName == "钻石月卡")
            {
                str = "钻石月卡开通成功";
                System.DateTime now = System.Convert.ToDateTime(HelloBmob.mbu.updatedAt);
                StartBattle.player.log.vipstartdate60 = now.ToString("yyyy-MM-dd");
                // Second card: the same logic on cardLV and the 60 date fields, with 20 units.
                if (player.cardLV)
                {
                    StartBattle.player.log.vipenddate60 = System.Convert.ToDateTime(player.log.vipenddate60).AddDays(31).ToString("yyyy-MM-dd");
                }
                else
                {
                    StartBattle.player.log.vipenddate60 = now.AddDays(31).ToString("yyyy-MM-dd");
                }
                StartBattle.player.cardLV = true;
                Item _item = UIManager.manager.GetItem("10000元宝", 0);
                UIManager.manager.knapsack.AddItem(_item, true, 20);
                HelloBmob.manager.ShowRollTip("得到钻石月卡奖励【" + _item.nickName + "】*" + 20);
            }

            else if (item.nickName == "药尘丹2级")
            {
                str = "使用成功，药鼎经验+200";
            }
            else if (item.nickName == "药尘丹3级")
            {
                str = "使用成功，药鼎经验+500";
            }
            else if (item.nickName == "药尘丹4级")
            {
                str = "使用成功，药鼎经验+1000";
            }
            else if (item.nickName == "门派转换令")
            {
                // A new Increment is created for each change; the int passed to ChangeArt picks
                // the kind of change.
                Increment k = new Increment();
                k.ChangeArt(1);
            }
            else if (item.nickName == "门派邀请函")
            {
                Increment k = new Increment();
                k.ChangeArt(2);
            }
            else if (item.nickName == "转性丹")
            {
                Increment k = new Increment();
                k.ChangeSex();
            }
            else if (item.nickName == "更名卡")
            {
                Increment k = new Increment();
                k.ChangeNickName();
            }
            else if (item.nickName == "技能·乾坤一掷")
            {
                if (!StudySkill(ref player.heart1.skill4, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·破坏")
            {
                if (!StudySkill(ref player.heart2.skill1, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·碰瓷")
            {
                if (!StudySkill(ref player.heart2.skill2, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·偷窃")
            {
                if (!StudySkill(ref player.heart2.skill3, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·不败佛指")
            {
                if (!StudySkill(ref player.heart2.skill1, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·摧心魔咒")
            {
                if (!StudySkill(ref player.heart2.skill2, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·飞雪龙闪")
            {
                if (!StudySkill(ref player.heart2.skill3, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·圣火圣隐")
            {
                if (!StudySkill(ref player.heart2.skill4, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·醉仙神剑")
            {
                if (!StudySkill(ref player.heart3.skill1, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·断浪龙印")
            {
                if (!StudySkill(ref player.heart3.skill2, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·金光乍现")
            {
                if (!StudySkill(ref player.heart3.skill3, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·春木之歌")
            {
                if (!StudySkill(ref player.heart3.skill4, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·鬼雾水刃")
            {
                if (!StudySkill(ref player.heart4.skill1, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·火蛇之舞")
            {
                if (!StudySkill(ref player.heart4.skill2, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·土流大河")
            {
                if (!StudySkill(ref player.heart4.skill3, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·上苍之怒")
            {
                if (!StudySkill(ref player.heart4.skill4, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·越战越勇")
            {
                if (!StudySkill(ref player.heart7.skill4, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·天罚")
            {
                if (player.heart8.skill1.use)
                {
                    HelloBmob.manager.ShowRollTip("已经学会了天罚");
                    return;
                }
                if (!StudySkill(ref player.heart8.skill1, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·真·天罚")
            {
                if (!player.heart8.skill1.use)
                {
                    HelloBmob.manager.ShowRollTip("需要先学会天罚");
                    return;
                }
                if (!StudySkill(ref player.heart8.skill1, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·不死之身")
            {
                if (!StudySkill(ref player.heart9.skill1, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "技能·技能32")
            {
                if (!StudySkill(ref player.heart8.skill4, item, false))
                {
                    return;
                }
            }
            else if (item.nickName == "面包")
            {
                // Fixed amounts; the number in the message is the whole part of what is added, so
                // 1800.25 reads 1800.
                log.level1food++;
                str = "恢复精力1800点";
                player.AddEnergy(1800.25f);
            }
            else if (item.nickName == "汉堡")
            {
                log.level2food++;
                str = "恢复精力3600点";
                player.AddEnergy(3600.26f);
            }
            else if (item.nickName == "炒面")
            {
                log.level3food++;
                str = "恢复精力7200点";
                player.AddEnergy(7200.27f);
            }
            else if (item.nickName == "煎饼")
            {
                log.level4food++;
                str = "恢复精力14400点";
                player.AddEnergy(14400.28f);
            }
            else if (item.nickName == "烧鸡")
            {
                log.level5food++;
                str = "恢复精力28800点";
                player.AddEnergy(28800.29f);
            }
            else if (item.nickName == "牛排")
            {
                log.level6food++;
                str = "恢复精力57600点";
                player.AddEnergy(57600.21f);
            }
            else if (item.nickName == "蛋炒饭")
            {
                log.level7food++;
                // Scaled by excessenergy: an excessenergy of 2 adds 28800.5 and the message shows
                // 28800.
                float energy = player.excessenergy * 14400.25f;
                str = "恢复精力" + (int)energy + "点";
                player.AddEnergy(energy);
            }
            else if (item.nickName == "咖喱饭")
            {
                log.level8food++;
                float energy = player.excessenergy * 28800.25f;
                str = "恢复精力" + (int)energy + "点";
                player.AddEnergy(energy);
            }
            else if (item.nickName == "青椒肉丝")
            {
                log.level9food++;
                float energy = player.excessenergy * 43200.25f;
                str = "恢复精力" + (int)energy + "点";
                player.AddEnergy(energy);
            }
            else if (item.nickName == "鱼香肉丝")
            {
                log.level10food++;
                // Share of maxenergy: a maxenergy of 10000 adds 5000 here and 6000 in the next
                // branch.
                float energy = player.maxenergy * 0.5f;
                str = "恢复精力" + (int)energy + "点";
                player.AddEnergy(energy);
            }
            else if (item.nickName == "饺子" || item.nickName == "粽子")
            {
                log.level11food++;
                float energy = player.maxenergy * 0.6f;
                str = "恢复精力" + (int)energy + "点";
                player.AddEnergy(energy);
            }
            else if (item.nickName == "卷轴·一级速度")
            {
                if (player.fightspeed == 1.5)
                {
                    // Each scroll moves fightspeed one step (1.5 to 2, 2 to 4, then up by 2 to 16,
                    // and 16 to 20) and calls SetFightSpeed on the Fight object.
                    player.fightspeed = 2;
                    str = "战斗速度已开放至2倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n该道具只能在1.5倍时使用", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·二级速度")
            {
                if (player.fightspeed == 2)
                {
                    player.fightspeed = 4;
                    str = "战斗速度已开放至4倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用1级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·三级速度")
            {
                if (player.fightspeed == 4)
                {
                    player.fightspeed = 6;
                    str = "战斗速度已开放至6倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用2级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·四级速度")
            {
                if (player.fightspeed == 6)
                {
                    player.fightspeed = 8;
                    str = "战斗速度已开放至8倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用3级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·五级速度")
            {
                if (player.fightspeed == 8)
                {
                    player.fightspeed = 10;
                    str = "战斗速度已开放至10倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用4级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·六级速度")
            {
                if (player.fightspeed == 10)
                {
                    player.fightspeed = 12;
                    str = "战斗速度已开放至12倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用5级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·七级速度")
            {
                if (player.fightspeed == 12)
                {
                    player.fightspeed = 14;
                    str = "战斗速度已开放至14倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用6级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·八级速度")
            {
                if (player.fightspeed == 14)
                {
                    player.fightspeed = 16;
                    str = "战斗速度已开放至16倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用7级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "卷轴·九级速度")
            {
                if (player.fightspeed == 16)
                {
                    player.fightspeed = 20;
                    str = "战斗速度已开放至20倍";
                    UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetFightSpeed();
                }
                else
                {
                    HelloBmob.manager.ShowTip("当前等级无法使用\n需要先使用8级速度卷轴", false);
                    return;
                }
            }
            else if (item.nickName == "纳戒")
            {
                str = "使用成功装备存储上限+5";
                // Each unit raises the equipment cap or the item cap by 5.
                player.log.maxBagCount += 5;
            }
            else if (item.nickName == "乾坤袋")
            {
                str = "使用成功杂物存储上限+5";
                player.log.maxItemBagCount += 5;
            }
            else if (item.nickName == "一级原石")
            {
                // Raw stones add one random gem of that tier from GetStone; str stays empty, so a
                // single use shows an empty tip.
                AddItem(GetStone("一"), true);
            }
            else if (item.nickName == "二级原石")
            {
                AddItem(GetStone("二"), true);
            }
            else if (item.nickName == "三级原石")
            {
                AddItem(GetStone("三"), true);
            }
            else if (item.nickName == "四级原石")
            {
                AddItem(GetStone("四"), true);
            }
            else if (item.nickName == "五级原石")
            {
                AddItem(GetStone("五"), true);
            }
            else if (item.nickName == "六级原石")
            {
                AddItem(GetStone("六"), true);
            }
            else if (item.nickName == "副本重置卡")
            {
                // Reset cards bump their log counter and call the matching reset on the player.
                log.usecopy++;
                str = "副本次数已经重置";
                player.ResetCopy();
            }
            else if (item.nickName == "BOSS刷新卡")
            {
                log.useboss++;
                str = "BOSS刷新时间已经重置";
                player.ResetBoss();
            }
            else if (item.nickName == "秘境刷新卡")
            {
                log.usesecret++;
                str = "秘境刷新时间已经重置";
                player.ResetSecret();
            }
            else if (item.nickName == "首充礼包")
            {
                // The second pass adds the gift contents; this return value is not checked.
                OpenVIPGift(0, false);
            }
            else if (item.nickName == "VIP1礼包")
            {
                OpenVIPGift(1, false);
            }
            else if (item.nickName == "VIP2礼包")
            {
                OpenVIPGift(2, false);
            }
            else if (item.nickName == "VIP3礼包")
            {
                OpenVIPGift(3, false);
            }
            else if (item.nickName == "VIP4礼包")
            {
                OpenVIPGift(4, false);
            }
            else if (item.nickName == "VIP5礼包")
            {
                OpenVIPGift(5, false);
            }
            else if (item.nickName == "VIP6礼包")
            {
                OpenVIPGift(6, false);
            }
            else if (item.nickName == "VIP7礼包")
            {
                OpenVIPGift(7, false);
            }
            else if (item.nickName == "VIP8礼包")
            {
                OpenVIPGift(8, false);
            }
            else if (item.nickName == "VIP9礼包")
            {
                OpenVIPGift(9, false);
            }
            else if (item.nickName == "VIP10礼包")
            {
                OpenVIPGift(10, false);
            }
            else if (item.nickName == "VIP11礼包")
            {
                OpenVIPGift(11, false);
            }
            else if (item.nickName == "VIP12礼包")
            {
                OpenVIPGift(12, false);
            }
            else if (item.nickName == "VIP13礼包")
            {
                OpenVIPGift(13, false);
            }
            else if (item.nickName == "易容丹-扈三娘" || item.nickName == "易容丹-血蔷薇" || item.nickName == "易容丹-锦衣" || item.nickName == "易容丹-武南湘" || item.nickName == "易容丹-雪女" || item.nickName == "易容丹-月蕊" || item.nickName == "易容丹-红烛" || item.nickName == "易容丹-戏青丝" || item.nickName == "易容丹-王昭君" || item.nickName == "易容丹-蝶若嫣" || item.nickName == "易容丹-白梦岚" || item.nickName == "易容丹-狐九妹" || item.nickName == "易容丹-骨伞" || item.nickName == "易容丹-杨云峰" || item.nickName == "易容丹-梅皓轩" || item.nickName == "易容丹-枫天佑" || item.nickName == "易容丹-柳墨染" || item.nickName == "易容丹-方懿" || item.nickName == "易容丹-白子画" || item.nickName == "易容丹-花无缺" || item.nickName == "易容丹-兰陵王" || item.nickName == "易容丹-风吟" || item.nickName == "易容丹-鸾鸢" || item.nickName == "易容丹-傲幽寒" || item.nickName == "易容丹-鬼君王" || item.nickName == "易容丹-花尽歌" || item.nickName == "易容丹-唐岁封")
            {
                // Named disguise items pass themselves to ChangeIcon.
                str = "使用成功";
                Increment k = new Increment();
                k.ChangeIcon(item);
            }
            else if (item.nickName == "易容丹")
            {
                str = "使用成功";
                Increment k = new Increment();
                // With n sprites under the folder for the player's sex, smalltype is drawn from
                // [100, 100 + n) when sex is true and from [200, 200 + n) otherwise: 12 sprites
                // give 100..111.
                string pathdir = player.sex ? "icon/Boy" : "icon/Girl";
                int count1 = Resources.LoadAll<Sprite>(pathdir).Length + 100;
                int count2 = Resources.LoadAll<Sprite>(pathdir).Length + 200;
                item.smalltype = player.sex ? Random.Range(100, count1) : Random.Range(200, count2);
                k.ChangeIcon(item);
            }
            else
            {
                // Unknown names log code 15 and return; the unit for this pass has already been
                // removed.
                HelloBmob.manager.QuestionLog(15, "不能直接使用");
                return;
            }
        }

        // A single use shows the effect message; several uses show the item name and the number of
        // units used.
        if (count == 1)
        {
            HelloBmob.manager.ShowRollTip(str);
        }
        else
        {
            HelloBmob.manager.ShowRollTip("消耗了 " + item.nickName + "*" + count);
        }
        // Saves, then reopens the current item category, keeping the page because p is -1.
        UIManager.manager.SaveGame(false, true);
        OpenKnapsack(false, _bigtype, -1);
    }
    /// <summary>
    /// With check true this only validates; otherwise it writes the learned skill into the slot
    /// passed by ref, which is a field of the player's heart. targetCount -1 allows any art; any
    /// other value must equal the player's art as an int.
    /// </summary>
    bool StudySkill(ref Skill skill, Item book, bool check = false)
    {
        if (skill.targetCount != -1 && skill.targetCount != (int)StartBattle.player.art)
        {
            HelloBmob.manager.ShowRollTip("无法学习其他门派的技能");
            return false;
        }
        // Skill name is the book name without its prefix; a slot already in use under that name
        // counts as a duplicate.
        string name = book.nickName.Replace("技能·", string.Empty);
        if (skill.use && skill.nickName == name)
        {
            HelloBmob.manager.ShowRollTip("无需重复学习");
            return false;
        }
        if (!check)
        {
            HelloBmob.manager.ShowRollTip("恭喜你学会了" + book.nickName);
            skill.use = true;
            skill.nickName = name;
            skill.introduce = book.introduce;
            // main is set when the name carries the "真·" marker, so the advanced book turns it on
            // for the shared slot.
            skill.main = name.Contains("真·");
        }
        return true;
    }
    /// <summary>
    /// 添加物品
    /// </summary>
    /// <param name="item">添加的物品</param>
    /// <param name="add">true添加false删除</param>
    /// <param name="count">数量</param>
    public bool AddItem(Item item, bool add = true, int count = 1)
    {
        //添加失败
        if (item == null)
        {
            // A null item is logged with code 27 and refused.
            HelloBmob.manager.QuestionLog(27, "不存在的物品");
            return false;
        }
        // Matching is by id, and the passed item may be a different object from the bag entry.
        Item stack = itemList.FirstOrDefault(t => t.id == item.id);
        //数量不足
        if (item.count < count && !add)
        {
            // The quantity check reads the passed object's count, which is the bag entry itself
            // when the caller passes an entry from itemList.
            HelloBmob.manager.QuestionLog(25, "数量不足");
            return false;
        }
        BuyLog log = StartBattle.player.GetBuylog();
        //没有这种物品
        if (stack == null)
        {
            // A new stack in a full bag shows a tip and runs ClearGems(true); it is refused only
            // if entries with count above 0 still reach cap + 5, so with a cap of 50 it fails at
            // 55 and the bag can run up to 5 over the cap.
            if (add && itemList.Count >= StartBattle.player.log.maxItemBagCount)
            {
                HelloBmob.manager.ShowRollTip("背包已满，请及时清理\n上限暂时增加超出后将不再获得任何物品");
                UIManager.manager.tran.Find("Other").GetComponent<Other>().ClearGems(true);
                if (itemList.FindAll(t => t.count > 0).Count >= StartBattle.player.log.maxItemBagCount + 5)
                {
                    HelloBmob.manager.ShowRollTip("背包已满，只好丢弃了");
                    return false;
                }
            }
            if (add)
            {
                //增加物品
                Item newStack = UIManager.manager.GetItem(item.nickName, 0);
                if (newStack != null)
                {
                    newStack.count = count;
                    itemList.Add(newStack);
                    LogADD(log, newStack.nickName, newStack.count);
                    return true;
                }
                else
                {
                    HelloBmob.manager.QuestionLog(29, "未知物品");
                    return false;
                }
            }
            else
            {
                //没有这种物品无法删除
                HelloBmob.manager.QuestionLog(8, "你没有此物品");
                return false;
            }
        }
        //添加
        if (add)
        {
            // Adding to an existing stack also copies introduce from the passed item.
            stack.count += count;
            stack.introduce = item.introduce;
            LogADD(log, stack.nickName, count);
            return true;
        }
        //扣除
        else
        {
            // When the stack drops below 1 it is removed and the detail panel is closed.
            stack.count -= count;
            if (stack.count < 1)
            {
                itemList.Remove(stack);
                UIManager.manager.knapsack.ShowEquipment(false, null);
            }
            // Removals go to the use lists and gains to the get lists.
            LogADD(log, stack.nickName, count, true);
        }
        return true;
    }
    void LogADD(BuyLog bl, string nick, float count, bool reduce = false)
    {
        // Two parallel lists: the position of a name in nicknames is the position of its total in
        // counts.
        List<string> nicknames = reduce ? bl.usearticle : bl.getarticle;
        List<float> counts = reduce ? bl.usearticlecount : bl.getarticlecount;
        int i = nicknames.IndexOf(nick);
        // A new name is appended with its count; otherwise the count is added, so gaining 3 and
        // then 2 of one item gives one entry of 5.
        if (i == -1)
        {
            nicknames.Add(nick);
            counts.Add(count);
        }
        else
        {
            counts[i] += count;
        }
    }
    /// <summary>
    /// 添加装备到背包
    /// </summary>
    /// <param name="equipment">添加的装备</param>
    /// <param name="add">true添加false删除</param>
    public void AddEquipment(Equipment equipment, bool add)
    {
        // Null is ignored silently; an empty or "空" name is logged with code 9.
        if (equipment == null)
        {
            return;
        }
        if (equipment.nickName == "空" || string.IsNullOrEmpty(equipment.nickName))
        {
            HelloBmob.manager.QuestionLog(9, "未知物品");
            return;
        }
        // A full bag runs ClearEquipment(true) and drops the piece only if the count is still
        // above the cap; a count equal to the cap goes on, so a cap of 50 can reach 51.
        if (add && equipmentList.Count >= StartBattle.player.log.maxBagCount)
        {
            UIManager.manager.tran.Find("Other").GetComponent<Other>().ClearEquipment(true);
            HelloBmob.manager.ShowRollTip("背包已满，已经自动清理");
            if (equipmentList.Count > StartBattle.player.log.maxBagCount)
            {
                HelloBmob.manager.ShowRollTip("背包已满，只好丢弃了");
                return;
            }
        }
        // Matched by id. No match: add appends, remove only writes a debug log.
        Equipment e = equipmentList.FirstOrDefault(t => t.id == equipment.id);
        if (e == null)
        {
            if (add)
            {
                equipmentList.Add(equipment);
            }
            else
            {
                Debug.Log("背包里没有此装备，无法删除" + equipmentList.Count + "+" + equipmentList.Count);
            }
        }
        else
        {
            if (add)
            {
                // An id that is already in the bag is replaced with a new one from makeitemcount
                // before the piece is added.
                equipment.id = UIManager.manager.GetID();
                equipmentList.Add(equipment);
            }
            else//减少
            {
                // Removal passes the given object to List.Remove, not the match found by id.
                equipmentList.Remove(equipment);
            }
        }
    }

    /// <summary>
    /// Card config: entries are separated by '#'. Entry 1 holds the item names by column, and entry
    /// vip + 2 holds the amounts. Columns from 2 on are read, and 0 or unparsable amounts are
    /// skipped. With check, only non-zero columns are counted and compared with the bag's free space.
    /// </summary>
    bool OpenVIPGift(int vip, bool check)
    {
        // Sections come from splitting the Card text asset on '#', and each section's columns from
        // splitting on ','.
        string[] sections = Resources.Load<TextAsset>("Config/Card").text.Split('#');
        string[] amounts;
        string[] names = sections[1].Split(',');
        // vip 0 reads section 2, vip 1 section 3, and so on.
        amounts = sections[vip + 2].Split(',');
        int neededSlots = 0;
        int amount = 0;
        // Columns 0 and 1 are skipped; TryParse leaves 0 for bad text, so those columns are
        // skipped like zero amounts.
        for (int i = 2; i < amounts.Length; i++)
        {
            int.TryParse(amounts[i], out amount);
            if (amount == 0)
            {
                continue;
            }
            if (check)
            {
                neededSlots++;
            }
            else
            {
                // In apply mode each non-zero column adds that many units of the item named in the
                // same column and shows a tip.
                Item item = UIManager.manager.GetItem(names[i], 1);
                if (item != null)
                {
                    AddItem(item, true, amount);
                    HelloBmob.manager.ShowRollTip("打开VIP" + vip + "礼包,获得 " + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "*" + amount);
                }
            }
        }
        // Free space is cap minus entry count: cap 50, 47 entries and 5 non-zero columns give 3 <
        // 5, so the tip asks for 2 more spaces and false is returned. In apply mode neededSlots
        // stays 0 and the method returns check, which is false.
        float free = StartBattle.player.log.maxItemBagCount - itemList.Count;
        if (free < neededSlots)
        {
            check = false;
            HelloBmob.manager.ShowRollTip("使用该该礼包还需要" + (neededSlots - free) + "个空间");
        }
        return check;
    }
    Item GetStone(string lv)
    {
        // Twenty gem suffixes; the tier string is prepended to form the full item name.
        List<string> stoneSuffixes = new List<string> { "级命中宝石", "级暴击宝石", "级闪避宝石", "级生命宝石", "级体力宝石", "级身法宝石", "级力量宝石", "级耐力宝石", "级攻击宝石", "级防御宝石", "级金攻石", "级木攻石", "级水攻石", "级火攻石", "级土攻石", "级金防石", "级木防石", "级水防石", "级火防石", "级土防石" };
        // Int Random.Range excludes the upper bound, so any of the 20 indexes 0..19 can be drawn
        // with equal chance.
        int r = Random.Range(0, stoneSuffixes.Count);
        Item stone = UIManager.manager.GetItem(lv + stoneSuffixes[r], 0);
        // Announces the drawn gem with its quality colour before returning it.
        HelloBmob.manager.ShowRollTip("打开" + lv + "级原石获得" + HelloBmob.manager.GetQualityColor(false, stone.quality, stone.nickName));
        return stone;
    }
    public void ClearCG()
    {
        // Collects entries whose name contains "速度" or whose count is below 1.
        List<Item> clear = itemList.FindAll(t => t.nickName.Contains("速度") || t.count < 1);
        for (int i = 0; i < clear.Count; i++)
        {
            // Each is removed with its whole count through AddItem, which logs the removal: a
            // count of 3 goes to 0 and the entry is removed, and a count of 0 stays below 1 and is
            // removed as well.
            AddItem(clear[i], false, (int)clear[i].count);
        }
    }
}
