/*
 * Runs the player-profile dialogs: renaming, switching sex, changing the avatar, redeeming codes,
 * and choosing or switching the player's art. The dialogs reuse fixed UI objects found under
 * UIManager.manager.tran and rewire their button listeners on each opening, so each handler uses
 * the values captured by that call. Confirmed choices are written into StartBattle.player, and the
 * top UI is then refreshed and the game saved. ChangeArt opens the art panel and routes its six
 * buttons into SelectArt, whose confirm handler applies the new art and then rebuilds skills and
 * equipment bases.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Increment
{
    /// <summary>
    /// Opens the shared BGClick dialog in rename mode, prefilled with a random name from the Names
    /// config.
    /// </summary>
    public void ChangeNickName()
    {
        UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(true);
        UIManager.manager.tran.Find("TopPanel/BGClick/Title").GetComponent<Text>().text = "更名换姓";
        string defaultname = GetName();
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text = defaultname;
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField/Placeholder").GetComponent<Text>().text =
            "请输入新的昵称";
        Button randomButton = UIManager.manager.tran.Find("TopPanel/BGClick/Rand").GetComponent<Button>();
        // CDK wires the same Rand and Sure buttons, so old listeners are cleared first; otherwise
        // one click would run several handlers.
        randomButton.onClick.RemoveAllListeners();
        randomButton.onClick.AddListener(() =>
        {
            defaultname = GetName();
            UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text = defaultname;
        });
        // CDK hides the Rand button, so rename mode has to show it again.
        randomButton.gameObject.SetActive(true);
        Button confirm = UIManager.manager.tran.Find("TopPanel/BGClick/Sure").GetComponent<Button>();
        confirm.GetComponentInChildren<Text>().text = "确认修改";
        confirm.onClick.RemoveAllListeners();
        confirm.onClick.AddListener(() =>
        {
            string nick = UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text;
            // The length check runs before the character check, so an empty name or one longer
            // than 7 characters is refused even when it appears in the Names file.
            if (string.IsNullOrEmpty(nick) || nick.Length > 7)
            {
                HelloBmob.manager.ShowRollTip("昵称长度最少一个字符最多七个");
                return;
            }
            // Allows only CJK unified ideographs, underscore, ASCII letters and digits, with at
            // least one character.
            bool isOk = Regex.IsMatch(nick, "^[\u4e00-\u9fa5_a-zA-Z0-9]+$");

            // A name that fails the pattern is still accepted if ContainDefaultName finds it
            // anywhere in the raw Names text.
            if (isOk || ContainDefaultName(nick))
            {
                StartBattle.player.nickName = nick;
                UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(false);
                HelloBmob.manager.ShowRollTip("修改成功");
                UIManager.manager.UpdateTopUI(false, false);
                UIManager.manager.SaveGame(false, true);
            }
            else
            {
                HelloBmob.manager.ShowRollTip("有敏感字符");
            }
        });
    }

    /// <summary>
    /// Flips the sex flag and then calls ChangeIcon(null), which resets the avatar to the default
    /// of the new sex (100 for boy, 200 for girl) before the save.
    /// </summary>
    public void ChangeSex()
    {
        StartBattle.player.sex = !StartBattle.player.sex;
        HelloBmob.manager.ShowTip("更换性别成功", false);
        ChangeIcon(null);
        UIManager.manager.UpdateTopUI(false, false);
        UIManager.manager.SaveGame(false, true);
    }

    /// <summary>
    /// prop is passed unchanged to SelectArt; there 0 gives the joining message, any other value
    /// gives the switching message, and 2 also converts socketed gems.
    /// </summary>
    public void ChangeArt(int prop)
    {
        Transform tran = UIManager.manager.tran;
        tran.Find("SelectArt").gameObject.SetActive(true);
        // Preselects index 0 so the stats and the confirm button are already filled when the panel
        // opens.
        SelectArt(0, prop);

        Button goldbtn = tran.Find("SelectArt/SelectArt/Gold").GetComponent<Button>();
        Button woodbtn = tran.Find("SelectArt/SelectArt/Wood").GetComponent<Button>();
        Button waterbtn = tran.Find("SelectArt/SelectArt/Water").GetComponent<Button>();
        Button firebtn = tran.Find("SelectArt/SelectArt/Fire").GetComponent<Button>();
        Button soilbtn = tran.Find("SelectArt/SelectArt/Soil").GetComponent<Button>();
        Button all = tran.Find("SelectArt/SelectArt/All").GetComponent<Button>();

        goldbtn.onClick.RemoveAllListeners();
        woodbtn.onClick.RemoveAllListeners();
        waterbtn.onClick.RemoveAllListeners();
        firebtn.onClick.RemoveAllListeners();
        soilbtn.onClick.RemoveAllListeners();
        all.onClick.RemoveAllListeners();

        goldbtn.onClick.AddListener(() =>
        {
            SelectArt(0, prop);
        });
        woodbtn.onClick.AddListener(() =>
        {
            SelectArt(1, prop);
        });
        waterbtn.onClick.AddListener(() =>
        {
            SelectArt(2, prop);
        });
        firebtn.onClick.AddListener(() =>
        {
            SelectArt(3, prop);
        });
        soilbtn.onClick.AddListener(() =>
        {
            SelectArt(4, prop);
        });
        all.onClick.AddListener(() =>
        {
            SelectArt(5, prop);
        });
    }

    /// <summary>
    /// index 0 to 4 picks one of the five single-element arts; any other value, such as the 5 sent
    /// by the All button, falls to GaiBang. The method fills the stat bars and the description,
    /// then rewires the confirm button for that art.
    /// </summary>
    public void SelectArt(int index, int prop)
    {
        Transform tran = UIManager.manager.tran;
        string introduce = string.Empty;
        Transform tran2 = null;
        Art art = Art.NONE;
        switch (index)
        {
            case 0:
                introduce = "主属性-金\n命中、暴击成长较高\n「少林」";
                tran2 = tran.Find("StartGame/SelectArt/Gold");
                art = Art.ShaoLin;
                break;
            case 1:
                introduce = "主属性-木\n攻击、防御、生命成长较高\n「星宿」";
                tran2 = tran.Find("StartGame/SelectArt/Wood");
                art = Art.XingXiu;
                break;
            case 2:
                introduce = "主属性-水\n攻击、暴击成长较高\n「天山」";
                tran2 = tran.Find("StartGame/SelectArt/Water");
                art = Art.TianShan;
                break;
            case 3:
                introduce = "主属性-火\n防御、生命成长较高\n「明教」";
                tran2 = tran.Find("StartGame/SelectArt/Fire");
                art = Art.MingJiao;
                break;
            case 4:
                introduce = "主属性-土\n命中、闪避、暴击成长较高\n「慕容」";
                tran2 = tran.Find("StartGame/SelectArt/Soil");
                art = Art.MuRong;
                break;
            default:
                introduce = "主属性-金木水火土\n各项成长都一般\n「丐帮」";
                tran2 = tran.Find("StartGame/SelectArt/All");
                art = Art.GaiBang;
                break;
        }
        string config = Resources.Load<TextAsset>("Config/PlayerArt").text;
        // Segment 0 of the '#'-separated config is skipped; segments 1 to 6 hold the rows for the
        // six arts in the same order as the switch above.
        string[] strLine = config.Split('#');
        string[] strRow = null;
        switch (art)
        {
            case Art.ShaoLin:
                strRow = strLine[1].Split(',');
                break;
            case Art.XingXiu:
                strRow = strLine[2].Split(',');
                break;
            case Art.TianShan:
                strRow = strLine[3].Split(',');
                break;
            case Art.MingJiao:
                strRow = strLine[4].Split(',');
                break;
            case Art.MuRong:
                strRow = strLine[5].Split(',');
                break;
            default:
                strRow = strLine[6].Split(',');
                break;
        }
        // Each stat field from 10 to 16 is divided by its own fixed divisor to give a bar fill;
        // for example, a value of 9 in field 10 gives 9 / 18 = 0.5.
        UIManager.manager.tran.Find("SelectArt/GameObject/MapProgress (1)/Image").GetComponent<Image>().fillAmount = float.Parse(strRow[10], CultureInfo.InvariantCulture) / 18;
        UIManager.manager.tran.Find("SelectArt/GameObject/MapProgress (2)/Image").GetComponent<Image>().fillAmount = float.Parse(strRow[11], CultureInfo.InvariantCulture) / 17;
        UIManager.manager.tran.Find("SelectArt/GameObject/MapProgress (3)/Image").GetComponent<Image>().fillAmount = float.Parse(strRow[12], CultureInfo.InvariantCulture) / 80;
        UIManager.manager.tran.Find("SelectArt/GameObject/MapProgress (4)/Image").GetComponent<Image>().fillAmount = float.Parse(strRow[13], CultureInfo.InvariantCulture) / 17;
        UIManager.manager.tran.Find("SelectArt/GameObject/MapProgress (5)/Image").GetComponent<Image>().fillAmount = float.Parse(strRow[14], CultureInfo.InvariantCulture) / 6;
        UIManager.manager.tran.Find("SelectArt/GameObject/MapProgress (6)/Image").GetComponent<Image>().fillAmount = float.Parse(strRow[15], CultureInfo.InvariantCulture) / 0.1f;
        UIManager.manager.tran.Find("SelectArt/GameObject/MapProgress (7)/Image").GetComponent<Image>().fillAmount = float.Parse(strRow[16], CultureInfo.InvariantCulture) / 0.08f;
        UIManager.manager.UseText("SelectArt/SureJoin/Tip&Introduce", introduce + "\n\n<color=red>你确定要加入么</color>");

        Button sure = tran.Find("SelectArt/SureJoin/Sure").GetComponent<Button>();
        sure.onClick.RemoveAllListeners();
        // The handler captures art, index and prop from this call, so each SelectArt call replaces
        // the previous choice.
        sure.onClick.AddListener(() =>
        {
            // art must be set before InitArt and CalculateBaseAttribute, because both run after it
            // and act on the newly set art.
            StartBattle.player.art = art;
            StartBattle.player.InitArt();
            tran.Find("SelectArt").gameObject.SetActive(false);
            StartBattle.player.CalculateBaseAttribute();
            if (prop == 0)
            {
                HelloBmob.manager.ShowTip("恭喜你加入 " + StartBattle.player.artstr, false);
            }
            else
            {
                HelloBmob.manager.ShowTip("更换门派成功，当前门派为:" + StartBattle.player.artstr, false);
                // Gems are converted only on a switch with prop 2 and a single-element art;
                // GaiBang (index 5) leaves gems as they are.
                if (prop == 2 && index < 5 && index >= 0)
                {
                    // Walks all 12 hole rows with 4 sockets each; empty sockets are skipped.
                    for (int i = 0; i < 12; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            Item gem = StartBattle.player.holelist[i][j];
                            if (gem != null)
                            {
                                // An id that fails to parse stays 0 and is skipped.
                                int.TryParse(gem.id, out int id);
                                if (id != 0)
                                {
                                    if (id > 9018000 && id <= 9022009)
                                    {
                                        // Both id ranges are converted to element index + 1, so
                                        // index 0 to 4 maps to elements 1 to 5.
                                        StartBattle.player.holelist[i][j] = DragUI.ChangeGemElement(gem, index + 1, true);
                                    }
                                    else if (id > 9008000 && id <= 9012009)
                                    {
                                        StartBattle.player.holelist[i][j] = DragUI.ChangeGemElement(gem, index + 1, true);
                                    }
                                }
                            }
                        }
                    }
                    HelloBmob.manager.ShowRollTip("属性宝石已经自动转换为门派主属性");
                }
            }
            // These steps run for both joining and switching: the main attribute is set, heart1
            // and its skill2 are marked as learned, and equipment bases and skill slots are
            // rebuilt before the save.
            StartBattle.player.GetMainAttribute();
            StartBattle.player.heart1.use = true;
            HelloBmob.manager.ShowRollTip("恭喜你学会了 " + StartBattle.player.heart1.nickName);
            StartBattle.player.heart1.skill2.use = true;
            HelloBmob.manager.ShowRollTip("恭喜你学会了 " + StartBattle.player.heart1.skill2.nickName);
            SpeInit();
            ResetSkill();
            UIManager.manager.UpdateTopUI(true, true);

            UIManager.manager.SaveGame(false, true);
        });
    }

    /// <summary>
    /// Rebuilds the base equipment first, then rebuilds slots 11, 9 and 8 from each slot's level
    /// converted to int.
    /// </summary>
    public void SpeInit()
    {
        StartBattle.player.BaseEquipmentInit(false);
        StartBattle.player.BaseHiddenWeapon((int)StartBattle.player.equipmentlist[11].level);
        StartBattle.player.BaseMounts((int)StartBattle.player.equipmentlist[9].level);
        StartBattle.player.BaseArmor((int)StartBattle.player.equipmentlist[8].level);
    }

    /// <summary>
    /// Fills all five skill slots with the same skill1 object of heart1, so a change to one slot's
    /// skill shows in all five.
    /// </summary>
    public void ResetSkill()
    {
        Skill skill = StartBattle.player.heart1.skill1;
        skill.use = true;
        StartBattle.player.skill[0] = skill;
        StartBattle.player.skill[1] = skill;
        StartBattle.player.skill[2] = skill;
        StartBattle.player.skill[3] = skill;
        StartBattle.player.skill[4] = skill;
        // The reset tip is shown only above level 10, but the reset itself always happens.
        if (StartBattle.player.level > 10)
        {
            HelloBmob.manager.ShowTip("技能已经重置", false);
        }
    }
    /// <summary>
    /// Reuses the BGClick dialog for code redemption, with the Rand button hidden and the Sure
    /// listener replaced.
    /// </summary>
    public void CDK()
    {
        if (!HelloBmob.manager.TEST())
        {
            HelloBmob.manager.ShowTip("CDK以群里的机器人回复为主\n大多礼包都是有时间限制的\n每天都会有低保福利不要错过哦", false);
        }
        UIManager.manager.tran.Find("TopPanel/BGClick/Rand").gameObject.SetActive(false);
        UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(true);
        UIManager.manager.tran.Find("TopPanel/BGClick/Title").GetComponent<Text>().text = "激活码兑换";
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField/Placeholder").GetComponent<Text>().text =
                       "请输入激活码";
        Button confirm = UIManager.manager.tran.Find("TopPanel/BGClick/Sure").GetComponent<Button>();
        confirm.GetComponentInChildren<Text>().text = "确认兑换";
        confirm.onClick.RemoveAllListeners();
        confirm.onClick.AddListener(() =>
        {
            // The dialog closes before the input is checked, so a rejected code also closes it.
            UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(false);
            string code = UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text.Trim();
            if (string.IsNullOrEmpty(code))
            {
                HelloBmob.manager.ShowTip("在群里回复“礼包”即可得到CDK...", false);
                return;
            }
            if (code.Length < 5)
            {
                HelloBmob.manager.ShowTip("在群里回复“CDK”即可得到CDK...", false);
                return;
            }
            // The fixed daily code gives its reward only while player.cdk is true and then clears
            // that flag.
            if (code == "20185182018")
            {
                string firstTip;
                if (StartBattle.player.cdk)
                {
                    StartBattle.player.cdk = false;
                    // Setting alreadyNextCDK here allows the next non-daily code to be sent to
                    // GetReward.
                    HelloBmob.manager.alreadyNextCDK = true;
                    int count = 1;
                    Item item = UIManager.manager.GetItem("鱼香肉丝", 0);
                    UIManager.manager.knapsack.AddItem(item, true, count);
                    firstTip = "得到每日福利" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "*" + count;
                    count = 2;
                    item = UIManager.manager.GetItem("10000元宝", 0);
                    UIManager.manager.knapsack.AddItem(item, true, count);
                    HelloBmob.manager.ShowTip("得到每日福利" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName)
                        + "*" + count + "\n" + firstTip, false);
                }
                else
                {
                    HelloBmob.manager.ShowRollTip("明天再来吧");
                }
            }
            else
            {
                // alreadyNextCDK is cleared before GetReward is called, so any further non-daily
                // code gets the wait message until the flag is set true again.
                if (HelloBmob.manager.alreadyNextCDK)
                {
                    HelloBmob.manager.alreadyNextCDK = false;
                    HelloBmob.manager.GetReward(code);
                }
                else
                {
                    HelloBmob.manager.ShowRollTip("还没有准备好。。。\n请耐心等待如长时间无反应需要重启游戏");
                }
            }
        });
    }

    /// <summary>
    /// A null item resets the avatar to the default for the player's sex; otherwise the item's
    /// smalltype is used as the sprite name under the Boy or Girl folder.
    /// </summary>
    public void ChangeIcon(Item item)
    {
        bool boy = StartBattle.player.sex;
        string path =
            boy ? "icon/Boy/" : "icon/Girl/";
        if(item != null)
        {
            // && binds tighter than ||: boys are refused smalltype 200 and above, and girls are
            // refused anything below 200.
            if (boy && item.smalltype >= 200 || !boy && item.smalltype < 200)
            {
                HelloBmob.manager.ShowRollTip("无法使用异性头像。。。");
                return;
            }
        }
        if (item == null)
        {
            item = new Item();
            item.smalltype = boy ? 100 : 200;
        }
        // For example, a boy with smalltype 105 loads "icon/Boy/105".
        Sprite sp = Resources.Load<Sprite>(path + item.smalltype);
        if (sp == null)
        {
            sp = Resources.Load<Sprite>(path + (boy ? 100 : 200));
            return;
        }
        // iconpath is stored only after a sprite was found, so the saved id always matches an
        // existing sprite.
        StartBattle.player.iconpath = item.smalltype;
        UIManager.manager.tran.Find("Top/Icon").GetComponent<Image>().sprite = sp;
    }

    public string GetName()
    {
        List<string> list = new List<string>();
        string namesText = Resources.Load<TextAsset>("Config/Names").text;
        string[] names = namesText.Split(',');
        // Random.Range with int arguments excludes the upper bound, so index runs from 0 to
        // names.Length - 1.
        int index = Random.Range(0, names.Length);
        return names[index];
    }

    /// <summary>
    /// Matches nick as a substring of the whole raw Names text, so part of a name, or text spanning
    /// the comma between two names, also counts as a match.
    /// </summary>
    public bool ContainDefaultName(string nick)
    {
        string namesText = Resources.Load<TextAsset>("Config/Names").text;
        return namesText.Contains(nick);
    }
}
