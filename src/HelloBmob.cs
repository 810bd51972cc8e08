/*
 * Connects the game to a Bmob backend. On Awake it picks a per-device account name, then signs up
 * or logs in; after login it signs in to a shared account to compare the cloud version with the
 * local one. Cloud save and load both log in and then call UpdateUser, and a JSON counter kept in
 * the user's readCloud field limits how often each may run. All leaderboards sit in one encrypted
 * string on a separate account: sections are joined by "#######", and entries within a section by
 * "PPP" after a closing brace. SubRank and Rank rewrite that string, GetRank displays it, and
 * GetRankReward pays items by place. Dialogs, pooled rolling tips and a capped battle log give
 * feedback, with state shared through the static fields, StartBattle.player and UIManager.manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using cn.bmob.api;
using cn.bmob.exception;
using cn.bmob.io;
using cn.bmob.response;
using DG.Tweening;
using NBC.Sample;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class HelloBmob : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened instance in Awake; other scripts reach the save, log and
    /// tip methods through it.
    /// </summary>
    public static HelloBmob manager = null;

    /// <summary>
    /// BmobUnity on the same GameObject, used for all server calls here except the CDK query, which
    /// uses a separate BmobUnity found by name.
    /// </summary>
    private BmobUnity Bmob;

    /// <summary>
    /// If left empty in the inspector, Awake fills it with 21 characters taken from index 3 of the
    /// encrypted device identifier, so that encrypted text must be at least 24 characters long.
    /// </summary>
    public string myaccount;

    /// <summary>
    /// Cap on the number of entries read from or written to each leaderboard section.
    /// </summary>
    private readonly int maxRANK = 100;

    /// <summary>
    /// Shared account whose record supplies the server version and notice text read by
    /// CheckVersion.
    /// </summary>
    private readonly string mainaccount = "ALL3";

    /// <summary>
    /// One password used for every login here: the device account, the shared version account and
    /// the leaderboard account.
    /// </summary>
    private readonly string mainpassword = "YOUR_ACCOUNT_PASSWORD";

    /// <summary>
    /// Account whose readCloud field holds all leaderboards as one encrypted string.
    /// </summary>
    private readonly string rankid = "Balalaxiaomuxian";

    /// <summary>
    /// ParseCDK sets it back to true at its end and on its early exits, as does a failed query in
    /// GetReward.
    /// </summary>
    public bool alreadyNextCDK = true; //当前能否使用cdk
    private Transform canvas;

    /// <summary>
    /// Each entry ends in "\n"; Log trims the list to the player's maxLogCount (20 without a
    /// player), and ShowLog can halve it when the text mesh grows too large.
    /// </summary>
    public List<string> loglist = new List<string>(); //全局日志队列

    public int maxLineCount = 22;

    /// <summary>
    /// Log splits plain text longer than this into chunks of this many characters.
    /// </summary>
    private int maxLineStr = 27; //暂时先写死，超出自动换行
    /// <summary>
    /// Dialog prefab loaded in Awake; ShowTip instantiates it under the canvas.
    /// </summary>
    private GameObject showtip;

    [HighlightText("显示文字")] public Text text;

    [HighlightText("UI界面")] public bool mainUI;

    [HighlightText("旧版本")] public bool oldversion;


    /// <summary>
    /// Set from the device account's login in UserLogin even when that login fails. ReadGame clears
    /// it before reloading the scene, so a later Awake logs in again.
    /// </summary>
    public static MyBmobUser mbu; //服务器数据
    /// <summary>
    /// Record of the shared version account, set by CheckVersion; ShowNotice keeps polling until
    /// its notice text exists.
    /// </summary>
    public static MyBmobUser notice; //服务器数据
    /// <summary>
    /// Encrypted leaderboard string cached by the last GetRank call with update set; GetRank
    /// without update reopens the list with this value, which is null until such a call succeeds.
    /// </summary>
    private string rankCloud;


    public int md5;
    /// <summary>
    /// Most recent dialog created by ShowTip. Wait, Check, ShowNotice and ParseCDK adjust its
    /// buttons and text right after calling ShowTip, so they act on that dialog.
    /// </summary>
    public GameObject go;


    /// <summary>
    /// When true, Log discards every message.
    /// </summary>
    public bool nolog;
    /// <summary>
    /// Hidden rolling-tip objects kept for reuse by ShowRollTip.
    /// </summary>
    private Queue<Transform> pool = new Queue<Transform>();
    private Transform rolltip;
    /// <summary>
    /// Tips that have just appeared and are still sliding in, in creation order.
    /// </summary>
    private Queue<Transform> startlist = new Queue<Transform>();
    /// <summary>
    /// Tips that have settled, oldest first; each ToEndTip run retires the first one.
    /// </summary>
    private List<Transform> endlist = new List<Transform>();
    /// <summary>
    /// Escape presses counted by Update; Wait resets the count.
    /// </summary>
    private int clickNum;

    /// <summary>
    /// Finds the canvas and registers the singleton before any login starts, because the login
    /// callbacks use both. Signup or login runs only while no static session exists, so a scene
    /// reload keeps the earlier session.
    /// </summary>
    private void Awake()
    {
        canvas = GameObject.Find("Canvas").transform;
        manager = this;
        Bmob = GetComponent<BmobUnity>();
        if (string.IsNullOrEmpty(myaccount))
        {
            myaccount = EncryptionCode.Encrypt(SystemInfo.deviceUniqueIdentifier).Substring(3, 21);
        }

        showtip = Resources.Load<GameObject>("Prefab/Dialog");
        if (mbu == null)
        {
            // With check set, UserLogin signs up first unless the ALREADYSIGN preference is 1.
            UserLogin(true);
        }
    }


    /// <summary>
    /// After three seconds, hides the FirstShow child when this object is the canvas itself;
    /// otherwise it starts polling for the notice on UIManager's root transform.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(3);
        if (transform.name == "Canvas")
        {
            transform.Find("FirstShow").gameObject.SetActive(false);
        }
        else if (UIManager.manager != null)
        {
            StartCoroutine(ShowNotice(UIManager.manager.tran));
        }
    }

    /// <summary>
    /// Registers the device account with zeroed leaderboard fields, a derived email, and a notice
    /// string built from the app version and platform. If the name is already taken, it logs in
    /// instead.
    /// </summary>
    private void Signup()
    {
        var user = new MyBmobUser();
        user.username = myaccount;
        user.password = mainpassword;
        user.rankce = 0;
        user.rankanswer = 0;
        user.rankendless = 0;
        user.ranklevel = 0;
        user.rankpvp = 0;
        user.email = user.username + "5@QQ.cOM";
        user.notice = "QQ_" + Application.version + Application.platform;
        Bmob.Signup(user, (resp, exception) =>
        {
            if (exception != null)
            {
                // An "already taken" error is treated as an existing account: it logs in and
                // records ALREADYSIGN so later starts skip signup.
                if (exception.ToString().Contains("already taken"))
                {
                    UserLogin();
                    PlayerPrefs.SetInt("ALREADYSIGN", 1);
                    return;
                }

                // QuestionLog pads the code to three digits, so this shows error 011.
                QuestionLog(11, "网络连接失败");
                return;
            }

            // A new account clears every PlayerPrefs key, the local save included; ALREADYSIGN is
            // written after DeleteAll so it is not wiped with the rest.
            PlayerPrefs.SetString("PlayerInformation", string.Empty);
            PlayerPrefs.DeleteAll();
            UserLogin();
            PlayerPrefs.SetInt("ALREADYSIGN", 1);
        });
    }


    /// <summary>
    /// Restarts itself once a second until the shared notice text has arrived. It then fills and
    /// shows the Notice panel, but only when the transform has more than five children. Listeners
    /// are removed before being added, so repeated calls do not stack handlers.
    /// </summary>
    private IEnumerator ShowNotice(Transform t)
    {
        if (notice == null || string.IsNullOrEmpty(notice.notice))
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(ShowNotice(t));
        }
        else if (t.childCount > 5)
        {
            t.Find("Notice/Text").GetComponent<Text>().text = notice.notice;
            t.Find("Notice").gameObject.SetActive(true);
            t.Find("Notice/AddGroup").GetComponent<Button>().onClick.RemoveAllListeners();
            t.Find("Notice/AddGroup").GetComponent<Button>().onClick.AddListener(AddGroup);
            t.Find("Notice/AboutGame").GetComponent<Button>().onClick.RemoveAllListeners();
            t.Find("Notice/AboutGame").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Shows an about dialog, then reuses that dialog's Return button (through go) to
                // open a contact link and relabels the button.
                ShowTip("作者：bribetia\n当前版本：" + Application.version + "\nQQ:10000001");
                go.transform.Find("Return").GetComponent<Button>().onClick.AddListener(() =>
                {
                    Application.OpenURL("tencent://Message/?menu=no&websiteName=contact.example&uin=10000001");
                });
                go.transform.Find("Return/Text").GetComponent<Text>().text = "联系作者";
            });
        }
    }

    /// <summary>
    /// On the main UI, the first two Escape presses show a countdown tip and the third calls
    /// Setting.Exit. Each press starts Wait, and the earliest pending Wait resets the count two
    /// seconds after its press, so the three presses must land within about two seconds.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && mainUI)
        {
            clickNum++;
            if (clickNum == 1)
            {
                ShowTip("再按二次退出游戏");
            }
            else if (clickNum == 2)
            {
                ShowTip("再按一次退出游戏");
            }
            else if (clickNum >= 3)
            {
                mainUI = false;
                ShowTip("正在退出游戏", true);
                UIManager.manager.tran.Find("TopPanel/SettingPanel").GetComponent<Setting>().Exit(true);
            }

            StartCoroutine(Wait());
        }
    }

    /// <summary>
    /// 排行榜查看
    /// </summary>
    /// <param name="rankType"></param>
    public void GetRank(RankType rankType, bool update = false)
    {
        // The PVP board is not shown; it returns before any label is set.
        if (rankType == RankType.RankPVP)
        {
            ShowTip("暂未开放");
            return;
        }

        var prefix = string.Empty; //前缀
        switch (rankType)
        {
            case RankType.RankLevel:
                prefix = "等级";
                break;
            case RankType.RankCe:
                prefix = "战力";
                break;
            case RankType.RankAnswer:
                prefix = "无尽";
                break;
            case RankType.RankPVP:
                prefix = "天梯";
                break;
            case RankType.RankEndless:
                prefix = "百人";
                break;
        }

        // Without update, reopens the list from the cached rankCloud. With update, it first logs
        // into the leaderboard account and caches its readCloud.
        UIManager.manager.tran.Find("TopPanel/RankingPanel/Text").GetComponent<Text>().text = "排行榜-获取中";
        if (!update)
        {
            UIManager.manager.tran.Find("TopPanel/RankingPanel/Text").GetComponent<Text>().text = "排行榜-" + prefix;
            UIManager.manager.ranklist.ranktype = rankType; //用于排行榜切换
            UIManager.manager.ranklist.Open(rankCloud);
            return;
        }

        Bmob.Login<MyBmobUser>(rankid, mainpassword, (resp, exception) =>
        {
            if (exception != null)
            {
                QuestionLog(30, "查询失败");
                return;
            }

            rankCloud = resp.readCloud;
            UIManager.manager.tran.Find("TopPanel/RankingPanel/Text").GetComponent<Text>().text = "排行榜-" + prefix;
            UIManager.manager.ranklist.ranktype = rankType; //用于排行榜切换
            UIManager.manager.ranklist.Open(rankCloud);
        });
    }

    /// <summary>
    /// Logs into the leaderboard account, decrypts the board string, and for four boards finds the
    /// player's place and adds a quantity of one fixed item as a reward.
    /// </summary>
    public void GetRankReward()
    {
        Bmob.Login<MyBmobUser>(rankid, mainpassword, (resp, exception) =>
        {
            //获取服务器登录
            if (exception != null)
            {
                QuestionLog(30, "查询失败");
                return;
            }

            // Sections are indexed as Rank writes them: 0 level, 1 ce, 2 answer, 3 pvp, 4 endless;
            // the switch below picks the section by type, not by loop position.
            var sections = Regex.Split(EncryptionCode.DecryptionRank(resp.readCloud), "#######", RegexOptions.IgnoreCase);
            //unity字符串切分，//P.S. Regex是正则表达式的意思
            var str = string.Empty;
            var v = 0;


            var rankList = new List<RankType>
            {
                RankType.RankLevel,
                RankType.RankCe,
                RankType.RankEndless,
                RankType.RankAnswer
            };
            // 31 amounts indexed by place bucket, with the item quantity being amount/500. For
            // example, 50000 for first place gives 100 items and the last bucket, 3500, gives 7.
            var rewardlist = new List<int>
            {
                50000,
                47000,
                44000,
                41000,
                38000,
                35000,
                33000,
                31000,
                29000,
                27000,
                25000,
                23500,
                22000,
                20500,
                19000,
                17500,
                16000,
                14500,
                13000,
                12000,
                11000,
                10000,
                9000,
                8000,
                7000,
                6000,
                5500,
                5000,
                4500,
                4000,
                3500
            };
            // rankList has no PVP entry, so section 3 is never paid.
            for (var i = 0; i < rankList.Count; i++)
            {
                var rankType = rankList[i];
                var prefix = string.Empty; //前缀
                switch (rankType)
                {
                    case RankType.RankLevel:
                        prefix = "等级榜";
                        v = 0;
                        str = sections[v];
                        break;
                    case RankType.RankCe:
                        prefix = "战力榜";
                        v = 1;
                        str = sections[v];
                        break;
                    case RankType.RankAnswer:
                        prefix = "无尽榜";
                        v = 2;
                        str = sections[v];
                        break;
                    case RankType.RankPVP:
                        prefix = "天梯榜";
                        v = 3;
                        str = sections[v];
                        break;
                    case RankType.RankEndless:
                        prefix = "百人道场";
                        v = 4;
                        str = sections[v];
                        break;
                }

                // Splits at "PPP" only when it follows "}", so each piece is one JSON object and
                // the lookbehind keeps the brace.
                var entries = Regex.Split(str, "(?<=})PPP", RegexOptions.IgnoreCase);
                int length = entries.Length > maxRANK ? maxRANK : entries.Length;
                // A board with fewer than 90 entries ends the whole callback through return, so
                // boards later in rankList are not paid either.
                if (length < 90)
                {
                    ShowRollTip("排行榜人数须大于90人才可领取");
                    return;
                }

                for (var j = 0; j < length; j++)
                {
                    var rankPlayer = JsonUtility.FromJson(entries[j], typeof(RankPlayer)) as RankPlayer;
                    // A matching id gives the player's place. A player not found in the first 99
                    // entries is paid as place 100 when the board has 100 entries, and gets
                    // nothing on a board of 90 to 99 entries.
                    if (j >= 99 || (rankPlayer != null && rankPlayer.id == StartBattle.player.id))
                    {
                        //自己的名次，或者大于等于100名
                        var place = j + 1;
                        // Places 1–19 use index place−1; later places map to buckets. Traced:
                        // place 7 gives index 6, 33000 and 66 items; place 27 gives index 20,
                        // 11000 and 22 items; place 100 falls to the else branch, index 30 and 7
                        // items.
                        var index = 30; //第一名领取1号，以此类推
                        if (place < 20)
                        {
                            index = j;
                        }
                        else if (place >= 20 && place < 25)
                        {
                            index = 19;
                        }
                        else if (place >= 25 && place < 30)
                        {
                            index = 20;
                        }
                        else if (place >= 30 && place < 35)
                        {
                            index = 21;
                        }
                        else if (place >= 35 && place < 40)
                        {
                            index = 22;
                        }
                        else if (place >= 40 && place < 45)
                        {
                            index = 23;
                        }
                        else if (place >= 45 && place < 50)
                        {
                            index = 24;
                        }
                        else if (place >= 50 && place < 60)
                        {
                            index = 25;
                        }
                        else if (place >= 60 && place < 70)
                        {
                            index = 26;
                        }
                        else if (place >= 70 && place < 80)
                        {
                            index = 27;
                        }
                        else if (place >= 80 && place < 90)
                        {
                            index = 28;
                        }
                        else if (place >= 90 && place < 100)
                        {
                            index = 29;
                        }
                        else
                        {
                            index = 30;
                        }

                        var item = UIManager.manager.GetItem("6001336");
                        int count = rewardlist[index];
                        UIManager.manager.knapsack.AddItem(item, true, count / 500);
                        ShowRollTip("获得" + prefix + "第" + place + "名奖励:" + GetQualityColor(false, item.quality, item.nickName) + "*" + (count / 500));
                        // Stops scanning this board after the first payout.
                        break;
                    }
                }
            }
        });
    }

    /// <summary>
    /// With check set and ALREADYSIGN not 1, it signs up instead; Signup's callback calls back here
    /// without check. After a successful login it runs CheckVersion.
    /// </summary>
    private void UserLogin(bool check = false)
    {
        if (check)
        {
            //添加人物到数据库,操作出错的情况下，可能会卡住
            var result = PlayerPrefs.GetInt("ALREADYSIGN");
            if (result != 1)
            {
                Signup();
                return;
            }
        }

        Bmob.Login<MyBmobUser>(myaccount, mainpassword, (resp, exception) =>
        {
            // mbu is assigned before the error check, so it takes whatever resp the failed call
            // returned.
            mbu = resp;
            if (exception != null)
            {
                StartCoroutine(ShowNotice(transform));
                // Errors are told apart by substrings of the exception text; text containing 半小时
                // is reported as error 011, and anything else shows the raw exception.
                if (exception.ToString().Contains("username or password incorrect"))
                {
                    Wait("02用户名或密码不正确\n" + myaccount +
                         "\n<color=yellow><size=33>不是在官方QQ群里下载的，进不去游戏或者其他问题请卸载然后安装群里的即可</size></color>\n当前版本：" +
                         Application.version);
                }
                else if (exception.ToString().Contains("半小时"))
                {
                    QuestionLog(11, "正在排队中。。。");
                }
                else
                {
                    ShowTip("连接失败" + exception, true);
                }
                
                return;
            }

            // Outside the Windows editor, if SignatureVerify.IsCorrect returns false the flow
            // stops here and no version check runs.
            if (!TEST() && !SignatureVerify.IsCorrect())
            {
                //要求外部必须是正式服的包
                return;
            }


            // With check false, CheckVersion returns at once unless this object has a Loading
            // component.
            CheckVersion(false);
        });
    }

    /// <summary>
    /// 检测版本
    /// </summary>
    public void CheckVersion(bool check,bool sign = false)
    {
        var loading = GetComponent<Loading>();
        if (loading == null && !check)
        {
            return; //主页面检测版本
        }

        //检测云端版本
        Bmob.Login<MyBmobUser>(mainaccount, mainpassword, (resp, exception) =>
        {
            if (exception != null)
            {
                if (exception.ToString().Contains("半小时"))
                {
                    QuestionLog(11, "正在排队中。。。");
                }
                
                return;
            }

            notice = resp;
            if (sign)
            {
                Camera.main.GetComponent<GetNetTime>().Sign();
            }

            Check(resp, loading, check, sign);
        });
    }

    /// <summary>
    /// Removes dots and parses each version as a float, so the digits compare as one number.
    /// Example: server 1.2.5 gives 125 and local 1.2.3 gives 123, a gap of 2, so Loading is enabled
    /// and an update button is offered. Note that 1.10.0 becomes 1100 while 1.9.9 becomes 199.
    /// </summary>
    private void Check(MyBmobUser resp2, Loading loading, bool check,bool sign = false)
    {
        var serverVersion = float.Parse(resp2.version.Replace(".", string.Empty));
        var localVersion = float.Parse(Application.version.Replace(".", string.Empty));
        var versionGap = serverVersion - localVersion;
        if (versionGap >= 0 && versionGap <= 3) //差值在0到3之间可以继续进入游戏
        {
            if (loading != null)
            {
                loading.enabled = true;
            }
        }
        else if (versionGap < 0)
        {
            // A negative gap sets oldversion, which makes SaveGame return without saving.
            oldversion = true;
            StartCoroutine(ShowNotice(transform));
            Wait("版本异常");
        }

        // Any positive gap adds an update button to the Wait dialog, including gaps of 1 to 3
        // where Loading was already enabled.
        if (versionGap > 0)
        {
            Wait("当前版本为" + Application.version + "\n<color=red>最新版本为" + resp2.version + "</color>");
            var r = go.transform.Find("Other").GetComponent<Button>();
            r.gameObject.SetActive(true);
            r.onClick.RemoveAllListeners();
            r.GetComponentInChildren<Text>().text = "更新";
            r.onClick.AddListener(UpDateFile);
        }

        // For a gap above 3, Loading stays disabled, and a second dialog is created whose Other
        // button becomes a download button.
        if (versionGap > 3)
        {
            oldversion = true;
            StartCoroutine(ShowNotice(transform));
            Wait("版本过低");
            transform.Find("PercentText").GetComponent<Text>().text = "版本过低，请下载最新版本";
            var r = go.transform.Find("Other").GetComponent<Button>();
            r.gameObject.SetActive(true);
            r.onClick.RemoveAllListeners();
            r.GetComponentInChildren<Text>().text = "下载";
            r.onClick.AddListener(UpDateFile);
        }
        else if (versionGap == 0 && check && !sign)
        {
            ShowTip("已经是最新版本");
        }
    }

    //更新文件
    public void UpDateFile()
    {
        Application.OpenURL("https://download.example/update");
    }

    //保存游戏,在改变登陆账号的时候可能会出错
    public void SaveGame(string playerData, string equipmentData, string itemData)
    {
        if (oldversion)
        {
            return;
        }

        ShowTip("正在保存中请稍候。。。", true);

        Bmob.Login<MyBmobUser>(myaccount, mainpassword, (resp, exception) =>
        {
            if (exception != null)
            {
                if (exception.ToString().Contains("username or password incorrect"))
                {
                    Wait("03用户名或密码不正确\n" + myaccount +
                         "\n<color=yellow><size=33>不是在官方QQ群里下载的，进不去游戏或者其他问题请卸载然后安装群里的即可</size></color>\n当前版本：" +
                         Application.version);
                    // A wrong-password response replaces the current player with a new Player.
                    StartBattle.player = new Player(); //保存确有必要，说明数据库没账号
                }
                else if (exception.ToString().Contains("半小时"))
                {
                    QuestionLog(11, "正在排队中。。。");
                }
                else
                {
                    ShowTip("连接失败" + exception, true);
                }

                return;
            }
            
            CloudCount db = new CloudCount();
            // An empty readCloud keeps a fresh CloudCount with whatever defaults that class gives.
            if (!string.IsNullOrEmpty(resp.readCloud))
            {
                db = JsonUtility.FromJson(resp.readCloud, typeof(CloudCount)) as CloudCount; //读取存储大小 和 次数
            }

            if (StartBattle.player.log.signlist.Count > 0)
            {
                // The weekly reset uses the player's sign time, not the current clock. The clear
                // flag stays true after the first Monday save, so further Monday saves do not
                // reset again; a save on any other day clears the flag for the next week.
                if (StartBattle.player.GetSignTime().DayOfWeek == DayOfWeek.Monday)
                {
                    if (!db.clear)
                    {
                        db.clear = true;
                        db.currentSave = 0;
                        db.maxSave = 500;
                    }
                }
                else
                {
                    db.clear = false;
                }
            }


            // The limit is maxSave + 450; after a Monday reset to 500, saves run while currentSave
            // is below 950.
            if (db.currentSave >= db.maxSave + 450)
            {
                ShowTip("次数不足");
                return;
            }

            // The counter is stored in the same UpdateUser call as the save data, so a failed
            // update leaves the stored count unchanged.
            db.currentSave++;

            resp.readCloud = JsonUtility.ToJson(db);
            resp.playerdata = playerData;
            resp.playerdata2 = equipmentData;
            resp.playerdata3 = itemData;
            //保存的时候才有写入排行榜
            var p = StartBattle.player;
            // Rank submission needs ce below 7,000,000, level below 150 and endlessScore above 5;
            // SubRank(false) also needs at least five reward entries outside the editor. It logs
            // into the leaderboard account separately from this update.
            if (p.ce < 7000000 && p.level < 150 && StartBattle.player.endlessScore>5)
            {
                SubRank(false);
            }

            // Scores are cast to int for the user record's rank fields.
            resp.ranklevel = (int) p.level;
            resp.rankce = (int) p.ce;
            resp.rankendless = (int) p.endlessScore;
            resp.rankanswer = (int) p.answerScore;
            resp.rankpvp = (int) p.pvpScore;
            // On user records the version field holds the player's nickname; Check reads the
            // version from the shared account instead.
            resp.version = StartBattle.player.nickName;
            Bmob.UpdateUser(resp.objectId, resp, resp.sessionToken, (updateResp, updateException) =>
            {
                if (updateException != null)
                {
                    ShowTip("保存失败", true);
                    return;
                }

                ShowTip("保存完毕", true);
            });
        });
    }

    /// <summary>
    /// 读取云端存档
    /// </summary>
    public void ReadGame()
    {
        ShowTip("正在读取中。。。", true);
        Bmob.Login<MyBmobUser>(myaccount, mainpassword, (resp, exception) =>
        {
            if (exception != null)
            {
                if (exception.ToString().Contains("username or password incorrect"))
                {
                    Wait("01用户名或密码不正确\n" + myaccount +
                         "\n<color=yellow><size=33>不是在官方QQ群里下载的，进不去游戏或者其他问题请卸载然后安装群里的即可</size></color>\n当前版本：" +
                         Application.version);
                    StartBattle.player = new Player();
                }
                else if (exception.ToString().Contains("半小时"))
                {
                    QuestionLog(11, "正在排队中。。。");
                }
                else
                {
                    ShowTip("连接失败" + exception, true);
                }


                return;
            }

            // Cleared so that Awake, after the scene reloads, starts a fresh login.
            mbu = null;

            var db = new CloudCount();
            if (!string.IsNullOrEmpty(resp.readCloud))
            {
                db = JsonUtility.FromJson(resp.readCloud, typeof(CloudCount)) as CloudCount; //读取存储大小 和 次数
            }

            // In the Windows editor the download limit is not checked and the counter is not
            // increased.
            if (db.currentDownLoad >= db.maxDownLoad && !TEST())
            {
                ShowTip("次数不足");
                return;
            }

            if (!TEST())
            {
                db.currentDownLoad++;
            }

            resp.readCloud = JsonUtility.ToJson(db);
            Bmob.UpdateUser(resp.objectId, resp, resp.sessionToken, (updateResp, updateException) =>
            {
                if (updateException != null)
                {
                    QuestionLog(22, "读取失败");
                    return;
                }

                // These are the same keys the save fields map to: playerdata, playerdata2 and
                // playerdata3.
                PlayerPrefs.SetString("PlayerInformation", resp.playerdata);
                PlayerPrefs.SetString("equipmentList", resp.playerdata2);
                PlayerPrefs.SetString("itemList", resp.playerdata3);
                SceneManager.LoadScene(0);
            });
        });
    }

    /// <summary>
    /// Starts one upload per path without waiting between them. file is declared inside the loop,
    /// so each callback prints its own path.
    /// </summary>
    public void FileUpLoad(string[] filepath)
    {
        for (var i = 0; i < filepath.Length; i++)
        {
            var file = filepath[i];
            Bmob.FileUpload(file, (resp, exception) =>
            {
                if (exception != null)
                {
                    if (exception.ToString().Contains("半小时"))
                    {
                        QuestionLog(11, "正在排队中。。。");
                    }
                    
                    return;
                }

                print("上传请求发送成功！" + file);
            });
        }
    }


    /// <summary>
    /// 修改远程数据，只有admin权限才有功能
    /// </summary>
    public void ResetServer()
    {
        ShowTip("正在重置数据");
        Bmob.Login<MyBmobUser>(mainaccount, mainpassword, (resp, exception) =>
        {
            if (exception != null)
            {
                ShowTip("登陆失败", true);
                return;
            }


            resp.rankce = 0;
            resp.ranklevel = 0;
            resp.rankpvp = 0;
            resp.rankanswer = 0;
            resp.rankendless = 0;
            Bmob.UpdateUser(resp.objectId, resp, resp.sessionToken, (updateResp, updateException) =>
            {
                if (updateException != null)
                {
                    ShowTip("提交失败", true);
                    return;
                }

                ShowTip("重置完毕", true);
            });
        });
    }

    /// <summary>
    /// Ignores empty text. With closeUp, the previous dialog is hidden but not destroyed before the
    /// new one becomes go.
    /// </summary>
    public void ShowTip(string content, bool closeUp = false)
    {
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        if (closeUp && go != null)
        {
            go.gameObject.SetActive(false);
        }

        go = Instantiate(showtip, canvas);
        // Captured as a local so the click handler destroys this dialog even after go points to a
        // newer one.
        var dialog = go;
        go.GetComponent<Button>().onClick.AddListener(() => { Destroy(dialog); });
        go.transform.Find("Image/Text").GetComponent<Text>().text = content;
        go.SetActive(true);
    }

    //右下角滚动提示
    public void ShowRollTip(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        if (pool.Count < 1)
        {
            rolltip = (Instantiate(Resources.Load("Prefab/CenterTip"), UIManager.manager.tran.Find("RollTip")) as GameObject).transform;
        }
        else
        {
            rolltip = pool.Dequeue();
        }

        // The viewport point of world position (0, Screen.height/2) is used directly as the local
        // position. The tween target converts it back to world space and adds 100 units of height.
        var startPosition = Camera.main.WorldToViewportPoint(new Vector3(0, Screen.height / 2));
        rolltip.GetComponent<RectTransform>().localPosition = startPosition;
        rolltip.gameObject.SetActive(true);
        UIManager.manager.UseText(rolltip.GetComponentInChildren<Text>(), content);
        startlist.Enqueue(rolltip);
        StartCoroutine(ToEndTip(startPosition));

        var targetY = Camera.main.ViewportToWorldPoint(startPosition).y + 100;
        rolltip.DOMoveY(targetY, 0.5f);
        Log(content);
    }

    //显示战斗log的信息
    public void Log(string newContent)
    {
        if (nolog) //临时配置，让rest模式中战斗时写入日志
        {
            return;
        }

        if (!newContent.Contains("</color>") && newContent.Length > maxLineStr)
        {
            //带颜色的话不需要换行
            var i = 0;
            while (i < newContent.Length)
            {
                var length = i + maxLineStr;
                if (length > newContent.Length)
                {
                    length = newContent.Length - i;
                }
                else
                {
                    length = maxLineStr;
                }

                Log(newContent.Substring(i, length));
                i += maxLineStr;
            }

            return;
        }


        // Fallback limit used when no player exists yet.
        var maxlog = 20; //防止数值为空
        if (StartBattle.player != null)
        {
            maxlog = StartBattle.player.log.maxLogCount;
        }

        loglist.Add(newContent + "\n");
        // Only one old entry is removed per call, so after maxLogCount is lowered the list shrinks
        // one line per new message.
        if (loglist.Count > maxlog)
        {
            loglist.RemoveAt(0);
        }

        ShowLog(loglist);
    }


    /// <summary>
    /// Joins the lines and renders them into the BigLog text, then resizes and scrolls the content
    /// once there are more than 22 lines.
    /// </summary>
    private void ShowLog(List<string> lines)
    {
        var result = string.Empty;
        var lineCount = lines.Count;
        for (var j = 0; j < lines.Count; j++)
        {
            result += lines[j];
        }

        var text = UIManager.manager.tran.Find("Fight/BigLog/Viewport/Content/Text").GetComponent<Text>();
        // The vertex count is from the text assigned on the previous call. Removing from lines
        // shrinks loglist itself, since the same list is passed in; for example, 40 lines lose
        // their first 20.
        if (text.cachedTextGenerator.verts.Count>63000)
        {
            //长度超了，直接裁剪50%
            for (var j = lines.Count/2; j >0;j--)
            {
                lines.RemoveAt(0);
            }
            result = string.Concat(lines);
        }
        
        
        text.text = result;

        // Uses whichever is larger, the generator's wrapped line count or the number of entries.
        lineCount = text.cachedTextGenerator.lineCount;
        if (lines.Count > lineCount)
        {
            lineCount = lines.Count;
        }

        if (lineCount > 22)
        {
            var content = UIManager.manager.tran.Find("Fight/BigLog/Viewport/Content").GetComponent<RectTransform>();
            var max = Vector2.zero;
            // Example: 30 lines give a height of 30 + 30×35 = 1080, and the content moves to y =
            // 1080 − Screen.height/2 so the newest lines are in view.
            max.y = getMaxHeight(lineCount);
            content.sizeDelta = max;
            max.y -= Screen.height / 2;
            content.localPosition = max;
        }
    }
    
    /// <summary>
    /// 30 units of padding plus 35 per line.
    /// </summary>
    public float getMaxHeight(int lineCount)
    {
        return 30 + lineCount*35;
    }

    /// <summary>
    /// Log runs right after clearing, so the list restarts with a single entry. The content is then
    /// reset to the origin with a height of 830.
    /// </summary>
    public void ClearLog()
    {
        loglist.Clear();
        Log("清理完毕");
        var content = UIManager.manager.tran.Find("Fight/BigLog/Viewport/Content").GetComponent<RectTransform>();
        var max = Vector2.zero;
        content.localPosition = max;
        max.y = 830;
        content.sizeDelta = max;
    }


    /// <summary>
    /// v is a copy, so raising it does not move the new tip. After the 0.5-second tween, up to
    /// seven settled tips move to v.y + 90, +130, and so on, and the new tip joins endlist. After
    /// 2.5 more seconds the oldest settled tip is hidden and returned to the pool.
    /// </summary>
    private IEnumerator ToEndTip(Vector3 v)
    {
        v.y += 50;
        yield return new WaitForSeconds(0.5f);
        if (endlist.Count > 0)
        {
            var count = endlist.Count;
            if (count > 7)
            {
                count = 7;
            }

            for (var i = 0; i < count; i++)
            {
                v.y += 40;
                endlist[i].GetComponent<RectTransform>().localPosition = v;
            }
        }

        endlist.Add(startlist.Dequeue());

        //存储
        yield return new WaitForSeconds(2.5f);
        var tran = endlist[0];
        tran.gameObject.SetActive(false);
        pool.Enqueue(tran);
        endlist.Remove(tran);
    }

    /// <summary>
    /// Ends the two-second window for counting Escape presses in Update.
    /// </summary>
    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(2);
        clickNum = 0;
    }

    /// <summary>
    /// 兑换CDK
    /// </summary>
    /// <param name="cdk"></param>
    public void GetReward(string cdk)
    {
        var bmobQuery = new BmobQuery();
        //查询CDK账号的数据
        bmobQuery.WhereEqualTo("username", "redeem_operator");
        //执行查询方法
        var cdkBmob = GameObject.Find("GameObjectBU").transform.Find("GameObjectCDK").GetComponent<BmobUnity>();
        cdkBmob.Find<MyBmobUser>("_User", bmobQuery,
            (resp, exception) =>
            {
                if (exception != null)
                {
                    QuestionLog(6, "连接失败");
                    alreadyNextCDK = true;
                    return;
                }

                if (!string.IsNullOrEmpty(resp.results[0].reward))
                {
                    //cdk信息
                    ParseCDK(cdk, resp.results[0].reward);
                }
                else
                {
                    ShowTip("CDK已经没有啦\n关注QQ群可及时了解最新活动");
                }
            });
    }


    //显示错误信息
    public void QuestionLog(int index, string content)
    {
        string str = "<color=red>" + content + "\n错误代码:" + index.ToString().PadLeft(3, '0') + "</color>";
        if (TEST())
        {
            Debug.Log(str);
        }

        ShowTip(str);
        Log(str);
    }


    /// <summary>
    /// Logs into the shared account and writes its record back with no fields changed, showing a
    /// tip on success.
    /// </summary>
    private void ChangeValue()
    {
        #region 修改失败

        Bmob.Login<MyBmobUser>(mainaccount, mainpassword, (resp, exception) =>
        {
            if (exception != null)
            {
                return;
            }

            Bmob.UpdateUser(resp.objectId, resp, resp.sessionToken, (updateResp, updateException) =>
            {
                if (updateException != null)
                {
                    return;
                }

                ShowTip("成功");
            });
        });

        #endregion
    }

    /// <summary>
    /// Truncates quality to int, so 3.7 selects case 3 (#00ff00); values outside 1–9 give white.
    /// Unless onlyPrefix is set, nick must be non-null, and a nick containing ✪ overrides the
    /// color.
    /// </summary>
    public string GetQualityColor(bool onlyPrefix, float quality, string nick = null)
    {
        string color;
        var closeTag = "</color>";
        switch ((int) quality)
        {
            case 1:
                color = "<color=#808a87>";
                break;
            case 2:
                color = "<color=#f5f5f5>";
                break;
            case 3:
                color = "<color=#00ff00>";
                break;
            case 4:
                color = "<color=#00ffff>";
                break;
            case 5:
                color = "<color=#1e90ff>";
                break;
            case 6:
                color = "<color=#FFFF00>";
                break;
            case 7:
                color = "<color=#ff00ff>";
                break;
            case 8:
                color = "<color=#FF6103>";
                break;
            case 9:
                color = "<color=#ff0000>";
                break;
            default:
                color = "<color=white>";
                break;
        }

        if (onlyPrefix)
        {
            return color;
        }

        if (nick.Contains("✪"))
        {
            color = "<color=#ee0099>";
        }


        return color + nick + closeTag;
    }

    /// <summary>
    /// Decrypts each "#######"-separated record into a Reward and finds the one whose rewardid
    /// equals the code. It then checks expiry, prior use, owner and bag space, adds the items, and
    /// saves through UIManager. Any exception is reported as error 001.
    /// </summary>
    private void ParseCDK(string cdk, string jsons)
    {
        try
        {
            var arr = Regex.Split(jsons, "#######", RegexOptions.IgnoreCase);
            var rlist = new List<Reward>();
            for (var i = 0; i < arr.Length; i++)
            {
                var str = EncryptionCode.Decrypt(arr[i]);
                var o = JsonUtility.FromJson(str, typeof(Reward)) as Reward;
                rlist.Add(o);
            }

            var reward = rlist.FirstOrDefault(t => t.rewardid == cdk);
            var NowTime = Camera.main.GetComponent<GetNetTime>().GetNetworkTime();
            // An unknown code uses the current time as its end, so it does not count as expired
            // and falls through to error 014.
            var t0 = reward == null ? NowTime : Convert.ToDateTime(reward.endtime);

            if (NowTime > t0)
            {
                ShowTip(
                    "该CDK已经过期\n" + t0.ToString(GetNetTime.timeformat) + "\nCDK以群里的机器人回复为主");
                alreadyNextCDK = true;
                return;
            }

            if (reward == null)
            {
                QuestionLog(14, "解析失败\nCDK以群里的机器人回复为主");
            }
            else
            {
                // The redemption key is the encrypted JSON of the whole record, so a record with
                // any field changed counts as a different CDK.
                var cdkmd5 = EncryptionCode.Encrypt(JsonUtility.ToJson(reward));
                if (StartBattle.player.reward.Contains(cdkmd5))
                {
                    //说明已经兑换过啦
                    ShowRollTip("已经使用过了哦\nCDK以群里的机器人回复为主");
                    alreadyNextCDK = true;
                    return;
                }

                // A non-empty objectid limits the code to that player id, except in the Windows
                // editor.
                if (!string.IsNullOrEmpty(reward.objectid) && !TEST() && reward.objectid != StartBattle.player.id)
                {
                    ShowRollTip("无使用权限\nCDK以群里的机器人回复为主");
                    alreadyNextCDK = true;
                    return;
                }

                var rewardItemId = new List<string>();
                var rewardItemIdCount = new List<string>();
                // A count of "-1" means itemid holds "id-count" pairs joined by '+': "A-5+B-2"
                // yields ids A and B with counts 5 and 2.
                if (reward.rewardcount == "-1")
                {
                    //用到了组装物品方式
                    var n = reward.itemid.Split('+');
                    for (var i = 0; i < n.Length; i++)
                    {
                        var p = n[i].Split('-');
                        rewardItemId.Add(p[0]);
                        rewardItemIdCount.Add(p[1]);
                    }
                }
                else
                {
                    //原始单个方式
                    rewardItemId.Add(reward.itemid);
                    rewardItemIdCount.Add(reward.rewardcount);
                }

                //判断物品列表和包袋空间，是否足够兑换。
                var list = UIManager.manager.knapsack.itemList.ToList();
                var itemBagCount = list.Count;
                // Needed slots are the current item count plus one for each reward id not already
                // in the bag; for example, 40 items and two new ids need 42.
                for (var k = 0; k < rewardItemId.Count; k++)
                {
                    var m = rewardItemId[k];
                    var bagItem = list.FirstOrDefault(t => t.id == m);
                    if (bagItem == null)
                    {
                        //包袋没有这个物品
                        itemBagCount++;
                    }
                }

                if (StartBattle.player.log.maxItemBagCount < itemBagCount)
                {
                    ShowRollTip("使用该cdk还需要" + (itemBagCount - StartBattle.player.log.maxItemBagCount) + "个空间");
                    alreadyNextCDK = true;
                    return;
                }

                //能兑换，开始操作
                var str = string.Empty;
                var first = true;
                for (var i = 0; i < rewardItemId.Count; i++)
                {
                    var rid = rewardItemId[i];
                    var item = UIManager.manager.GetItem(rid);
                    if (item == null)
                    {
                        // A missing item replaces the accumulated text and clears first, so the
                        // purchase log is not increased.
                        first = false;
                        str = "指定物品不存在";
                    }
                    else
                    {
                        UIManager.manager.knapsack.AddItem(item, true, int.Parse(rewardItemIdCount[i]));
                        str += "得到" + GetQualityColor(false, item.quality, item.nickName) + "*" + rewardItemIdCount[i];
                        if (i != rewardItemId.Count - 1)
                        {
                            str += "\n";
                        }

                        // Flushes a dialog when i is 0, 5, 10 and so on, so the first item always
                        // gets a dialog of its own.
                        if (i % 5 == 0)
                        {
                            ShowTip(str);
                            str = string.Empty;
                        }

                        go.GetComponentInChildren<Text>().color = Color.white;
                    }
                }

                if (rewardItemId.Count > 0 && first)
                {
                    //只有物品也存在才写入购买日志
                    var buyLog = StartBattle.player.GetBuylog();
                    buyLog.cdk++;
                }

                // The key is recorded even when some items were missing.
                StartBattle.player.reward.Add(cdkmd5);


                ShowTip(str);
                Log(str);
            }

            // Runs after any path that reaches the end of the try block, including the
            // unknown-code path.
            UIManager.manager.SaveGame(false, true);
        }
        catch
        {
            QuestionLog(1, "解析失败\nCDK以群里的机器人回复为主");
        }

        alreadyNextCDK = true;
    }

    public void AddGroup()
    {
        // The integer Range excludes 4, so groupIndex is 1, 2 or 3 with equal chance.
        var groupIndex = UnityEngine.Random.Range(1, 4); //上边界不触发
        string url;
        if (groupIndex == 1)
        {
            url = "https://group.example/?k=group1";
        }
        else if (groupIndex == 2)
        {
            url = "https://group.example/?k=group2";
        }
        else
        {
            url = "https://group.example/?k=group3";
        }


        Application.OpenURL(url);
    }

    /// <summary>
    /// Runs when the player has at least five reward entries, in the editor, or when log is set. It
    /// logs into the leaderboard account and updates each board with Rank, or creates the five
    /// sections if fewer than two exist, then writes the string back.
    /// </summary>
    public void SubRank(bool log)
    {
        if (StartBattle.player.reward.Count >= 5 || TEST() || log)
        {
            Bmob.Login<MyBmobUser>(rankid, mainpassword, (resp, exception) =>
            {
                if (exception != null)
                {
                    QuestionLog(13, "连接超时请重新尝试7");
                    return;
                }

                var p = Regex.Split(EncryptionCode.DecryptionRank(resp.readCloud), "#######", RegexOptions.IgnoreCase);
                //unity字符串切分，//P.S. Regex是正则表达式的意思
                if (p.Length < 2)
                {
                    var rp = new RankPlayer(StartBattle.player);

                    // The first submission creates five sections, each holding only this player's
                    // entry, with no trailing "PPP".
                    resp.readCloud = EncryptionCode.EncryptionRank(JsonUtility.ToJson(rp) + "#######" + JsonUtility.ToJson(rp) + "#######" +
                                     JsonUtility.ToJson(rp) + "#######" + JsonUtility.ToJson(rp) + "#######" +
                                     JsonUtility.ToJson(rp));
                }
                else
                {
                    // All five calls share the array p, so each Rank re-encrypts the sections
                    // already changed by earlier calls.
                    Rank(RankType.RankLevel, resp, p);
                    Rank(RankType.RankCe, resp, p);
                    Rank(RankType.RankAnswer, resp, p);
                    Rank(RankType.RankPVP, resp, p);
                    Rank(RankType.RankEndless, resp, p);
                }

                if (TEST() || log)
                {
                    CreateFile cfile = new CreateFile();
                    // In the editor or with log set, writes the string to a dump file whose number
                    // rises with each call.
                    cfile.WriteFileByLine("C:\\Users\\Administrator\\Documents\\Clear\\AAA"+dumpIndex+".txt",resp.readCloud);
                    ShowRollTip("已经记录");
                    dumpIndex++;
                }

                Bmob.UpdateUser(resp.objectId, resp, resp.sessionToken, (updateResp, updateException) =>
                {
                    if (updateException != null)
                    {
                        if (TEST())
                        {
                            Debug.Log(rankid + "+" + updateException.ToString());
                        }

                        QuestionLog(28, "连接超时请重新尝试8");
                        return;
                    }
                });
            });
        }
    }

    private int dumpIndex = 0;
    /// <summary>
    /// Updates one section of str for the current player: it parses up to maxRANK entries, finds
    /// the lowest score, and inserts the player if the board is not full or the player beats that
    /// lowest score. It then writes the top maxRANK back and re-encrypts all sections into
    /// resp.readCloud.
    /// </summary>
    private void Rank(RankType rankType, MyBmobUser resp, string[] str)
    {
        var list = new List<RankPlayer>(); //取值的地方
        var json = string.Empty;
        float myValue = 0; //我的数值
        var index = 0;

        switch (rankType)
        {
            case RankType.RankLevel:
                index = 0;
                json = str[index];
                myValue = StartBattle.player.level;
                break;
            case RankType.RankCe:
                index = 1;
                json = str[index];
                myValue = StartBattle.player.ce;
                break;
            case RankType.RankAnswer:
                index = 2;
                json = str[index];
                myValue = StartBattle.player.answerScore;
                break;
            case RankType.RankPVP:
                index = 3;
                json = str[index];
                myValue = StartBattle.player.pvpScore;
                break;
            case RankType.RankEndless:
                index = 4;
                json = str[index];
                myValue = StartBattle.player.endlessScore;
                break;
        }


        var entries = Regex.Split(json, "(?<=})PPP", RegexOptions.IgnoreCase);
        var length = entries.Length > maxRANK ? maxRANK : entries.Length;
        for (var i = 0; i < length; i++)
        {
            // Skips blank or very short pieces, such as the empty text after a trailing "PPP".
            if (string.IsNullOrEmpty(entries[i]) || entries[i].Length < 10)
            {
                continue;
            }

            var entry = JsonUtility.FromJson(entries[i], typeof(RankPlayer)) as RankPlayer;
            list.Add(entry);
        }

        // After the ascending sort, the first entry holds the lowest score on the board.
        float lastValue = 0f;
        switch (rankType)
        {
            case RankType.RankLevel:
                list = list.OrderBy(t => t.level).ToList();
                lastValue = list.Count > 0 ? list[0].level : 0;
                break;
            case RankType.RankCe:
                list = list.OrderBy(t => t.ce).ToList();
                lastValue = list.Count > 0 ? list[0].ce : 0;
                break;
            case RankType.RankAnswer:
                list = list.OrderBy(t => t.answerScore).ToList();
                lastValue = list.Count > 0 ? list[0].answerScore : 0;
                break;
            case RankType.RankPVP:
                list = list.OrderBy(t => t.pvpScore).ToList();
                lastValue = list.Count > 0 ? list[0].pvpScore : 0;
                break;
            case RankType.RankEndless:
                list = list.OrderBy(t => t.endlessScore).ToList();
                lastValue = list.Count > 0 ? list[0].endlessScore : 0;
                break;
        }

        // && binds tighter than ||, so this reads: not full, or full and above the lowest, or
        // running in the editor.
        if (list.Count < maxRANK || myValue > lastValue && list.Count >= maxRANK || TEST()) //未满时自动进名，满了只能大于最小的数值
        {
            // Players with vip 4 or less, ce above 800,000 and fewer than 20 sign entries are not
            // submitted.
            if (StartBattle.player.vip <= 4 && StartBattle.player.ce > 800000 && StartBattle.player.log.signlist.Count < 20)
            {
                return;
            }
            // Any older entry with the same id is removed first, so each player appears once.
            // Example: on a full board whose lowest level is 80, a new player at level 85 makes
            // 101 entries, and the level-80 entry falls past the write cap.
            var rp = new RankPlayer(StartBattle.player);
            var oldEntry = list.FirstOrDefault(t => t.id == rp.id);
            if (oldEntry != null)
            {
                list.Remove(oldEntry);
            }

            list.Add(rp);
            switch (rankType)
            {
                case RankType.RankLevel:
                    list = list.OrderByDescending(t => t.level).ToList();
                    break;
                case RankType.RankCe:
                    list = list.OrderByDescending(t => t.ce).ToList();
                    break;
                case RankType.RankAnswer:
                    list = list.OrderByDescending(t => t.answerScore).ToList();
                    break;
                case RankType.RankPVP:
                    list = list.OrderByDescending(t => t.pvpScore).ToList();
                    break;
                case RankType.RankEndless:
                    list = list.OrderByDescending(t => t.endlessScore).ToList();
                    break;
            }

            var result = string.Empty;
            var bannedidString = string.Empty;
            // Only in the editor, ids read from a local file are excluded from the written board;
            // elsewhere the string stays empty.
            if (TEST())
            {
                var sr = new System.IO.StreamReader("C://Users//Administrator//Documents//ClearAccount.txt",
                    System.Text.Encoding.Default);
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    bannedidString += line;
                }

                sr.Close();
            }

            RankPlayer rankPlayer = null;
            for (var j = 0; j < list.Count; j++)
            {
                if (j >= maxRANK)
                {
                    break;
                }

                rankPlayer = list[j];
                if (bannedidString.Contains(rankPlayer.id))
                {
                    continue;
                }

                // Entries whose artstr is not one of these six names are dropped when the board is
                // written.
                if (rankPlayer.artstr != "少林" && rankPlayer.artstr != "星宿" && rankPlayer.artstr != "天山" &&
                    rankPlayer.artstr != "明教" && rankPlayer.artstr != "慕容" && rankPlayer.artstr != "丐帮")
                {
                    continue; //可能有本地修改为其他门派
                }

                result += JsonUtility.ToJson(rankPlayer) + "PPP";
            }

            // Stores the rebuilt section back into the shared array so later boards are
            // re-encrypted together with it.
            str[index] = result;


            result = string.Empty;

            for (var i = 0; i < str.Length; i++)
            {
                result += str[i];
                if (i != str.Length - 1)
                {
                    result += "#######";
                }
            }

            resp.readCloud = EncryptionCode.EncryptionRank(result);
        }
    }

    /// <summary>
    /// Shows the tip and adds AddGroup to its Return button; the listener is added without removing
    /// any existing ones.
    /// </summary>
    public void Wait(string tip)
    {
        ShowTip(tip);
        go.transform.Find("Return").GetComponent<Button>().onClick.AddListener(AddGroup);
        go.transform.Find("Return/Text").GetComponent<Text>().text = "加群";
    }

    /// <summary>
    /// True only in the Windows editor; callers use it to skip limits, enable dumps and print debug
    /// output.
    /// </summary>
    public bool TEST()
    {
        return Application.platform == RuntimePlatform.WindowsEditor;
    }

    /// <summary>
    /// Uses an IMGUI TextEditor to select the text and copy it to the system clipboard.
    /// </summary>
    public void Copy(string text)
    {
        var te = new TextEditor();
        te.text = text;
        te.SelectAll();
        te.Copy();
    }
}
