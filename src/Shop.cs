/*
 * Runs the currency shop panel. Register must run before OpenShop, because it wires the category
 * and page buttons and loads the item library that OpenShop filters. OpenShop filters by category
 * or sub-type and fills a 27-cell page from a pool of item cells. Clicking a cell opens the detail
 * panel and rebinds its Use button to BuyItem for that item. BuyItem checks bag space and balance,
 * adds the item, charges currency and compares balances before saving.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    /// <summary>
    /// Item cells indexed by absolute position in the filtered list; grows as cells are
    /// instantiated.
    /// </summary>
    public List<GameObject> poolShop = new List<GameObject>();
    public List<Item> item = new List<Item>();
    /// <summary>
    /// Every configured item, set in Register; null until Register has run.
    /// </summary>
    List<Item> library;

    public bool buySure = true;

    /// <summary>
    /// Set from the player only in Register; it picks the default gem sub-type and which gem
    /// sub-types SelectType lists.
    /// </summary>
    int vip = 0;
    public void Register(Transform tran)
    {
        vip = StartBattle.player.vip;
        tran.Find("UpFunction/FunctionBar_Shop/Prop").GetComponent<Button>().onClick.AddListener(() => { OpenShop(2); });
        tran.Find("UpFunction/FunctionBar_Shop/Gemstone").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The second call overrides the first with a sub-type filter: 57 when vip is above 5,
            // else 56, each inside the list SelectType shows for that vip.
            OpenShop(3);
            OpenShop(3, 1, true, vip > 5 ? 57 : 56);
        });
        tran.Find("UpFunction/FunctionBar_Shop/Pet").GetComponent<Button>().onClick.AddListener(() => { OpenShop(4); });
        tran.Find("UpFunction/FunctionBar_Shop/Material").GetComponent<Button>().onClick.AddListener(() => { OpenShop(5); });
        tran.Find("UpFunction/FunctionBar_Shop/Book").GetComponent<Button>().onClick.AddListener(() => { OpenShop(6); });
        tran.Find("UpFunction/FunctionBar_Shop/Other").GetComponent<Button>().onClick.AddListener(() => { OpenShop(7); });


        library = UIManager.manager.Loadconfig.library.Values.ToList();
        // p = 2 and p = 3 page back and forward within the last category or sub-type; the -1
        // passed here is replaced by _bigtype.
        tran.Find("Shop/Up").GetComponent<Button>().onClick.AddListener(() => { OpenShop(-1, 2); });
        tran.Find("Shop/Down").GetComponent<Button>().onClick.AddListener(() => { OpenShop(-1, 3); });


    }
    int page = 1;
    int _bigtype;
    bool _small;
    int _stype;
    /// <summary>
    /// p = 1 opens page 1 with the given filter, and p = 2 or 3 steps a page back or forward with
    /// the saved filter. Any other p keeps the page but takes the filter arguments.
    /// </summary>
    public void OpenShop(int bigtype, int p = 1, bool small = false, int stype = -1)
    {
        if (p == 1)
        {
            page = 1;
        }
        else if (p == 2)
        {
            page--;
            bigtype = _bigtype;
            small = _small;
            stype = _stype;
        }
        else if (p == 3)
        {
            page++;
            bigtype = _bigtype;
            small = _small;
            stype = _stype;
        }
        _bigtype = bigtype;
        _small = small;
        _stype = stype;



        for (int i = 0; i < poolShop.Count; i++)
        {
            poolShop[i].SetActive(false);
        }
        List<Item> goods = null;
        if (small)
        {
            // A sub-type filter matches madeType; otherwise bigtype is matched. Items with
            // getInShop of -1 never show.
            goods = library.FindAll(t => t.madeType == stype && t.getInShop != -1);
        }
        else
        {
            goods = library.FindAll(t => t.bigtype == bigtype && t.getInShop != -1);
        }

        int itemCount = goods.Count;

        // Returns with the grid already hidden, while the page buttons and type bar keep their
        // earlier state.
        if (itemCount < 1)
        {
            HelloBmob.manager.ShowRollTip("当前货架已售空");
            return;
        }


        int pageSize = 27;

        // Ceiling division: 27 items give 27/27+1-1 = 1 page, and 28 items give 28/27+1 = 2 pages.
        int pageCount = itemCount / pageSize + 1;
        if (itemCount % pageSize == 0)
        {
            pageCount--;
        }



        if (page > pageCount)
        {
            page = pageCount;
        }
        else if (page < 1)
        {
            page = 1;
        }

        bool up = false;
        bool down = false;
        // Page 1 of several shows only Down, and the last page shows only Up. Middle pages show
        // both, and a single page shows neither.
        if (pageCount > 1)
        {
            if (page == 1)
            {
                down = true;
            }
            else if (page == pageCount)
            {
                up = true;
            }
            else
            {
                down = true;
                up = true;
            }
        }
        transform.Find("Up").gameObject.SetActive(up);
        transform.Find("Down").gameObject.SetActive(down);


        int start = (page - 1) * pageSize;
        int end = start + pageSize;
        if (end > itemCount)
        {
            end = itemCount;
        }

        for (int i = start; i < end; i++)
        {
            Item item = goods[i];

            GameObject cell = null;
            // A pooled cell is reused when one exists at this item's index; otherwise a prefab
            // instance is created under the scroll content and appended below.
            if (i >= poolShop.Count)
            {
                cell = GameObject.Instantiate(Resources.Load<GameObject>("_ItemPrefab/KnapsackItem"), UIManager.manager.tran.Find("Shop/Viewport/Content"));
            }
            else
            {
                cell = poolShop[i];
                cell.SetActive(true);
            }

            UIManager.manager.UseText(cell.transform.Find("Count"), string.Empty);
            UIManager.manager.UseText(cell.transform.Find("Text"), HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName));

            Button button = cell.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                Player player = StartBattle.player;
                switch (item.nickName)
                {
                    case "纳戒":
                        // These two items cost 100 × 1.6^n, where n is how many were already
                        // bought; n = 2 gives 256.
                        item.YBprice = 100 * Mathf.Pow(1.6f, player.log.buyBagcount);
                        break;
                    case "乾坤袋":
                        item.YBprice = 100 * Mathf.Pow(1.6f, player.log.buyItemcount);
                        break;
                }

                UIManager.manager.knapsack.ShowEquipment(true, null, item, ItemState.YBShop);

                // The detail panel's Use button is shared by all cells, so its handler is replaced
                // for this item.
                Button use = UIManager.manager.tran.Find("ShowObject/Content/Use").GetComponent<Button>();
                use.onClick.RemoveAllListeners();
                use.onClick.AddListener(() =>
                {
                    BuyItem(item);
                }); ;
            });
            if (!poolShop.Contains(cell))
            {
                poolShop.Add(cell);
            }
        }
        SelectType(bigtype);
    }

    /// <summary>
    /// 购买物品
    /// </summary>
    public void BuyItem(Item item)
    {
        // Items held minus capacity: from 0 to 4 over, only a warning shows and buying continues;
        // at 5 or more the purchase is refused.
        float fillcout = UIManager.manager.knapsack.itemList.Count - StartBattle.player.log.maxItemBagCount;
        if (fillcout >= 0)
        {
            HelloBmob.manager.ShowTip("警告！背包已经达到上限");
            if (fillcout >= 5)
            {
                HelloBmob.manager.ShowTip("背包已经达到上限无法购买");
                return;
            }
        }
        float bef = 0;
        // Balance shown on the top label before buying, with its prefix stripped; unparsable text
        // leaves 0.
        float.TryParse(UIManager.manager.tran.Find("Top/magiccoin").GetComponent<Text>().text.Replace("元宝:", string.Empty), out bef);

        double da = StartBattle.player.YB;
        double db = 0;
        float count = 0;
        float.TryParse(UIManager.manager.tran.Find("ShowObject/Content/InputField").GetComponent<InputField>().text, out count);
        // The typed quantity is cut to a whole number and kept between 1 and 500; text that does
        // not parse gives 0 and becomes 1.
        count = Mathf.Clamp((int)count, 1, 500);
        // The balance is truncated to int for the check, and items priced 0 or less cannot be
        // bought.
        if ((int)StartBattle.player.YB >= item.YBprice * count && item.YBprice > 0)
        {
            // The two specially priced items raise their purchase counter, which raises the next
            // click's price. They also hide the detail panel and are bought one at a time.
            switch (item.nickName)
            {
                case "纳戒":
                    StartBattle.player.log.buyBagcount++;
                    UIManager.manager.knapsack.ShowEquipment(false, null, null, ItemState.Knapsack);
                    count = 1;
                    break;
                case "乾坤袋":
                    StartBattle.player.log.buyItemcount++;
                    UIManager.manager.knapsack.ShowEquipment(false, null, null, ItemState.Knapsack);
                    count = 1;
                    break;
            }
            DepthClone.Clone(ref item);
            UIManager.manager.knapsack.AddItem(item, true, (int)count);
            HelloBmob.manager.ShowRollTip("你购买了" + count + "个" + Camera.main.GetComponent<GetNetTime>().QualityName(item));
            // db is the negative cost: price 100 and count 2 give -200. It goes into the buy log
            // and the player's currency.
            db = -1f * item.YBprice * count;
            BuyLog log = StartBattle.player.GetBuylog();
            log.buyshopyb += db;
            StartBattle.player.AddYB((float)db);
        }
        else
        {
            HelloBmob.manager.ShowTip("元宝不足");
        }

        // If AddYB adds db, YB ends at da + db and dd is 0, for example 500 - 300 + (-200). A
        // failed purchase leaves db at 0 and YB unchanged.
        double dd = da - StartBattle.player.YB + db;
        if (dd < 0)
        {
            dd *= -1;
        }
        float now = 0;
        float.TryParse(UIManager.manager.tran.Find("Top/magiccoin").GetComponent<Text>().text.Replace("元宝:", string.Empty), out now);


        // A gap over 10 in the stored balance, or between the earlier label plus db and the label
        // now, triggers the currency-anomaly wait.
        if (dd > 10 || bef + db - now > 10)
        {
            HelloBmob.manager.Wait("货币异常");
        }
        // Saves whether or not the purchase succeeded.
        UIManager.manager.SaveGame(false, true);
    }

    void SelectType(int bigtype)
    {
        // Each category maps to at most four sub-type ids; an unknown category leaves the list
        // empty and hides every button.
        List<int> types = new List<int>();
        switch (bigtype)
        {
            case 2:
                types = new List<int> { 21, 22, 27, 25 };
                break;
            case 3:
                // With vip above 5 the gem sub-types shift from 54–57 to 55–58.
                if (vip > 5)
                {
                    types = new List<int> { 55, 56, 57, 58 };
                }
                else
                {
                    types = new List<int> { 54, 55, 56, 57 };
                }
                break;
            case 4:
                types = new List<int> { 75, 76, 77 };
                break;
            case 5:
                types = new List<int> { 61, 62, 63, 64 };
                break;
            case 6:
                types = new List<int> { 87, 88, 89 };
                break;
            case 7:
                types = new List<int> { 94, 95 };
                break;
        }

        bool on;
        Transform parent = UIManager.manager.tran.Find("Shop/Type");
        int max = parent.childCount;
        for (int i = 0; i < max; i++)
        {
            if (i < types.Count)
            {
                on = true;
                int type = types[i];
                string n = string.Empty;
                switch (type)
                {
                    case 21:
                        n = "装备强化";
                        break;
                    case 22:
                        n = "宝石加工";
                        break;
                    case 23:
                        break;
                    case 24:
                        break;
                    case 25:
                        n = "特殊道具";
                        break;
                    case 26:
                        break;
                    case 27:
                        n = "加速";
                        break;
                    case 54:
                        n = "三级宝石";
                        break;
                    case 55:
                        n = "四级宝石";
                        break;
                    case 56:
                        n = "五级宝石";
                        break;
                    case 57:
                        n = "六级宝石";
                        break;
                    case 58:
                        n = "七级宝石";
                        break;
                    case 59:
                        break;
                    case 60:
                        break;
                    case 61:
                        n = "手工材料";
                        break;
                    case 62:
                        n = "特殊材料";
                        break;
                    case 64:
                        n = "强化材料";
                        break;
                    case 63:
                        n = "杂物";
                        break;
                    case 87:
                        n = "图鉴";
                        break;
                    case 88:
                        n = "心法";
                        break;
                    case 89:
                        n = "技能";
                        break;
                    case 75:
                        n = "宠物进阶";
                        break;
                    case 76:
                        n = "宠物蛋";
                        break;
                    case 77:
                        n = "宠物道具";
                        break;
                    case 94:
                        n = "其他";
                        break;
                    case 95:
                        n = "易容";
                        break;
                    default:
                        break;
                }

                UIManager.manager.UseText(parent.GetChild(i), n);

                Button bt = parent.GetChild(i).GetComponent<Button>();
                bt.onClick.RemoveAllListeners();
                bt.onClick.AddListener(() =>
                {
                    // Reopens page 1 filtered by this sub-type; type is a per-iteration copy, so
                    // each button keeps its own id.
                    OpenShop(_bigtype, 1, true, type);
                });
            }
            else
            {
                on = false;
            }

            parent.GetChild(i).gameObject.SetActive(on);
        }
    }
}
