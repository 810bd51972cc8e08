/*
 * Holds a player's progress on top of BasePlayer and drives the role screen: Register wires the
 * screen's buttons, SelectNode switches between its tabs, and ShowVIP and RewardVIP fill the VIP
 * panel from the Config/Card table and the vipscore total. Methods such as AddExp, AddGold, AddYB,
 * AddEnergy and AddKillCount change totals and also count each change into buylog, so SetBuylog
 * must run before any of them. Levelup rebuilds the level-based artifact through BaseEquipmentInit
 * and hands out rewards through AddLibraryProp, which shares the tip field with EnterArt.
 * BaseHiddenWeapon, BaseArmor and BaseMounts build special equipment from rows of
 * Config/Special_Base2 into fixed slots of equipmentlist, and Transfer checks kills, materials and
 * slot 11's level before raising rb.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using System.IO.Compression;

/// <summary>
/// 玩家类，储存游戏过程中玩家的各项数据，如道具背包，属性，已学习功法等
/// </summary>
[Serializable]
public class Player : BasePlayer {
    /// <summary>
    /// Cap on stored experience, as a multiple of the current level requirement; it is only
    /// assigned in Register, so it stays 0 until Register has run.
    /// </summary>
    private int maxExpMultiple;
    /// <summary>
    /// Set back to true by ResetCount; no other method in this class reads or changes it.
    /// </summary>
    public bool cdk = true;
    public int md5 = 0;
    /// <summary>
    /// Record of claimed VIP tier packs: each claim appends "v" + tier + "ip", and ShowVIP tests it
    /// with Contains. The letters around the number keep tiers apart, so after claiming tier 11 the
    /// string holds "v11ip", which does not contain "v1ip".
    /// </summary>
    public string getresources = string.Empty;
    /// <summary>
    /// Tier shown in the VIP panel: 0 to 12 are the numbered tiers, 13 and 14 the gold and diamond
    /// card pages. Every panel button that changes it calls ShowVIP right after.
    /// </summary>
    private int cvip=0;
    /// <summary>
    /// Message buffer shared by Levelup, EnterArt and AddLibraryProp; each of them overwrites it,
    /// so the text later shown depends on which one wrote last.
    /// </summary>
    private string tip = string.Empty;
    /// <summary>
    /// Target of the Add* counters and of Levelup; it stays null until SetBuylog assigns the last
    /// entry of bl.
    /// </summary>
    private BuyLog buylog = null;


    public Player() : base() { }

    /// <summary>
    /// 外部按钮注册
    /// </summary>
    public void Register(Transform tran)
    {
        // Wires the role screen: equipment slots, tab bar, detail and CDK buttons, then the VIP
        // panel controls; it also fills artstr and maxExpMultiple. Each slot button passes its
        // slot number, which is the equipmentlist index ShowEquipment reads. AddListener appends
        // without clearing, so a second call would make every button fire twice.
        tran.Find("Role/State/EquipmentItem3").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(3); });
        tran.Find("Role/State/EquipmentItem2").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(2); });
        tran.Find("Role/State/EquipmentItem0").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(0); });
        tran.Find("Role/State/EquipmentItem1").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(1); });
        tran.Find("Role/State/EquipmentItem9").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(9); });
        tran.Find("Role/State/EquipmentItem11").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(11); });
        tran.Find("Role/State/EquipmentItem6").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(6); });
        tran.Find("Role/State/EquipmentItem5").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(5); });
        tran.Find("Role/State/EquipmentItem4").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(4); });
        tran.Find("Role/State/EquipmentItem7").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(7); });
        tran.Find("Role/State/EquipmentItem8").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(8); });
        tran.Find("Role/State/EquipmentItem10").GetComponent<Button>().onClick.AddListener(delegate () { ShowEquipment(10); });

        // Opens the State tab first, then asks UIManager to refresh the player's numbers.
        tran.Find("Top/DetailInfo").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("State");
            UIManager.manager.UpdatePlayerInformation(true);
        });

        // Each click builds a fresh Increment and runs its CDK method.
        tran.Find("Role/State/BGClick/CDK").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Increment increment = new Increment();
            increment.CDK();
        });

        // Tab bar: buttons 0 to 5 open State, TheHeart, Skill, Blessing, Question and Achievement;
        // SelectNode hides every other node under Role.
        tran.Find("UpFunction/FunctionBar_Role/Button").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectNode("State");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (1)").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectNode("TheHeart");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (2)").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectNode("Skill");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (3)").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectNode("Blessing");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (4)").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectNode("Question");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (5)").GetComponent<Button>().onClick.AddListener(delegate () {
            SelectNode("Achievement");
        });


        InitArt();
        // Experience may pile up to maxExpMultiple times the current level's requirement. The
        // multiple grows with rebirth tier: rb 0 gives 5, rb 1 gives 10, rb 2 gives 15.
        maxExpMultiple = ((int)rb + 1) * 5;

        //VIP
        Button vipview = UIManager.manager.tran.Find("Role/Blessing/VIPView").GetComponent<Button>();
        // Opens the panel at whatever tier cvip holds; cvip starts at 0, so the first view is tier
        // 0 and later views resume the last tier seen.
        vipview.onClick.AddListener(ShowVIP);

        Button goldButton = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Gold").GetComponent<Button>();
        // The gold and gem buttons jump straight to the card pages 13 and 14, which the up button
        // can also reach by stepping past 12.
        goldButton.onClick.AddListener(delegate()
        {
            cvip = 13;
            ShowVIP();
        });
        Button gemButton = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Gem").GetComponent<Button>();
        gemButton.onClick.AddListener(delegate()
        {
            cvip = 14;
            ShowVIP();
        });

        Button viewup = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewUp").GetComponent<Button>();
        viewup.onClick.AddListener(delegate () {
            // cvip is clamped to 0..14 so ShowVIP's row lookup rows[cvip+2] stays inside the card
            // table.
            if (cvip >= 14)
            {
                cvip = 14;
            }
            else
            {
                cvip++;
            }
            ShowVIP();
        });
        Button viewdown = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewDown").GetComponent<Button>();
        viewdown.onClick.AddListener(delegate () {
            // Mirrors the up button: cvip never goes below 0, and ShowVIP still runs so the panel
            // is redrawn.
            if (cvip <= 0)
            {
                cvip = 0;
            }
            else
            {
                cvip--;
            }
            ShowVIP();
        });

        Button viewclose = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPClose").GetComponent<Button>();
        // Closing only hides the panel; cvip keeps its value for the next opening.
        viewclose.onClick.AddListener(delegate() {
            UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel").gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 初始化门派
    /// </summary>
    public void InitArt()
    {
        // Maps art to its display name in artstr; any value not listed, including NONE, gets the
        // no-sect label.
        switch (art)
        {
            case Art.ShaoLin: artstr = "少林"; break;
            case Art.XingXiu: artstr = "星宿"; break;
            case Art.TianShan: artstr = "天山"; break;
            case Art.MingJiao: artstr = "明教"; break;
            case Art.MuRong: artstr = "慕容"; break;
            case Art.GaiBang: artstr = "丐帮"; break;
            default: artstr = "无门派"; break;
        }
    }

    public void ShowEquipment(int id)
    {
        Equipment equipment = null;
        // A slot id outside equipmentlist throws and lands in the catch, as does a null slot
        // through the use access, so both give the same tip as a slot whose item has use set to
        // false.
        try
        {
            equipment = equipmentlist[id];
            if (!equipment.use)
            {
                HelloBmob.manager.ShowTip("当前部位还没有装备", false);
                return;
            }
        }
        catch
        {
            HelloBmob.manager.ShowTip("当前部位还没有装备", false);
            return;
        }

        UIManager.manager.knapsack.ShowEquipment(true, equipment, null, ItemState.OnBody);
    }

    public void SelectNode(string nowselect)
    {
        // Shows exactly one child of Role and hides the rest, then runs per-tab setup. An unknown
        // name falls back to State, the first entry of the list.
        Transform tran = UIManager.manager.tran;

        // Every name here must exist under Role, since Find's result is used without a null check.
        List<string> list = new List<string> { "State", "TheHeart", "Skill", "Blessing", "Icon", "Achievement", "ShowHeart", "ShowSkill", "Question" };
        if (!list.Contains(nowselect)) nowselect = list[0];

        for (int i = 0; i < list.Count; i++)
        {
            string node = list[i];
            tran.Find("Role/" + node).gameObject.SetActive(nowselect == node);
        }

        // State uses the two small background pieces; every other tab uses the big one.
        bool b = nowselect == "State";
        tran.Find("BG/big").gameObject.SetActive(!b);
        tran.Find("BG/smallA").gameObject.SetActive(b);
        tran.Find("BG/smallB").gameObject.SetActive(b);

        if (nowselect == "State")
        {
        }
        else if (nowselect == "TheHeart")
        {
            // Child i of TheHeart is clickable only if heart i+1 has use set; for example child 3
            // follows heart4, which Transfer unlocks on the step from rb One to Two.
            Transform tran2 = tran.Find("Role/TheHeart");
            tran2.GetChild(0).GetComponent<Button>().interactable = heart1.use;
            tran2.GetChild(1).GetComponent<Button>().interactable = heart2.use;
            tran2.GetChild(2).GetComponent<Button>().interactable = heart3.use;
            tran2.GetChild(3).GetComponent<Button>().interactable = heart4.use;
            tran2.GetChild(4).GetComponent<Button>().interactable = heart5.use;
            tran2.GetChild(5).GetComponent<Button>().interactable = heart6.use;
            tran2.GetChild(6).GetComponent<Button>().interactable = heart7.use;
            tran2.GetChild(7).GetComponent<Button>().interactable = heart8.use;
            tran2.GetChild(8).GetComponent<Button>().interactable = heart9.use;

            tran2.gameObject.SetActive(true);
        }
        else if (nowselect == "Skill")
        {
            heart1.UpdateSkill();
        }
        else if (nowselect == "Icon")
        {

        }
        else if (nowselect == "Achievement")
        {

        }
        else if (nowselect == "Question")
        {
            // Listeners are rebuilt every time this tab opens; RegisterQuestion clears the old
            // ones first so clicks do not stack.
            RegisterQuestion();
        }
        else if (nowselect == "Blessing")
        {
            // Builds the status text line by line. The card lines print the whole-day span between
            // each card's stored start and end dates, so a 30-day gap prints 30天.
            string text = string.Empty;
            text += "黄金月卡:"+(cardlv ? (Convert.ToDateTime(log.vipenddate30) - Convert.ToDateTime(log.vipstartdate30)).TotalDays +"天":"无") + "\n";
            // cardlv and cardLV are separate fields: the first gates the line for the 30 pair of
            // dates, the second the line for the 60 pair.
            text += "钻石月卡:" + (cardLV ? (Convert.ToDateTime(log.vipenddate60) - Convert.ToDateTime(log.vipstartdate60)).TotalDays + "天" : "无") + "\n";
            // UpdateVIP returns the next threshold as text and also recalculates vip from vipscore
            // as a side effect.
            text += "VIP:" + vip + "(" + vipscore + "/" + UpdateVIP() + ")\n";
            text += "累计签到:" + log.signlist.Count + "次\n";
            // Remaining save and download counts come from JSON cached on HelloBmob.mbu as max
            // minus current; the line is left out when nothing is cached.
            if (HelloBmob.mbu != null && !string.IsNullOrEmpty(HelloBmob.mbu.readCloud))
            {
                CloudCount cloud = JsonUtility.FromJson(HelloBmob.mbu.readCloud, typeof(CloudCount)) as CloudCount;
                text += "存档/读档:" + (cloud.maxSave - cloud.currentSave) + "/" + (cloud.maxDownLoad - cloud.currentDownLoad) + "\n";
            }
            text += "注册时间:" + log.birthtime + "\n";
            tran.Find("Role/Blessing/State").GetComponent<Text>().text = text;
            // Runs after UpdateVIP so its vip test sees the recalculated tier.
            RewardVIP();
        }
        else if (nowselect == "ShowHeart")
        {

        }
        else if (nowselect == "ShowSkill")
        {

        }
    }

    private void ShowVIP()
    {
        // Renders the VIP panel for tier cvip: button labels, the reward list read from
        // Config/Card, the sign-in multiple, the claim button and the daily text. A cvip outside 0
        // to 14 returns before any UI changes.
        string upText = string.Empty;
        string downText = string.Empty;
        // Default header for the numbered tiers; tiers 13 and 14 replace it here, and the final
        // block below replaces it again for them.
        string tipstr = "<size=45><color=yellow>VIP" + cvip+"专享礼包</color></size>\n";
        if (cvip == 12)
        {
            upText = "黄金特权";
            downText = "VIP12专享礼包";
        }
        else if (cvip == 13)
        {
            tipstr = "<size=45><color=yellow>黄金礼包</color></size>\n\n";
            upText = "黄金特权";
            downText = "VIP12特权";
        }
        else if (cvip == 14)
        {
            tipstr = "<size=45><color=yellow>钻石礼包</color></size>\n\n";
            upText = "钻石特权";
            downText = "黄金特权";
        }
        else if(cvip >= 15 || cvip < 0)
        {
            return;
        }
        else
        {
            // Tiers 0 to 11 label the up button with the next tier and the down button with this
            // one; for cvip 5 that is VIP6 above and VIP5 below.
            upText = "VIP" + (cvip + 1) + "专享礼包";
            downText = "VIP" + cvip + "专享礼包";

        }
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewUp/Text").GetComponent<Text>().text = upText;
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewDown/Text").GetComponent<Text>().text = downText;


        // Card is a '#'-separated table: rows[1] holds item names by column and rows[cvip+2] holds
        // counts for tier cvip, so tier 0 reads rows[2] and gold page 13 reads rows[15].
        string[] rows = Resources.Load<TextAsset>("Config/Card").text.Split('#');
        string[] itemNames = rows[1].Split(',');
        string[] rewards = rows[cvip + 2].Split(',');
        int count = 0;
        // Columns 0 and 1 of a reward row are skipped. Column i is paired with item name
        // itemNames[i], and empty, non-numeric or non-positive cells are ignored.
        for (int i = 2; i < rewards.Length; i++)
        {
            // TryParse leaves count at 0 when a cell does not parse, so the check below skips it.
            int.TryParse(rewards[i], out count);
            if (count <= 0) continue;

            Item rewardItem = UIManager.manager.GetItem(itemNames[i], 1);
            // Items GetItem cannot find are left out of the list, as is the one id excluded here.
            if (rewardItem != null && rewardItem.id != "6001362") tipstr += HelloBmob.manager.GetQualityColor(false, rewardItem.quality, rewardItem.nickName) + "*" + count + "\n";
        }

        // The sign-in multiple grows by one every three tiers: 0 to 2 give 1, 3 to 5 give 2, 6 to
        // 8 give 3, 9 to 11 give 4, and 12 gives 5. Tiers 13 and 14 keep 1, which the final block
        // never prints for them.
        int signMultiple = 1;
        // Name of the pack item granted on claim; tier 0 uses a different pack name instead of
        // VIP0礼包.
        string bag = "VIP" + cvip + "礼包";
        switch (cvip)
        {
            case 0:
                signMultiple = 1;
                bag = "首充礼包";
                break;
            case 1:
                signMultiple = 1;
                break;
            case 2:
                signMultiple = 1;
                break;
            case 3:
                signMultiple = 2;
                break;
            case 4:
                signMultiple = 2;
                break;
            case 5:
                signMultiple = 2;
                break;
            case 6:
                signMultiple = 3;
                break;
            case 7:
                signMultiple = 3;
                break;
            case 8:
                signMultiple = 3;
                break;
            case 9:
                signMultiple = 4;
                break;
            case 10:
                signMultiple = 4;
                break;
            case 11:
                signMultiple = 4;
                break;
            case 12:
                signMultiple = 5;
                break;
            default:
                break;
        }

        // The claim button shows only when the tier's token is not yet in getresources, the tier
        // is 0 to 12, isClear on the cloud user is "1", and vip is at least cvip. Example: vip 5
        // can claim each of tiers 0 to 5 once.
        bool show = !getresources.Contains("v" + cvip + "ip")
                    && cvip >= 0 && cvip < 13
                    && HelloBmob.mbu.isClear == "1"
                    && !(vip < cvip);

        if(show)
            {
                Button getButton = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Get").GetComponent<Button>();
                // Cleared first because ShowVIP runs on every page change; without this each visit
                // would add another claim handler.
                getButton.onClick.RemoveAllListeners();
            getButton.onClick.AddListener(delegate() {
            // Checked again at click time so a second click before the button hides cannot grant
            // the pack twice. The token reads the cvip field at click time while bag was fixed
            // when the listener was built; they agree because every change to cvip is followed by
            // ShowVIP, which rebuilds this listener.
            if(getresources.Contains("v" + cvip + "ip")) return;
                getresources += "v" + cvip + "ip";

                Item bagItem = UIManager.manager.GetItem(bag);
                UIManager.manager.knapsack.AddItem(bagItem);
            
                HelloBmob.manager.ShowRollTip("获得" + HelloBmob.manager.GetQualityColor(false, bagItem.quality, bagItem.nickName) + "*1");
                UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Get").gameObject.SetActive(false);
            });
        }
            // When show is false the button is hidden, so a listener left from an earlier tier
            // cannot be clicked.
            UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Get").gameObject.SetActive(show);


        string title = "VIP" + cvip;
            // The card pages drop the reward list built above and show fixed daily text; the
            // numbered tiers append the privilege lines, with column 28 of the tier row as the
            // daily item text.
            if (cvip == 13)
            {
                tipstr = "<size=45><color=yellow>黄金礼包每日可领取\n</color></size>\n<color=#ff0000ff>龙鳞</color>*5\n<color=#ff0000ff>龙血石</color>*5";
            }
            else if (cvip == 14)
            {
                tipstr = "<size=45><color=yellow>钻石礼包每日可领取\n</color></size>\n<color=#ff0000ff>青龙宝珠</color>*5\n<color=#ff0000ff>朱雀宝珠</color>*5\n<color=#ff0000ff>白虎宝珠</color>*5\n<color=#ff0000ff>玄武宝珠</color>*5";
            }
            else
            {
                tipstr += "\n<color=orange>" + title + "特权</color>\n签到可获得" + signMultiple + "倍奖励\n每日可领取:" + rewards[28];
            }
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Text").GetComponent<Text>().text = tipstr;
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel").gameObject.SetActive(true);
    }
    private void RegisterQuestion()
    {
        // Binds the first 20 children of Role/Question to ShowHelp with their child index, so the
        // hierarchy order decides which text each button shows. Clearing listeners first lets it
        // run on every visit to the tab.
        Transform tran = UIManager.manager.tran.Find("Role/Question");
        Button introduction = tran.GetChild(0).GetComponent<Button>();
        introduction.onClick.RemoveAllListeners();
        introduction.onClick.AddListener(delegate () { ShowHelp(0); });

        Button toturial = tran.GetChild(1).GetComponent<Button>();
        toturial.onClick.RemoveAllListeners();
        toturial.onClick.AddListener(delegate () { ShowHelp(1); });

        Button attribute = tran.GetChild(2).GetComponent<Button>();
        attribute.onClick.RemoveAllListeners();
        attribute.onClick.AddListener(delegate () { ShowHelp(2); });

        Button level = tran.GetChild(3).GetComponent<Button>();
        level.onClick.RemoveAllListeners();
        level.onClick.AddListener(delegate () { ShowHelp(3); });

        Button battle = tran.GetChild(4).GetComponent<Button>();
        battle.onClick.RemoveAllListeners();
        battle.onClick.AddListener(delegate () { ShowHelp(4); });

        Button condition = tran.GetChild(5).GetComponent<Button>();
        condition.onClick.RemoveAllListeners();
        condition.onClick.AddListener(delegate () { ShowHelp(5); });

        Button special = tran.GetChild(6).GetComponent<Button>();
        special.onClick.RemoveAllListeners();
        special.onClick.AddListener(delegate () { ShowHelp(6); });

        Button property = tran.GetChild(7).GetComponent<Button>();
        property.onClick.RemoveAllListeners();
        property.onClick.AddListener(delegate () { ShowHelp(7); });

        Button challenge = tran.GetChild(8).GetComponent<Button>();
        challenge.onClick.RemoveAllListeners();
        challenge.onClick.AddListener(delegate () { ShowHelp(8); });

        Button fuben = tran.GetChild(9).GetComponent<Button>();
        fuben.onClick.RemoveAllListeners();
        fuben.onClick.AddListener(delegate () { ShowHelp(9); });

        Button boss = tran.GetChild(10).GetComponent<Button>();
        boss.onClick.RemoveAllListeners();
        boss.onClick.AddListener(delegate () { ShowHelp(10); });

        Button game = tran.GetChild(11).GetComponent<Button>();
        game.onClick.RemoveAllListeners();
        game.onClick.AddListener(delegate () { ShowHelp(11); });

        Button dress = tran.GetChild(12).GetComponent<Button>();
        dress.onClick.RemoveAllListeners();
        dress.onClick.AddListener(delegate () { ShowHelp(12); });

        Button mazes = tran.GetChild(13).GetComponent<Button>();
        mazes.onClick.RemoveAllListeners();
        mazes.onClick.AddListener(delegate () { ShowHelp(13); });

        Button secret = tran.GetChild(14).GetComponent<Button>();
        secret.onClick.RemoveAllListeners();
        secret.onClick.AddListener(delegate () { ShowHelp(14); });

        Button kungfu = tran.GetChild(15).GetComponent<Button>();
        kungfu.onClick.RemoveAllListeners();
        kungfu.onClick.AddListener(delegate () { ShowHelp(15); });

        Button heart = tran.GetChild(16).GetComponent<Button>();
        heart.onClick.RemoveAllListeners();
        heart.onClick.AddListener(delegate () { ShowHelp(16); });

        Button enhance = tran.GetChild(17).GetComponent<Button>();
        enhance.onClick.RemoveAllListeners();
        enhance.onClick.AddListener(delegate () { ShowHelp(17); });

        Button remake = tran.GetChild(18).GetComponent<Button>();
        remake.onClick.RemoveAllListeners();
        remake.onClick.AddListener(delegate () { ShowHelp(18); });

        Button promote = tran.GetChild(19).GetComponent<Button>();
        promote.onClick.RemoveAllListeners();
        promote.onClick.AddListener(delegate () { ShowHelp(19); });

    }
    private void ShowHelp(int num)
    {
        // Picks a help text by index; 12 to 19 and any number outside the switch leave it empty.
        // This local tip hides the field of the same name, so the shared message buffer is
        // untouched.
        string tip = string.Empty;
        switch (num)
        {
            case 0:
                tip = "一转攻略征集中";
                break;
            case 1:
                tip = "二转攻略征集中";
                break;
            case 2:
                tip = "三转攻略征集中";
                break;
            case 3:
                tip = "四转攻略征集中";
                break;
            case 4:
                tip = "强化可以大幅提升装备的基础属性，最高可强化至15级，每次需要消耗一个强化石。11-15级会有概率使装备消失或者掉级，使用防爆符可以避免装备消失";
                break;
            case 5:
                tip = "重铸可以使装备的附加属性变得更多、更好。\n需要注意的是，装备重铸之后是一件全新的装备，强化等级和刻铭会消失";
                break;
            case 6:
                tip = "特殊装备有四种:\n坐骑：使用100个龙血石在洞府>奇遇处兑换\n时装：使用100个龙鳞在洞府>奇遇处兑换\n暗器：使用50个绿松石在洞府>奇遇处兑换\n以上三个装备升级需要在洞府>奇遇处升级，材料达到升级要求时才会看到进阶选项。从兑换开始需要的材料依次为100>15>19>25>31>39>49>62>78>98>123，之后每次升级固定为100个材料\n法宝为特殊装备，角色出生就会携带，属性随着角色等级的提升而提升。90级以上的法宝可以使用青龙、白虎、朱雀、玄武四种宝珠来进阶。数量为10*进阶次数";
                break;
            case 7:
                tip = "暂未开放";
                break;
            case 8:
                tip = "挑战关卡中的每个怪物需要消耗60点精力，扫荡可以减少此消耗";
                break;
            case 9:
                tip = "挑战副本需要消耗1200点精力，当一个副本通关三次之后可以使用扫荡功能";
                break;
            case 10:
                tip = "挑战BOSS需要消耗1500点精力，当一个BOSS成功挑战三次之后可以使用扫荡功能";
                break;
            case 11:
                tip = "秘境是一个特殊的副本，每天只有一次的挑战机会，是游戏中唯一一个打怪不消耗精力的区域";
                break;
            case 12:
                tip = string.Empty;
                break;
            case 13:
                tip = string.Empty;
                break;
            case 14:
                tip = string.Empty;
                break;
            case 15:
                tip = string.Empty;
                break;
            case 16:
                tip = string.Empty;
                break;
            case 17:
                tip = string.Empty;
                break;
            case 18:
                tip = string.Empty;
                break;
            case 19:
                tip = string.Empty;
                break;
        }
        UIManager.manager.tran.Find("Role/Question/State").GetComponent<Text>().text = tip;
    }
    private void RewardVIP()
    {
        // Shows the compensation button once vipscore reaches 15000 and the boss field is still
        // false; here boss serves as the claimed flag, set on claim and then saved.
        bool show = vipscore >= 15000 && !boss;

        Button button = UIManager.manager.tran.Find("Role/Blessing/Compensate").GetComponent<Button>();
        button.gameObject.SetActive(show);
        if (show)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate () {
                if (boss)
                {
                    HelloBmob.manager.ShowRollTip("已经领取过了");
                    return;
                }

                // One compensation item per full 15000 of vipscore, truncated: 47000 gives 3.
                int count = (int)(vipscore / 15000);
                Item item = null;
                // The tier items stack: each threshold passed adds one item, so vip 8 gets the
                // items for 6, 7 and 8, and vip 5 or lower gets none of them.
                if (vip >= 6)
                {
                    item = UIManager.manager.GetItem("6001240", 1);
                    UIManager.manager.knapsack.AddItem(item);
                    HelloBmob.manager.ShowRollTip("得到vip补偿奖励【" + item.nickName + "】*" + 1);
                }
                if (vip >= 7)
                {
                    item = UIManager.manager.GetItem("6001241", 1);
                    UIManager.manager.knapsack.AddItem(item);
                    HelloBmob.manager.ShowRollTip("得到vip补偿奖励【" + item.nickName + "】*" + 1);
                }
                if (vip >= 8)
                {
                    item = UIManager.manager.GetItem("6001242", 1);
                    UIManager.manager.knapsack.AddItem(item);
                    HelloBmob.manager.ShowRollTip("得到vip补偿奖励【" + item.nickName + "】*" + 1);
                }
                if (vip >= 9)
                {
                    item = UIManager.manager.GetItem("6001243", 1);
                    UIManager.manager.knapsack.AddItem(item);
                    HelloBmob.manager.ShowRollTip("得到vip补偿奖励【" + item.nickName + "】*" + 1);
                }

                item = UIManager.manager.GetItem("6001299", 1);
                UIManager.manager.knapsack.AddItem(item, true, count);
                HelloBmob.manager.ShowRollTip("得到vip补偿奖励【" + item.nickName + "】*" + count);

                // Saved right after the flag is set, and a later click stops at the check at the
                // top of this handler.
                boss = true;
                UIManager.manager.SaveGame(false, true);
            });
        }
    }
    /// <summary>
    /// 法宝数据初始化
    /// </summary>
    public void BaseEquipmentInit(bool clear)
    {
        // Builds the level-bound artifact from Config/Special_Base into slot 10, replacing what
        // was there. Row (int)level + 1 holds its stats, so level 1 reads row 2, and this must
        // rerun whenever level changes, as Levelup does. With clear set, every slot is nulled
        // first, including the special items in slots 8, 9 and 11.
        string[] items = Resources.Load<TextAsset>("Config/Special_Base").text.Split('#')[(int)level + 1].Split(',');
        Equipment equipment = new Equipment();
        equipment.level = float.Parse(items[0]);

        if (clear) for (int i = 0; i < equipmentlist.Length; i++) equipmentlist[i] = null;

        // Star multipliers: 0 or any unlisted value gives 1, then 1.1 rising to 2.9 at nine stars.
        // Example: stars 4 gives per 1.5, so a column value of 200 becomes 300.
        int stars = (int)artifact;
        float per = 0;
        switch (stars)
        {
            case 1: per = 1.1f; break;
            case 2: per = 1.2f; break;
            case 3: per = 1.35f; break;
            case 4: per = 1.5f; break;
            case 5: per = 1.7f; break;
            case 6: per = 1.9f; break;
            case 7: per = 2.2f; break;
            case 8: per = 2.5f; break;
            case 9: per = 2.9f; break;
            default: per = 1f; break;
        }
        // stage is read from StartBattle.player, not from this instance.
        int stage =(int)StartBattle.player.artifact2;
        if (stage > 0)
        {
            // A second-stage artifact replaces the star multiplier entirely. Example: stage =
            // 2 and stars = 9 gives 2*2.9 + 9*0.29 = 8.41.
            per = stage * 2.9f + stars * 0.29f;
        }

        // A stage above 0 prefixes the table name, so stage 2 gives "+2" in front of it.
        equipment.nickName = (stage > 0 ? "+" + stage : string.Empty) + items[2];
        equipment.attack = float.Parse(items[8]) * per;
        equipment.hitRate = float.Parse(items[9]) * per;
        equipment.crit = float.Parse(items[10]) * per;
        equipment.defence = float.Parse(items[11]) * per;
        equipment.maxHp = float.Parse(items[12]) * per;
        equipment.dodge = float.Parse(items[13]) * per;
        equipment.strongPoint = float.Parse(items[14]) * per;
        equipment.healthPoint = float.Parse(items[15]) * per;
        // Column 17 feeds bodyPoint and column 16 staminaPoint, the reverse of their order in the
        // table.
        equipment.bodyPoint = float.Parse(items[17]) * per;
        equipment.staminaPoint = float.Parse(items[16]) * per;
        equipment.allPoint = float.Parse(items[18]) * per;
        // Shows stars filled and 9-stars empty stars. Example: stars = 3 gives ★★★☆☆☆☆☆☆. A value
        // above 9 makes the PadLeft width negative, which throws.
        equipment.qualityName = string.Empty.PadLeft(stars, '★') + string.Empty.PadLeft(9 - stars, '☆');
        equipment.critTime = float.Parse(items[19]) * per;
        equipment.hpPercent = float.Parse(items[21]) * per;
        equipment.critRisistance = float.Parse(items[33]) * per;
        // Each listed sect gets attack only in its own element column; GaiBang gets all five, each
        // divided by 2.83, and NONE gets none. The hidden weapon and mount builders use the same
        // rule.
        switch (art)
        {
            case Art.ShaoLin:
                equipment.goldAttack = float.Parse(items[23]) * per;
                break;
            case Art.XingXiu:
                equipment.woodAttack = float.Parse(items[25]) * per;
                break;
            case Art.TianShan:
                equipment.waterAttack = float.Parse(items[27]) * per;
                break;
            case Art.MingJiao:
                equipment.fireAttack = float.Parse(items[29]) * per;
                break;
            case Art.MuRong:
                equipment.earthAttack = float.Parse(items[31]) * per;
                break;
            case Art.GaiBang:
                equipment.goldAttack = float.Parse(items[23]) / 2.83f * per;
                equipment.woodAttack = float.Parse(items[25]) / 2.83f * per;
                equipment.waterAttack = float.Parse(items[27]) / 2.83f * per;
                equipment.fireAttack = float.Parse(items[29]) / 2.83f * per;
                equipment.earthAttack = float.Parse(items[31]) / 2.83f * per;
                break;
        }
        // Element defences apply for every sect.
        equipment.goldDefence = float.Parse(items[24]) * per;
        equipment.woodDefence = float.Parse(items[26]) * per;
        equipment.waterDefence = float.Parse(items[28]) * per;
        equipment.fireDefence = float.Parse(items[30]) * per;
        equipment.earthDefence = float.Parse(items[32]) * per;
        // madeType doubles as the slot index used a few lines below; 10 matches the
        // EquipmentItem10 button wired in Register.
        equipment.madeType = 10;
        equipment.type = "法宝";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        equipmentlist[(int)equipment.madeType] = equipment;
        // Computed last, once every stat field is filled.
        equipment.GetCe();
    }
    public void BaseHiddenWeapon(int lv)
    {
        // Builds the slot-11 hidden weapon for level lv from Config/Special_Base2. Below level 10
        // nothing is built and the slot keeps its old item. Up to 100 the row is lv/10 + 1 with
        // factor 1, so lv 57 reads row 6 and lv 100 reads row 11; above 100 the row stays 11 and
        // scaled columns are multiplied by lv*0.011, so lv 150 gives 1.65.
        if (lv < 10) return;
        float per = 1;
        int row = lv / 10 + 1;
        if (lv > 100)
        {
            row = 11;
            per = lv * 0.011f;
        }

        string[] items2 = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[row].Split(',');
        Equipment equipment = new Equipment();
        equipment.level = lv;
        // The name comes from column 2 of row lv/100 + 2: levels under 100 use row 2 and 100 to
        // 199 use row 3.
        string name = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[lv / 100 + 1 + 1].Split(',')[2];

        // Above level 90 the tens digit becomes a "+" prefix and the quality grade: lv 95 gives
        // +9, lv 123 gives +2.
        equipment.nickName = (lv > 90 ? "+" + lv / 10 % 10 : string.Empty) + name;
        equipment.attack = float.Parse(items2[3]) * per;
        // hitRate and dodge add an unscaled base column to a scaled one, so only the second part
        // grows with per above level 100.
        equipment.hitRate = float.Parse(items2[7]) + float.Parse(items2[9]) * per;
        equipment.defence = float.Parse(items2[11]) * per;
        equipment.maxHp = float.Parse(items2[12]) * per;
        equipment.dodge = float.Parse(items2[6]) + float.Parse(items2[13]) * per;
        equipment.strongPoint = float.Parse(items2[14]) * per;
        equipment.healthPoint = float.Parse(items2[15]) * per;
        equipment.bodyPoint = float.Parse(items2[17]) * per;
        equipment.staminaPoint = float.Parse(items2[16]) * per;
        equipment.allPoint = float.Parse(items2[18]) * per;
        equipment.GetQualityName(lv / 10 % 10);
        switch (art)
        {
            case Art.ShaoLin:
                equipment.goldAttack = float.Parse(items2[23]) * per;
                break;
            case Art.XingXiu:
                equipment.woodAttack = float.Parse(items2[25]) * per;
                break;
            case Art.TianShan:
                equipment.waterAttack = float.Parse(items2[27]) * per;
                break;
            case Art.MingJiao:
                equipment.fireAttack = float.Parse(items2[29]) * per;
                break;
            case Art.MuRong:
                equipment.earthAttack = float.Parse(items2[31]) * per;
                break;
            case Art.GaiBang:
                equipment.goldAttack = float.Parse(items2[23]) / 2.83f * per;
                equipment.woodAttack = float.Parse(items2[25]) / 2.83f * per;
                equipment.waterAttack = float.Parse(items2[27]) / 2.83f * per;
                equipment.fireAttack = float.Parse(items2[29]) / 2.83f * per;
                equipment.earthAttack = float.Parse(items2[31]) / 2.83f * per;
                break;
        }
        equipment.goldDefence = float.Parse(items2[24]) * per;
        equipment.woodDefence = float.Parse(items2[26]) * per;
        equipment.waterDefence = float.Parse(items2[28]) * per;
        equipment.fireDefence = float.Parse(items2[30]) * per;
        equipment.earthDefence = float.Parse(items2[32]) * per;
        // Slot 11 is the slot Transfer reads for its hidden weapon level check.
        equipment.madeType = 11;
        equipment.type = "暗器";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        equipmentlist[(int)equipment.madeType] = equipment;
        equipment.GetCe();
    }
    public void BaseArmor(int lv)
    {
        // Same layout as BaseHiddenWeapon shifted ten rows: lv/10 + 11 up to level 100, so lv 57
        // reads row 16, and row 21 with factor lv*0.011 above it; names come from row lv/100 + 12.
        // It carries only defensive stats and crit resistance, writes slot 8, and returns early
        // below level 10.
        if (lv < 10) return;
        float per = 1;
        int row = lv / 10 + 11;
        if (lv > 100)
        {
            row = 11 + 10;
            per = lv * 0.011f;
        }

        string[] items2 = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[row].Split(',');
        Equipment equipment = new Equipment();
        equipment.level = lv;
        string name = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[lv / 100 + 11 + 1].Split(',')[2];

        equipment.nickName = (lv > 90 ? "+" + lv / 10 % 10 : string.Empty) + name;
        // Columns 4 and 5 are flat bases for defence and maxHp; only columns 11 and 12 scale with
        // per.
        equipment.defence = float.Parse(items2[4]) + float.Parse(items2[11]) * per;
        equipment.maxHp = float.Parse(items2[5]) + float.Parse(items2[12]) * per;
        equipment.dodge = float.Parse(items2[13]) * per;
        equipment.strongPoint = float.Parse(items2[14]) * per;
        equipment.healthPoint = float.Parse(items2[15]) * per;
        equipment.bodyPoint = float.Parse(items2[17]) * per;
        equipment.staminaPoint = float.Parse(items2[16]) * per;
        equipment.allPoint = float.Parse(items2[18]) * per;
        equipment.GetQualityName(lv / 10 % 10);
        equipment.critRisistance = float.Parse(items2[33]) * per;
        equipment.goldDefence = float.Parse(items2[24]) * per;
        equipment.woodDefence = float.Parse(items2[26]) * per;
        equipment.waterDefence = float.Parse(items2[28]) * per;
        equipment.fireDefence = float.Parse(items2[30]) * per;
        equipment.earthDefence = float.Parse(items2[32]) * per;
        equipment.madeType = 8;
        equipment.type = "时装";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        equipmentlist[(int)equipment.madeType] = equipment;
        equipment.GetCe();
    }
    public void BaseMounts(int lv)
    {
        // Twenty rows past BaseHiddenWeapon: lv/10 + 21 up to level 100, row 31 with factor
        // lv*0.011 above it, and names from row lv/100 + 22. It carries offensive stats, crit
        // resistance and the sect attack rule, writes slot 9, and returns early below level 10.
        if (lv < 10) return;
        float per = 1;
        int row = lv / 10 + 21;
        if (lv > 100)
        {
            row = 31;
            per = lv * 0.011f;
        }

        string[] items2 = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[row].Split(',');
        Equipment equipment = new Equipment();
        equipment.level = lv;
        string name = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[lv / 100 + 21 + 1].Split(',')[2];

        equipment.nickName = (lv > 90 ? "+" + lv / 10 % 10 : string.Empty) + name;
        // Column 3 is a flat attack base; column 8 is the scaled part.
        equipment.attack = float.Parse(items2[3]) + float.Parse(items2[8]) * per;
        equipment.hitRate = float.Parse(items2[9]) * per;
        equipment.crit = float.Parse(items2[10]) * per;
        equipment.strongPoint = float.Parse(items2[14]) * per;
        equipment.healthPoint = float.Parse(items2[15]) * per;
        equipment.bodyPoint = float.Parse(items2[17]) * per;
        equipment.staminaPoint = float.Parse(items2[16]) * per;
        equipment.allPoint = float.Parse(items2[18]) * per;
        equipment.GetQualityName(lv / 10 % 10);
        equipment.critRisistance = float.Parse(items2[33]) * per;
        switch (art)
        {
            case Art.ShaoLin:
                equipment.goldAttack = float.Parse(items2[23]) * per;
                break;
            case Art.XingXiu:
                equipment.woodAttack = float.Parse(items2[25]) * per;
                break;
            case Art.TianShan:
                equipment.waterAttack = float.Parse(items2[27]) * per;
                break;
            case Art.MingJiao:
                equipment.fireAttack = float.Parse(items2[29]) * per;
                break;
            case Art.MuRong:
                equipment.earthAttack = float.Parse(items2[31]) * per;
                break;
            case Art.GaiBang:
                equipment.goldAttack = float.Parse(items2[23]) / 2.83f * per;
                equipment.woodAttack = float.Parse(items2[25]) / 2.83f * per;
                equipment.waterAttack = float.Parse(items2[27]) / 2.83f * per;
                equipment.fireAttack = float.Parse(items2[29]) / 2.83f * per;
                equipment.earthAttack = float.Parse(items2[31]) / 2.83f * per;
                break;
        }
        equipment.madeType = 9;
        equipment.type = "坐骑";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        equipmentlist[(int)equipment.madeType] = equipment;
        equipment.GetCe();
    }

    public void SetBuylog()
    {
        // Must run before any Add* method or Levelup, since they all write into buylog. It takes
        // the last entry of bl, so an empty bl gives index -1 and throws.
        buylog = bl[bl.Count - 1];
    }

    public BuyLog GetBuylog()
    {
        // Returns the entry chosen by SetBuylog, or null before that call.
        return buylog;
    }

    public void AddYB(float count)
    {
        // Splits by size, not sign: counts above 10 add to addyb, counts below 10 (every negative
        // included) add to reduceyb, and exactly 10 only bumps yblog. Example: 5 adds 5 to
        // reduceyb; -200 adds -200 to it.
        if (count > 10) buylog.addyb += count;
        else if (count < 10) buylog.reduceyb += count;
        else
        {
            buylog.yblog++;
        }
        // YB takes the count truncated to int, so 2.7 adds 2; cyb then records the new total
        // before the top bar refreshes.
        YB += (int)count;
        buylog.cyb = YB;
        UIManager.manager.UpdateTopUI(false,false);
    }
    /// <summary>
    /// 增加击杀数量
    /// </summary>
    public void AddKillCount(float count, bool boss)
    {
        // The buylog counters rise by one per call whatever count is, while the kill totals and
        // the granted items rise by count. Boss kills give 魔核 and the rest 魂魄, the same items
        // Transfer names in its progress text.
        if (boss)
        {
            buylog.killboss++;
            killbosscount += count;
        }
        else
        {
            buylog.killdodge++;
            killcount += count;
        }

        Item item = UIManager.manager.GetItem(boss ? "魔核" : "魂魄");
        UIManager.manager.knapsack.AddItem(item, true, (int)count);
    }
    /// <summary>
    /// 增加经验
    /// </summary>
    public void AddExp(float count)
    {
        // Experience gained is count times speExp, while buylog records the raw count truncated to
        // int; negative counts go into reduceexp as negative values.
        exp += speExp * count;
        // The requirement is looked up by the next level's key, so at level 14 the entry "15"
        // supplies maxExp.
        LevelUp lvUp = UIManager.manager.Loadconfig.levelup[((int)level+1)+""];
        maxExp = lvUp.level;
        if (count > 0)
        {
            buylog.exp += (int)count;
        }
        else
        {
            buylog.reduceexp += (int)count;
        }
        // At most one level per call: exp 2500 against maxExp 1000 gives one level and leaves
        // 1500. The cap is rb*30 + 59, so 59 at rb 0, 89 at rb 1 and 119 at rb 2, the levels
        // Transfer handles; at the cap exp keeps building until the clamp, which uses maxExp from
        // before any level rise.
        if (exp >= maxExp)
        {
            if (level < (int)rb*30+60 - 1)
            {
                exp -= maxExp;
                level ++;
                Levelup();
            }
            // Stored experience is clamped to maxExp*maxExpMultiple. Example: maxExp 1000 at rb 0
            // means exp cannot exceed 5000 while waiting at the cap.
            if (exp > maxExp * maxExpMultiple) exp = maxExp * maxExpMultiple;
        }
    }
    /// <summary>
    /// 增加金钱
    /// </summary>
    public void AddGold(float count)
    {
        // buylog stores the raw count as long while gold gains count times speGold; a loss goes
        // into reducegold as a negative number. There is no upper cap.
        if (count > 0)
        {
            buylog.gold += (long)count;
        }
        else
        {
            buylog.reducegold += (long)count;
        }

        gold += count * speGold;
    }

    public void AddEnergy(float count)
    {
        if (count > 0)
        {
            buylog.energy += (int)count;
        }
        else
        {
            buylog.reduceenergy += (int)count;
        }

        // energy is clamped to maxenergy; the full tip shows only for gains over 1000 after level
        // 10, so small refills fill without a message.
        energy += count;
        if (energy > maxenergy)
        {
            if (count > 1000 && level > 10) HelloBmob.manager.ShowTip("精力已经回复满", false);
            energy = maxenergy;
        }
    }
    /// <summary>
    /// 累加历史最高积分
    /// </summary>
    public void TotalScore()
    {
        // Both scores only ever rise. The endless score is stored maxFloor plus one for one fixed
        // copy id; the answer score sums maxFloor over five fixed ids and counts only if the first
        // exists. Example: floors 3 and 5 with the third missing give 8.
        LogCopy endless = logCopy.FirstOrDefault(t => t.id == "5070095");
        if (endless != null)
        {
            int score = endless.maxFloor + 1;
            if (score > endlessScore) endlessScore = score;
        }

        LogCopy t1 = logCopy.FirstOrDefault(t => t.id == "5070103");
        LogCopy t2 = logCopy.FirstOrDefault(t => t.id == "5070104");
        LogCopy t3 = logCopy.FirstOrDefault(t => t.id == "5070105");
        LogCopy t4 = logCopy.FirstOrDefault(t => t.id == "5070106");
        LogCopy t5 = logCopy.FirstOrDefault(t => t.id == "5070107");
        if (t1 != null)
        {
            int score = t1.maxFloor;
            if (t2 != null) score += t2.maxFloor;
            if (t3 != null) score += t3.maxFloor;
            if (t4 != null) score += t4.maxFloor;
            if (t5 != null) score += t5.maxFloor;
            if (score > answerScore) answerScore = score;
        }
    }
    /// <summary>
    /// 判断精力是否充满
    /// </summary>
    public bool FullEnergy()
    {
        // Returns true, with a tip, when energy is at or above maxenergy, so callers can stop
        // before adding more.
        if (energy >= maxenergy)
        {
            HelloBmob.manager.ShowTip("已经吃饱啦", false);
            return true;
        }
        return false;
    }

    public void Levelup()
    {
        // Called from AddExp after level has risen. The artifact is rebuilt first because
        // BaseEquipmentInit reads its row by level; then the level's fixed rewards are handed out,
        // level is added to buylog.level, tips are shown and the game is saved.
        tip = string.Empty;
        BaseEquipmentInit(false);

        // Levels not listed give nothing here. Cases 59, 89, 119 and the later ones only set a
        // tip; those are the caps AddExp enforces for each rb, where Transfer takes over.
        switch ((int)level)
        {
            case 1:
            case 2:
            case 4:
            case 5:
            case 6:
            case 8:
                tip = "获得新手装备";
                // Starter gear slots by level: 1 and 5 give slot 0, 2 gives 6, 4 gives 7, 6 gives
                // 4, and 8 gives 3.
                int slot = 0;
                if (level == 1) slot = 0;
                else if (level == 2) slot = 6;
                else if (level == 4) slot = 7;
                else if (level == 5) slot = 0;
                else if (level == 6) slot = 4;
                else if (level == 8) slot = 3;
                // Levels 5 and 8 give two starter pieces: the extra piece type first, then the one
                // chosen by slot.
                if (level == 5)
                {
                    new Equipment().Customized(1, 260, -1);
                }
                else if (level == 8)
                {
                    new Equipment().Customized(5, 260, -1);
                }
                new Equipment().Customized(slot, 260, -1);

                break;
            case 10:
                // EnterArt acts only while art is NONE, so the calls at 20, 30, 40 and 50 repeat
                // it until a sect is set.
                EnterArt();
                break;
            case 13:
            case 14:
            case 16:
            case 18:
                tip = "战力足够就可以扫荡了哦\n不过只有25级以上的地图才可以进行扫荡";
                break;
            case 15:
                AddLibraryProp("面包");
                AddLibraryProp("汉堡");
                AddLibraryProp("炒面");
                break;
            case 20:
                AddLibraryProp("面包");
                AddLibraryProp("汉堡");
                AddLibraryProp("炒面");
                EnterArt();
                break;
            case 23:
                AddLibraryProp("5000元宝");
                break;
            case 25:
                AddLibraryProp("牛排");
                AddLibraryProp("烧鸡");
                AddLibraryProp("煎饼");
                break;
            case 26:
                AddLibraryProp("煎饼");
                break;
            case 27:
                AddLibraryProp("汉堡");
                break;
            case 28:
                AddLibraryProp("咖喱饭");
                break;
            case 29:
                AddLibraryProp("牛排");
                break;
            case 30:
                AddLibraryProp("三级体力宝石");
                AddLibraryProp("三级攻击宝石");
                AddLibraryProp("三级防御宝石");
                // ShaoLin, GaiBang and NONE keep the default stone; the four sects listed below
                // get their own element.
                string stone = "三级金攻石";
                switch (art)
                {
                    case Art.XingXiu:
                        stone = "三级木攻石";
                        break;
                    case Art.TianShan:
                        stone = "三级水攻石";
                        break;
                    case Art.MingJiao:
                        stone = "三级火攻石";
                        break;
                    case Art.MuRong:
                        stone = "三级土攻石";
                        break;
                }
                AddLibraryProp(stone);
                tip = "宝石镶嵌功能已经开启\n获得三级体力宝石\n三级攻击宝石\n三级防御宝石\n" + stone;
                EnterArt();
                break;
            case 31:
                AddLibraryProp("牛排");
                break;
            case 32:
                AddLibraryProp("牛排", 2);
                break;
            case 33:
                AddLibraryProp("牛排", 3);
                break;
            case 34:
                AddLibraryProp("牛排", 4);
                break;
            case 35:
                tip = "签到功能已经开启\n每天坚持签到可以获得额外奖励";
                break;
            case 36:
                AddLibraryProp("防爆符");
                break;
            case 37:
                AddLibraryProp("卷轴·强化10");
                break;
            case 38:
                AddLibraryProp("六级体力宝石");
                break;
            case 39:
                AddLibraryProp("10000元宝");
                break;
            case 40:
                AddLibraryProp("蛋炒饭", 3);
                EnterArt();
                break;
            case 41:
                tip = "强化功能已经开启\n获得【卷轴·强化12】一张";
                AddLibraryProp("卷轴·强化12");
                break;
            case 42:
                AddLibraryProp("10000元宝", 2);
                break;
            case 44:
                AddLibraryProp("青椒肉丝");
                break;
            case 46:
                AddLibraryProp("青椒肉丝", 2);
                break;
            case 48:
                AddLibraryProp("青椒肉丝", 3);
                break;
            case 50:
                AddLibraryProp("青椒肉丝", 4);
                EnterArt();
                break;
            case 45:
                AddLibraryProp("10000元宝", 3);
                break;
            case 55:
                AddLibraryProp("重铸石", 5);
                break;
            case 58:
                AddLibraryProp("10000元宝", 4);
                break;
            case 63:
                AddLibraryProp("空冥石");
                break;
            case 64:
                AddLibraryProp("绿松石", 20);
                break;
            case 65:
                AddLibraryProp("碎石头", 10000);
                break;
            case 66:
                AddLibraryProp("碎石头", 20000);
                break;
            case 67:
                AddLibraryProp("碎石头", 30000);
                break;
            case 68:
                AddLibraryProp("碎石头", 40000);
                break;
            case 80:
                AddLibraryProp("10000元宝", 5);
                break;
            case 71:
                AddLibraryProp("鱼香肉丝");
                break;
            case 73:
                AddLibraryProp("鱼香肉丝");
                break;
            case 75:
                AddLibraryProp("鱼香肉丝");
                break;
            case 77:
                AddLibraryProp("鱼香肉丝");
                break;
            case 79:
                AddLibraryProp("鱼香肉丝");
                break;
            case 81:
                AddLibraryProp("鱼香肉丝");
                break;
            case 83:
                AddLibraryProp("鱼香肉丝");
                break;
            case 84:
                AddLibraryProp("鱼香肉丝");
                break;
            case 85:
                AddLibraryProp("鱼香肉丝");
                break;
            case 86:
                AddLibraryProp("副本重置卡");
                break;
            case 87:
                AddLibraryProp("极冰石胆");
                break;
            case 88:
                AddLibraryProp("极冰石胆");
                break;
            case 90:
                AddLibraryProp("棉布3级", 5);
                break;
            case 91:
                AddLibraryProp("10000元宝");
                break;
            case 92:
                AddLibraryProp("10000元宝");
                break;
            case 93:
                AddLibraryProp("10000元宝");
                break;
            case 94:
                AddLibraryProp("10000元宝");
                break;
            case 95:
                AddLibraryProp("棉布4级", 5);
                break;
            case 96:
                AddLibraryProp("10000元宝");
                break;
            case 97:
                AddLibraryProp("10000元宝");
                break;
            case 98:
                AddLibraryProp("10000元宝");
                break;
            case 99:
                AddLibraryProp("10000元宝");
                break;
            case 100:
                AddLibraryProp("棉布5级", 5);
                break;
            case 101:
                AddLibraryProp("10000元宝", 2);
                break;
            case 102:
                AddLibraryProp("10000元宝", 2);
                break;
            case 103:
                AddLibraryProp("10000元宝", 2);
                break;
            case 104:
                AddLibraryProp("10000元宝", 2);
                break;
            case 105:
                AddLibraryProp("六级体力宝石", 3);
                break;
            case 106:
                AddLibraryProp("10000元宝", 2);
                break;
            case 107:
                AddLibraryProp("10000元宝", 2);
                break;
            case 108:
                AddLibraryProp("10000元宝", 2);
                break;
            case 109:
                AddLibraryProp("10000元宝", 2);
                break;
            case 110:
                AddLibraryProp("门派转换令");
                break;
            case 111:
                AddLibraryProp("10000元宝", 5);
                break;
            case 112:
                AddLibraryProp("10000元宝", 5);
                break;
            case 113:
                AddLibraryProp("10000元宝", 5);
                break;
            case 114:
                AddLibraryProp("10000元宝", 5);
                break;
            case 115:
                AddLibraryProp("七级体力宝石");
                break;
            case 116:
                AddLibraryProp("10000元宝", 5);
                break;
            case 117:
                AddLibraryProp("10000元宝", 5);
                break;
            case 118:
                AddLibraryProp("10000元宝", 5);
                break;
            case 120:
                AddLibraryProp("10000元宝", 6);
                break;
            case 121:
                AddLibraryProp("10000元宝", 6);
                break;
            case 122:
                AddLibraryProp("10000元宝", 6);
                break;
            case 123:
                AddLibraryProp("10000元宝", 6);
                break;
            case 124:
                AddLibraryProp("10000元宝", 6);
                break;
            case 125:
                AddLibraryProp("七级体力宝石", 2);
                break;
            case 126:
                AddLibraryProp("碎石头", 100000);
                break;
            case 127:
                AddLibraryProp("碎石头", 110000);
                break;
            case 128:
                AddLibraryProp("碎石头", 120000);
                break;
            case 129:
                AddLibraryProp("碎石头", 130000);
                break;
            case 130:
                AddLibraryProp("碎石头", 140000);
                break;
            case 131:
                AddLibraryProp("七级体力宝石", 3);
                break;
            case 132:
                AddLibraryProp("10000元宝", 7);
                break;
            case 133:
                AddLibraryProp("10000元宝", 7);
                break;
            case 134:
                AddLibraryProp("10000元宝", 7);
                break;
            case 135:
                AddLibraryProp("10000元宝", 7);
                break;
            case 136:
                AddLibraryProp("10000元宝", 7);
                break;
            case 137:
                AddLibraryProp("七级体力宝石", 4);
                break;
            case 138:
                AddLibraryProp("碎石头", 150000);
                break;
            case 139:
                AddLibraryProp("碎石头", 160000);
                break;
            case 140:
                AddLibraryProp("碎石头", 170000);
                break;
            case 141:
                AddLibraryProp("碎石头", 180000);
                break;
            case 142:
                AddLibraryProp("碎石头", 190000);
                break;
            case 143:
                AddLibraryProp("七级体力宝石", 5);
                break;
            case 144:
                AddLibraryProp("10000元宝", 8);
                break;
            case 145:
                AddLibraryProp("10000元宝", 8);
                break;
            case 146:
                AddLibraryProp("10000元宝", 8);
                break;
            case 147:
                AddLibraryProp("10000元宝", 8);
                break;
            case 148:
                AddLibraryProp("10000元宝", 8);
                break;
            case 59: tip = "当前修炼已经达到瓶颈";
                break;
            case 89: tip = "当前修炼已经达到瓶颈"; break;
            case 119: tip = "当前修炼已经达到瓶颈"; break;
            case 149: tip = "当前修炼已经达到瓶颈"; break;
            case 179: tip = "当前修炼已经达到瓶颈"; break;
            case 209: tip = "当前修炼已经达到瓶颈"; break;
            case 239: tip = "当前修炼已经达到瓶颈"; break;
            case 255: tip = "当前修炼已经达到瓶颈"; break;
        }
        // buylog.level accumulates the level number at each rise, not a count of rises: going from
        // 9 to 10 adds 10.
        buylog.level += (int)level;

        // Shows whatever message the reward case left in tip, if any.
        if (!string.IsNullOrEmpty(tip)) HelloBmob.manager.ShowTip(tip, false);

        tip = "恭喜你升到" + level + "级！";
        // Levels 22 to 150 add one more food item on top of the case rewards, with different items
        // for 22 to 80 and 81 to 150.
        if(level >= 22 && level <= 80)
        {
            tip += "\n获得一份咖喱饭";
            AddLibraryProp("咖喱饭");
        }
        else if (level > 80 && level <= 150)
        {
            tip += "\n获得一份青椒肉丝";
            AddLibraryProp("青椒肉丝");
        }
        HelloBmob.manager.ShowTip(tip, false);

        HelloBmob.manager.ShowRollTip(tip);

        UIManager.manager.UpdateTopUI(true, true);
        // The first save argument turns true from level 100 on; the second is always true here.
        UIManager.manager.SaveGame(level >= 100, true);
    }

    private void EnterArt()
    {
        // Starts sect selection through a new Increment only for a player without a sect;
        // otherwise it does nothing and leaves tip alone.
        if (art == Art.NONE)
        {
            tip = "加入门派";
            Increment i = new Increment();
            i.ChangeArt(0);
        }
    }
    /// <summary>
    /// 按名称增加物品
    /// </summary>
    public void AddLibraryProp(string nick, float count = 1f)
    {
        // Looks up the item by name, adds count truncated to int, and overwrites tip with a reward
        // line. The line's quality name comes from GetNetTime on the main camera, so that
        // component must be there.
        Item item = UIManager.manager.GetItem(nick);
        UIManager.manager.knapsack.AddItem(item, true, (int)count);
        tip = "获得升级奖励：" + Camera.main.GetComponent<GetNetTime>().QualityName(item) + "*" + count;
    }
    /// <summary>
    /// 重置挑战副本次数
    /// </summary>
    public void ResetCount()
    {
        // Resets copies to 3 tries and secret maps to 1, sets magicevent back to "MAGIC", clears
        // maxbuyfood, sets cdk back to true, then saves. ResetBoss is separate and not part of it.
        ResetCopy();
        ResetSecret();
        magicevent = "MAGIC";
        log.maxbuyfood = 0;
        cdk = true;
        UIManager.manager.SaveGame(false, true);
    }

    public void ResetCopy()
    {
        // Only maptype 2 entries change; their used count returns to 0 and their limit to 3.
        for (int i = 0; i < logCopy.Count; i++)
        {
            LogCopy copy = logCopy[i];
            if (copy.maptype != 2) continue;
            copy.alreadyCount = 0;
            copy.limitCount = 3;
        }
    }

    public void ResetBoss()
    {
        // For maptype 4 entries only, birthtime is cleared; no count is touched.
        for (int i = 0; i < logCopy.Count; i++)
        {
            LogCopy copy = logCopy[i];
            if (copy.maptype != 4) continue;
            copy.birthtime = null;
        }
    }

    public void ResetSecret()
    {
        // maptype 3 entries get a limit of one try.
        for (int i = 0; i < logCopy.Count; i++)
        {
            LogCopy copy = logCopy[i];
            if (copy.maptype != 3) continue;
            copy.alreadyCount = 0;
            copy.limitCount = 1;
        }
    }
    /// <summary>
    /// 角色转职
    /// </summary>
    public bool Transfer()
    {
        // Starts from unreachable targets: infinite kills and 99999999 of a "无" material. Only
        // levels 59, 89 and 119 replace them, so at 149 and the later listed levels the check
        // always fails and only the progress text is shown; any unlisted level returns false at
        // once.
        float killMonster = float.PositiveInfinity;
        float killBoss = float.PositiveInfinity;
        string material1 = "无";
        string material2 = "无";
        string material3 = "无";
        int material1Count = 99999999;
        int material2Count = 99999999;
        int material3Count = 99999999;

        string upLevel = "突破至";
        switch ((int)level)
        {
            case 59:
                upLevel += "筑基";
                killMonster = 20000;
                killBoss = 30;
                material1 = "小魔石";
                material2 = "强化石";
                material3 = "碎石头";
                material1Count = 50;
                material2Count = 1;
                material3Count = 360;
                break;
            case 89:
                upLevel += "结丹";
                killMonster = 150000;
                killBoss = 200;
                material1 = "极冰石胆";
                material2 = "重铸石";
                material3 = "空冥石";
                material1Count = 5;
                material2Count = 5;
                material3Count = 5;
                break;
            case 119:
                upLevel += "元婴";
                // The kill target drops by 10000 for each endless floor above 45: endlessScore 60
                // gives 1350000.
                killMonster = 1500000 - (endlessScore - 45) * 10000;
                killBoss = 4200;
                material1 = "天罚残页";
                material2 = "龙血石";
                material3 = "龙鳞";
                material1Count = 100;
                material2Count = 100;
                material3Count = 100;
                break;
            case 149:
                upLevel += "化神";
                break;
            case 179:
                upLevel += "炼虚";
                break;
            case 209:
                upLevel += "合体";
                break;
            case 239:
                upLevel += "大乘";
                break;
            case 255:
                upLevel += "渡劫";
                break;
            default:
                HelloBmob.manager.QuestionLog(26, "你是怎么找到我的\n这不科学！");
                return false;
        }
        Item item1 = UIManager.manager.GetBagItem(material1);
        Item item2 = UIManager.manager.GetBagItem(material2);
        Item item3 = UIManager.manager.GetBagItem(material3);
        // Extra tasks by rb: One needs the slot-11 hidden weapon at level 30 and hearts 1 to 3 at
        // 70; Two needs hearts 1 to 8 at 100 and an endless score of 45, read from
        // StartBattle.player. Other rb values have no extra task.
        switch (rb)
        {
            case Rebirth.One:
                if (equipmentlist[11].level < 30)
                {
                    HelloBmob.manager.ShowRollTip("转职任务1:需要将暗器等级提升至30级");
                    return false;
                }
                if (heart1.currentLevel < 70 || heart2.currentLevel < 70 || heart3.currentLevel < 70)
                {
                    HelloBmob.manager.ShowRollTip("转职任务2:需要将前三本心法等级提升至70级");
                    return false;
                }
                break;
            case Rebirth.Two:
                if (heart1.currentLevel < 100 || heart2.currentLevel < 100 || heart3.currentLevel < 100 || heart4.currentLevel < 100 || heart5.currentLevel < 100 || heart6.currentLevel < 100 || heart7.currentLevel < 100 || heart8.currentLevel < 100)
                {
                    HelloBmob.manager.ShowRollTip("转职任务1:需要将前八本心法等级提升至100级");
                    return false;
                }

                if (StartBattle.player.endlessScore < 45)
                {
                    HelloBmob.manager.ShowRollTip("转职任务2:需要通过百人道场45层");
                    return false;
                }
                break;
        }
        // All conditions must hold together; a material item missing from the bag fails the whole
        // check.
        if (item1 != null && item2 != null && item3 != null && killcount >= killMonster && killbosscount >= killBoss && item1.count >= material1Count && item2.count >= material2Count && item3.count >= material3Count)
        {
            // AddItem with false and each required count runs only after every check has passed,
            // so a failed attempt leaves the bag unchanged.
            UIManager.manager.knapsack.AddItem(item1, false, material1Count);
            UIManager.manager.knapsack.AddItem(item2, false, material2Count);
            UIManager.manager.knapsack.AddItem(item3, false, material3Count);
            string tip1 = string.Empty;
            string tip2 = string.Empty;
            // The step from Zero unlocks heart2 and the step from One unlocks heart4; from Two on
            // only rb rises and the unset texts stay empty.
            switch (rb)
            {
                case Rebirth.Zero:
                    rb = Rebirth.One;
                    heart2.use = true;
                    tip1 = "转职成功，学会一转心法" + heart2.nickName;
                    tip2 = "转职成功，获得一转属性加成";
                    break;
                case Rebirth.One:
                    rb = Rebirth.Two;
                    heart4.use = true;
                    tip1 = "转职成功，学会二转心法" + heart4.nickName;
                    tip2 = "转职成功，获得二转属性加成";
                    break;
                case Rebirth.Two:
                    rb = Rebirth.Three;
                    tip2 = "转职成功，获得三转属性加成";
                    break;
                case Rebirth.Three:
                    rb = Rebirth.Four;
                    break;
                case Rebirth.Four:
                    rb = Rebirth.Five;
                    break;
                case Rebirth.Five:
                    rb = Rebirth.Six;
                    break;
                case Rebirth.Six:
                    rb = Rebirth.Seven;
                    break;
                case Rebirth.Seven:
                    rb = Rebirth.Eight;
                    break;
                default:
                    return false;
            }
            HelloBmob.manager.ShowTip("恭喜你转职成功", false);
            HelloBmob.manager.ShowRollTip(tip1);
            HelloBmob.manager.ShowRollTip(tip2);
            // Refreshes equipment levels through the StartBattle on the Fight node once rb has
            // changed.
            UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetEquipmentLV();
            return true;
        }
        else
        {
            try
            {
                // The colored text needs all five items; if any lookup is null a property access
                // throws and the catch prints plain names with the same numbers.
                Item soulItem = UIManager.manager.GetBagItem("魂魄");
                Item coreItem = UIManager.manager.GetBagItem("魔核");
                HelloBmob.manager.ShowTip(upLevel + "需要获得\n"
                    + HelloBmob.manager.GetQualityColor(false, soulItem.quality, soulItem.nickName) + ":" + StartBattle.player.killcount + "/" + killMonster + "\n"
                    + HelloBmob.manager.GetQualityColor(false, coreItem.quality, coreItem.nickName) + ":" + StartBattle.player.killbosscount + "/" + killBoss + "\n"
                    + HelloBmob.manager.GetQualityColor(false, item1.quality, item1.nickName) + ":" + (item1 == null ? 0 : item1.count) + "/" + material1Count + "\n"
                    + HelloBmob.manager.GetQualityColor(false, item2.quality, item2.nickName) + ":" + (item2 == null ? 0 : item2.count) + "/" + material2Count + "\n"
                    + HelloBmob.manager.GetQualityColor(false, item3.quality, item3.nickName) + ":" + (item3 == null ? 0 : item3.count) + "/" + material3Count, false);

                HelloBmob.manager.go.GetComponentInChildren<Text>().color = Color.white;
            }
            catch
            {
                HelloBmob.manager.ShowTip(upLevel + "需要获得\n魂魄:" + StartBattle.player.killcount + "/" + killMonster + "\n魔核:" + StartBattle.player.killbosscount + "/" + killBoss + "\n" + material1 + ":" + (item1 == null ? 0 : item1.count) + "/" + material1Count + "\n" + material2 + ":" + (item2 == null ? 0 : item2.count) + "/" + material2Count + "\n" + material3 + ":" + (item3 == null ? 0 : item3.count) + "/" + material3Count, false);
            }
            return false;
        }
    }
    public string UpdateVIP()
    {
        // Sets vip from vipscore and returns the next tier's threshold as text. Example: 12000
        // gives vip 4 and "20000"; below 100 gives vip 0 and "0"; 1000000 or more gives vip 13 and
        // the string form of PositiveInfinity. Lower bounds are inclusive, so exactly 3000 is tier
        // 2.
        float max = 0f;
        if (vipscore >= 100 && vipscore < 3000)
        {
            vip = 1;
            max = 3000f;
        }
        else if (vipscore >= 3000 && vipscore < 5000)
        {
            vip = 2;
            max = 5000f;
        }
        else if (vipscore >= 5000 && vipscore < 10000)
        {
            vip = 3;
            max = 10000f;
        }
        else if (vipscore >= 10000 && vipscore < 20000)
        {
            vip = 4;
            max = 20000;
        }
        else if (vipscore >= 20000 && vipscore < 50000)
        {
            vip = 5;
            max = 50000f;
        }
        else if (vipscore >= 50000 && vipscore < 100000)
        {
            vip = 6;
            max = 100000f;
        }
        else if (vipscore >= 100000 && vipscore < 150000)
        {
            vip = 7;
            max = 150000f;
        }
        else if (vipscore >= 150000 && vipscore < 230000)
        {
            vip = 8;
            max = 230000f;
        }
        else if (vipscore >= 230000 && vipscore < 300000)
        {
            vip = 9;
            max = 300000f;
        }
        else if (vipscore >= 300000 && vipscore < 390000)
        {
            vip = 10;
            max = 390000f;
        }
        else if (vipscore >= 390000 && vipscore < 500000)
        {
            vip = 11;
            max = 500000;
        }
        else if (vipscore >= 500000 && vipscore < 1000000)
        {
            vip = 12;
            max = 1000000f;
        }
        else if (vipscore >= 1000000)
        {
            vip = 13;
            max = float.PositiveInfinity;
        }
        else
        {
            vip = 0;
        }
        return max.ToString();
    }
    public string GetVIP()
    {
        // Returns rich text for vip as stored, without calling UpdateVIP: one color with a
        // lowercase v for 4, another with a lowercase v for 5 to 8, a third with a capital V for 9
        // to 12, and green with a capital V for everything else, 0 to 3 included. Tier 13 shows a
        // fixed label instead of its number.
        string text = string.Empty;
        switch(vip)
        {
            case 4:text = "<color=#FFFF00ff>v";break; 
            case 5:
            case 6:
            case 7:
            case 8:text = "<color=#ff00ffff>v"; break;
            case 9:
            case 10:
            case 11:
            case 12:text = "<color=#FF6103ff>V"; break;
            case 13:text = "<color=#ff0000ff>";break;
            default:text = "<color=#00ff00ff>V"; break;
        }
        text += vip == 13 ? "<size=30>神壕</size>" : vip + "";
        text += "</color>";
        return text;
    }
}
