/*
 * Operator panel that records top-ups per game ID in a local XML file and turns them into reward
 * codes. Start fills the form from the npc field and wires three buttons to ReadXML, Create and
 * QueryObjectID. Create reads the form into the shared person field and loads that ID's earlier
 * records into listnp. AddYB and CalculationVIP then derive a score and VIP level from the totals,
 * and Create builds a reward string and appends the record through CreateXML. ReadXML and
 * CreateCDK encrypt reward JSON, join it with a separator and pass it to UpdateServer, which logs
 * in and overwrites one server user's reward field.
 */
using UnityEngine;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System;
using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.exception;
using UnityEngine.UI;
using cn.bmob.json;
using cn.bmob.config;
using cn.bmob.http;

public class CCDK : MonoBehaviour
{

    /// <summary>
    /// Set by Start. Every XML method checks File.Exists on it first, so before Start runs they do
    /// nothing and QueryObjectID returns null.
    /// </summary>
    private string filePath;

    private int id;

    private int jobID;

    private string jobMode;

    private float initForce;

    /// <summary>
    /// Uploads a fixed code table. Each row holds code, target ID, item string, count and end time,
    /// in the order CreateCDK reads them.
    /// </summary>
    public void CreateALLCDK()
    {
        // Item strings hold id-count pairs joined by '+', the same format Create builds for its
        // reward string.
        List<List<string>> cdklist = new List<List<string>>
        {
            new  List<string>{ "3041ab84d5vip1",    "3041ab84d5",    "6001234-1+6001339-10+6001362-10+6001287-50+6001286-16",  "-1", "2018-12-08" },
            new  List<string>{ "df107a0ee8vip1",    "df107a0ee8",    "6001234-1+6001339-10+6001362-10+6001287-50+6001286-16",  "-1", "2018-12-08" },
            new  List<string>{ "2018082901",         "",              "6001339-5+6001402-5",      "-1", "2018-09-01" },
            new  List<string>{ "17e5ef823agifts",   "17e5ef823a",    "6001339-20+6001403-10",      "-1", "2018-09-01" },
            new  List<string>{ "17e5ef823agifts2",   "17e5ef823a",    "6001294-1+6001263-161+6001254-30+6001255-30+6001256-30+6001257-30",      "-1", "2018-12-08" },
        };
        CreateCDK(cdklist);
    }

    /// <summary>
    /// Copies the npc values into the form, then registers the button handlers. The rmb box gets
    /// the literal "0" rather than npc.rmb.
    /// </summary>
    private void Start()
    {
        npc.QQAccount = "123456789";
        npc.QQName = "测试昵称";
        npc.GameName = "测试玩家";
        npc.ObjectID = "000000";
        npc.rmb = 0;
        transform.Find("qqAccount").GetComponentInChildren<InputField>().text = npc.QQAccount;
        transform.Find("qqNickname").GetComponentInChildren<InputField>().text = npc.QQName;
        transform.Find("gameNickname").GetComponentInChildren<InputField>().text = npc.GameName;
        transform.Find("gameID").GetComponentInChildren<InputField>().text = npc.ObjectID;
        transform.Find("rmb").GetComponentInChildren<InputField>().text = "0";
        transform.Find("SureCDK").GetComponent<Button>().onClick.AddListener(() =>
        {
            ReadXML();
        });
        transform.Find("AddCDK").GetComponent<Button>().onClick.AddListener(() =>
        {
            Create();
        });
        // Passes an empty ID so QueryObjectID falls back to the gameID box. The returned list is
        // discarded, and listnp is left unchanged.
        transform.Find("QueryID").GetComponent<Button>().onClick.AddListener(() =>
        {
            QueryObjectID(string.Empty);
        });
        // Resolved once here; all the XML methods read and write this single file.
        filePath = Path.GetFullPath("F:/MainGodSp2018/MainGodSp/Assets/WebPlayerTemplates/XML/CCDK.xml");
    }

    /// <summary>
    /// 增加物品
    /// </summary>
    public void Create()
    {
        InputField qqAccount = transform.Find("qqAccount").GetComponentInChildren<InputField>();
        InputField qqNickname = transform.Find("qqNickname").GetComponentInChildren<InputField>();
        InputField gameNickname = transform.Find("gameNickname").GetComponentInChildren<InputField>();
        InputField gameID = transform.Find("gameID").GetComponentInChildren<InputField>();
        InputField rmb = transform.Find("rmb").GetComponentInChildren<InputField>();
        InputField goldVip = transform.Find("goldVip").GetComponentInChildren<InputField>();
        InputField gemVip = transform.Find("gemVip").GetComponentInChildren<InputField>();
        InputField cdk = transform.Find("ShowCDK").GetComponentInChildren<InputField>();
        InputField content = transform.Find("Log").GetComponentInChildren<InputField>();
        // A fresh instance per call keeps values from the previous record out of this one.
        // CreateXML and AddNode read this field rather than taking a parameter.
        person = new Person();
        person.QQAccount = qqAccount.text;
        person.QQName = qqNickname.text;
        person.GameName = gameNickname.text;
        person.ObjectID = gameID.text;                                                                            //ID
        // int.Parse throws on blank or non-numeric text, which stops Create before anything is
        // written. The card boxes below use TryParse, so a blank there means 0 cards.
        person.rmb = int.Parse(rmb.text) * person.rate;
        int.TryParse(goldVip.text, out person.GoldCard);
        int.TryParse(gemVip.text, out person.GemCard);
        person.content = string.IsNullOrEmpty(content.text) ? "无" : content.text;
        // listnp holds every earlier record with this ID, or null when the file does not exist
        // yet. AddYB sums over it, so it must be set before AddYB runs.
        listnp = QueryObjectID(person.ObjectID);                                                                  //查询
        string reward = string.Empty;
        int vipGiftBaseId = 6001482; 
        int vip = 0;
        if (listnp != null && listnp.Count > 0)
        {
            // The record with the highest RMBCount is taken as the latest top-up.
            Person latest = listnp.OrderByDescending(t => t.RMBCount).ToList()[0];
            // Bumps that record's vip in memory and keeps the result as the first level whose gift
            // is granted below. With no history, vip stays 0.
            vip = latest.vip += 1;
            // This record's counter is one past the highest earlier one.
            person.RMBCount = latest.RMBCount += 1;
        }
        // The rate box is read only now, after rmb was already multiplied above. A blank or zero
        // rate becomes 1.
        int.TryParse(transform.Find("rmbRate").GetComponentInChildren<InputField>().text, out person.rate);
        if (person.rate == 0)
        {
            person.rate = 1;
        }
        // For 30 entered at rate 1, the score is 30 * 100 * 1 = 3000.
        person.vipscore = person.rmb * 100 * person.rate;                    //当前充值累加  刷新VIP等级
        // AddYB replaces person.vip with the level for the ID's total score and returns the bonus
        // item count.
        int scorecount = AddYB(person);
        //计算vip奖励
        for (int i = vip; i <= person.vip; i++)
        {
            // Adds one gift per level from vip up to the new level. A first top-up reaching level
            // 2 yields 6001482-1+6001483-1+6001484-1. If the level did not rise, nothing is added.
            reward += (vipGiftBaseId + i) + "-1";
            // The '+' goes only between entries, so the string never ends with one at this point.
            if (i < person.vip)
            {
                reward += "+";
            }
        }        
        //充值额外送钻石
        if (person.rmb > 0)                                                  
        {
            // Adds a '+' only when earlier text exists and does not already end with one, so the
            // string never starts with '+'.
            if (reward.Length > 0 && reward[reward.Length - 1] != '+')
            {
                reward += "+";
            }
            // First top-ups, with RMBCount below 1, get 10 extra of the first item. For example,
            // rmb 30, rate 1 and score count 17 give 6001362-40+6001339-17.
            reward += ("6001362-" + ((person.RMBCount < 1 ? 10 : 0) + person.rmb * person.rate)) + "+6001339-" + scorecount;
        }
        // Both thresholds compare rmb as entered: rate was still its default 1 when rmb was computed.
        if (person.GoldCard > 0 && person.rmb >= 30)                         
        {
            if (reward.Length > 0 && reward[reward.Length - 1] != '+')
            {
                reward += "+";
            }
            // The quantity is the number of gold cards typed in.
            reward += ("6001350-" + person.GoldCard);
        }
        // Gem cards need an entered amount of at least 60; gold cards need 30.
        if (person.GemCard > 0 && person.rmb >= 60)
        {
            if (reward.Length > 0 && reward[reward.Length - 1] != '+')
            {
                reward += "+";
            }
            reward += ("6001351-" + person.GemCard);
        }
        person.reward = reward;
        // The code concatenates ID, level, counter and amount. ID ab12, vip 2, count 0 and rmb 30
        // give AB122030, so identical inputs give identical codes.
        string cdkstr = (person.ObjectID + person.vip + person.RMBCount + person.rmb).ToUpperInvariant();
        cdk.text = cdkstr;
        person.cdk = cdk.text;
        // The stored time is one day ahead of now, while the uploaded row's end time below is
        // three days ahead.
        person.time = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
        // The row layout matches CreateALLCDK: code, ID, reward string, count -1 and end time.
        List<string> newcdklist = new List<string> { person.cdk,person.ObjectID,reward,"-1",DateTime.Now.AddDays(3).ToString("yyyy-MM-dd HH:mm:ss") };
        // The JSON kept in the record is what ReadXML later encrypts and uploads.
        person.json = JsonUtility.ToJson(new Reward { rewardid = newcdklist[0], objectid = newcdklist[1], itemid = newcdklist[2], rewardcount = newcdklist[3], endtime = newcdklist[4] });
        // Must run after every person field is set, since the record is built from that field.
        CreateXML();
        HelloBmob.manager.ShowRollTip("增加成功");
    }

    /// <summary>
    /// Writes one child element per Person field. QueryObjectID maps them back by element name, so
    /// the names here and in its switch must match; their order does not matter.
    /// </summary>
    private void AddNode(Person person, XmlDocument xmlDoc, XmlElement elmNew)
    {
        XmlElement qqAccount = xmlDoc.CreateElement("QQAccount");
        qqAccount.InnerText = person.QQAccount;
        XmlElement qqName = xmlDoc.CreateElement("QQName");
        qqName.InnerText = person.QQName;
        XmlElement objectID = xmlDoc.CreateElement("ObjectID");
        objectID.InnerText = person.ObjectID;
        XmlElement gameName = xmlDoc.CreateElement("GameName");
        gameName.InnerText = person.GameName;
        XmlElement rmb = xmlDoc.CreateElement("RMB");
        rmb.InnerText = person.rmb.ToString();
        XmlElement rmbCount = xmlDoc.CreateElement("RMBCount");
        rmbCount.InnerText = person.RMBCount.ToString();
        XmlElement nodevip = xmlDoc.CreateElement("VIP");
        nodevip.InnerText = person.vip.ToString();
        XmlElement nodevipscore = xmlDoc.CreateElement("VIPScore");
        nodevipscore.InnerText = person.vipscore.ToString();
        XmlElement nodegoldcard = xmlDoc.CreateElement("GoldCard");
        nodegoldcard.InnerText = person.GoldCard.ToString();
        XmlElement nodegemcard = xmlDoc.CreateElement("GemCard");
        nodegemcard.InnerText = person.GemCard.ToString();
        XmlElement nodecontent = xmlDoc.CreateElement("Content");
        nodecontent.InnerText = person.content;
        XmlElement nodecdk = xmlDoc.CreateElement("CDK");
        nodecdk.InnerText = person.cdk;
        XmlElement nodereward = xmlDoc.CreateElement("Reward");
        nodereward.InnerText = person.reward;
        XmlElement noderate = xmlDoc.CreateElement("Rate");
        noderate.InnerText = person.rate.ToString();
        XmlElement nodetime = xmlDoc.CreateElement("Time");
        nodetime.InnerText = person.time;
        XmlElement nodejson = xmlDoc.CreateElement("Json");
        nodejson.InnerText = person.json;

        elmNew.AppendChild(qqAccount);
        elmNew.AppendChild(qqName);
        elmNew.AppendChild(objectID);
        elmNew.AppendChild(gameName);
        elmNew.AppendChild(rmb);
        elmNew.AppendChild(rmbCount);
        elmNew.AppendChild(nodevip);
        elmNew.AppendChild(nodevipscore);
        elmNew.AppendChild(nodegoldcard);
        elmNew.AppendChild(nodegemcard);
        elmNew.AppendChild(nodecontent);        
        elmNew.AppendChild(nodecdk);
        elmNew.AppendChild(nodereward);
        elmNew.AppendChild(noderate);
        elmNew.AppendChild(nodetime);
        elmNew.AppendChild(nodejson);
    }

    public void CreateXML()
    {
        // A missing file gets a new document holding the root and a first record at Index 0;
        // otherwise AddXml appends.
        if (!System.IO.File.Exists(filePath))
        {
            //创建XML文件
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("root_CharacterTmp");
            XmlElement elmNew = xmlDoc.CreateElement("CharacterTmp");
            // Counts before appending, so the first record gets Index 0.
            elmNew.SetAttribute("Index", root.ChildNodes.Count.ToString());
            elmNew.SetAttribute("ObjectID", person.ObjectID);
            AddNode(person, xmlDoc, elmNew);
            root.AppendChild(elmNew);
            xmlDoc.AppendChild(root);
            xmlDoc.Save(filePath);
        }
        else
        {
            AddXml(person);
        }
    }

    public void ReadXML()
    {
        // Does nothing when the file is missing.
        if (System.IO.File.Exists(filePath))
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            XmlNodeList nodes = doc.SelectSingleNode("root_CharacterTmp").ChildNodes;
            string json = string.Empty;
            // Every record's Json child is encrypted and followed by the separator, in file order.
            foreach (XmlElement element in nodes)
            {
                foreach (XmlElement e in element.ChildNodes)
                {
                    if (e.Name == "Json")
                    {
                        string jt = e.InnerText;
                        string epa = EncryptionCode.Encrypt(jt);
                        json += epa + "#######";
                    }
                }
            }
            // Drops the trailing 7-character separator. Create writes a Json element into every
            // record, so each recorded code is uploaded.
            json = json.Remove(json.Length - 7, 7);
            // The whole file's set is sent each time, and UpdateServer replaces the server value
            // with it.
            UpdateServer(json);
        }
    }

    private void AddXml(Person person)
    {
        if (System.IO.File.Exists(filePath))
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            XmlNode root = doc.SelectSingleNode("root_CharacterTmp");
            XmlElement elmNew = doc.CreateElement("CharacterTmp");
            // Index equals the number of existing records, so indices follow append order: 0, 1, 2
            // and so on.
            elmNew.SetAttribute("Index", root.ChildNodes.Count.ToString());
            elmNew.SetAttribute("ObjectID", person.ObjectID);
            elmNew.SetAttribute("ObjectID", person.ObjectID);
            AddNode(person, doc, elmNew);
            root.AppendChild(elmNew);
            doc.AppendChild(root);
            // Saving rewrites the whole file.
            doc.Save(filePath);
        }
    }

    /// <summary>
    /// Renames the record with Index 0 to Index 1000, writes 2 into any JobID child it has, then
    /// saves.
    /// </summary>
    public void UpDateXml()
    {
        if (System.IO.File.Exists(filePath))
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            XmlNodeList nodes = doc.SelectSingleNode("root_CharacterTmp").ChildNodes;
            foreach (XmlElement element in nodes)
            {
                if (element.GetAttribute("Index") == "0")
                {
                    element.SetAttribute("Index", "1000");
                    foreach (XmlElement e in element.ChildNodes)
                    {
                        if (e.Name == "JobID")
                        {
                            e.InnerText = "2";
                        }
                    }
                }
            }
            doc.Save(filePath);
            Debug.Log("UpDateXML OK!");
        }
    }

    /// <summary>
    /// 根据ID查询
    /// </summary>
    /// <param name="objectid"></param>
    public List<Person> QueryObjectID(string objectid)
    {
        // An empty argument falls back to the gameID box, which is how the QueryID button calls
        // this method.
        if (string.IsNullOrEmpty(objectid))
        {
           objectid = transform.Find("gameID").GetComponentInChildren<InputField>().text;
        }
        // A missing file returns null rather than an empty list, so callers check for null.
        if (System.IO.File.Exists(filePath))
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            XmlNodeList nodes = doc.SelectSingleNode("root_CharacterTmp").ChildNodes;
            List<Person> listnp = new List<Person>();
            foreach (XmlElement element in nodes)
            {
                // Matching uses the ObjectID attribute set when the record was written, not the
                // child element.
                if (element.GetAttribute("ObjectID") == objectid)
                {
                    Person person2 = new Person();
                    foreach (XmlElement e in element.ChildNodes)
                    {
                        switch (e.Name)
                        {
                            case "QQAccount":
                                person2.QQAccount = e.InnerText;
                                break;
                            case "QQName":
                                person2.QQName = e.InnerText;
                                break;
                            case "GameName":
                                person2.GameName = e.InnerText;
                                break;
                            case "ObjectID":
                                person2.ObjectID = e.InnerText;
                                break;
                            case "RMB":
                                // int.Parse throws on non-numeric text in RMB, RMBCount, VIPScore,
                                // VIP or Rate, while the card counts fall back to 0.
                                person2.rmb = int.Parse(e.InnerText);
                                break;
                            case "CDK":
                                person2.cdk = e.InnerText;
                                break;
                            case "GoldCard":
                                int.TryParse(e.InnerText, out person2.GoldCard);
                                break;
                            case "GemCard":
                                int.TryParse(e.InnerText, out person2.GemCard);
                                break;
                            case "Time":
                                person2.time = e.InnerText;
                                break;
                            case "log":
                                person2.log = e.InnerText;
                                break;
                            case "Content":
                                person2.content = e.InnerText;
                                break;
                            case "RMBCount":
                                person2.RMBCount = int.Parse(e.InnerText);
                                break;
                            case "VIPScore":
                                person2.vipscore = int.Parse(e.InnerText);
                                break;
                            case "Reward":
                                person2.reward = e.InnerText;
                                break;
                            case "VIP":
                                person2.vip = int.Parse(e.InnerText);
                                break;
                            case "Rate":
                                person2.rate = int.Parse(e.InnerText);
                                break;
                        }
                    }
                    // Records come back in file order; Create sorts them itself.
                    listnp.Add(person2);
                }
            }
            // The tip is shown even when no records match.
            HelloBmob.manager.ShowRollTip("找到" + listnp.Count + "条记录");
            return listnp;
        }
        else
        {
            HelloBmob.manager.ShowRollTip("没有该ID的数据");
            return null;
        }
    }
    /// <summary>
    /// 计算充值积分并刷新VIP等级
    /// </summary>
    /// <param name="person"></param>
    /// <returns></returns>
    private int AddYB(Person person)
    {
        // Total spend is this top-up plus every earlier record for the ID, so the tier and score
        // grow with history. For example, 100 earlier plus 30 now gives 130, a rate of 1.2 and a
        // score count of 79.
        int rmb = person.rmb;
        if (listnp != null)
        {
            rmb += listnp.Sum(t => t.rmb);
        }
        float bonusRate = 1.1f;
        // Each tier includes its lower bound; totals of 0 or less match no branch and keep 1.1.
        if (rmb > 0 && rmb < 100)
        {
            bonusRate = 1.1f;
        }
        else if (rmb >= 100 && rmb < 200)
        {
            bonusRate = 1.2f;
        }
        else if (rmb >= 200 && rmb < 500)
        {
            bonusRate = 1.3f;
        }
        else if (rmb >= 500 && rmb < 1000)
        {
            bonusRate = 1.5f;
        }
        else if (rmb >= 1000 && rmb < 1500)
        {
            bonusRate = 1.7f;
        }
        else if (rmb >= 1500 && rmb < 2000)
        {
            bonusRate = 1.8f;
        }
        else if (rmb >= 2000 && rmb < 2500)
        {
            bonusRate = 1.9f;
        }
        else if (rmb >= 2500 && rmb < 3000)
        {
            bonusRate = 2;
        }
        else if (rmb >= 3000)
        {
            // Above 3000 the rate climbs 0.07 per full 1000, using integer division: 4500 gives
            // 2.07 + 1 × 0.07 = 2.14.
            bonusRate = 2.07f + ((rmb - 3000) / 1000) * (0.07f);
        }
        if (person.GoldCard > 0)
        {
            // Cards are subtracted after the tier is picked, so they lower the score base but not
            // the rate. For example, 30 with one gold card leaves 0 and a score count of 1.
            rmb -= (person.GoldCard * 30);
        }
        if (person.GemCard > 0)
        {
            rmb -= (person.GemCard * 60);
        }

        // The long cast keeps rmb * 5000 from overflowing int. The result is half of rmb * bonusRate,
        // truncated, plus 1. For 30 at 1.1: 16.5 becomes 16, plus 1 gives 17.
        int scorecount = ((int)((rmb) * (long)5000 * bonusRate / 10000f)) + 1;
        // The level uses the summed vipscore of all records, and CalculationVIP writes it straight
        // into person.vip.
        int vipscore = person.vipscore;
        if (listnp != null)
        {
            vipscore += listnp.Sum(t => t.vipscore);
        }
        //更新充值等级
        CalculationVIP(vipscore, ref person.vip);
        return scorecount;
    }

    /// <summary>
    /// Maps a total score to a level; each band includes its lower bound, so 3000 gives 2. Scores
    /// below 100, or at 50000000 and above, give 0.
    /// </summary>
    private void CalculationVIP(int vipscore, ref int vip)
    {
        if (vipscore >= 100 && vipscore < 3000)
        {
            vip = 1;
        }
        else if (vipscore >= 3000 && vipscore < 5000)
        {
            vip = 2;
        }
        else if (vipscore >= 5000 && vipscore < 10000)
        {
            vip = 3;
        }
        else if (vipscore >= 10000 && vipscore < 20000)
        {
            vip = 4;
        }
        else if (vipscore >= 20000 && vipscore < 50000)
        {
            vip = 5;
        }
        else if (vipscore >= 50000 && vipscore < 100000)
        {
            vip = 6;
        }
        else if (vipscore >= 100000 && vipscore < 150000)
        {
            vip = 7;
        }
        else if (vipscore >= 150000 && vipscore < 230000)
        {
            vip = 8;
        }
        else if (vipscore >= 230000 && vipscore < 300000)
        {
            vip = 9;
        }
        else if (vipscore >= 300000 && vipscore < 390000)
        {
            vip = 10;
        }
        else if (vipscore >= 390000 && vipscore < 500000)
        {
            vip = 11;
        }
        else if (vipscore >= 500000 && vipscore < 1000000)
        {
            vip = 12;
        }
        else if (vipscore >= 1000000 && vipscore < 50000000)
        {
            vip = 13;
        }
        else
        {
            vip = 0;
        }
    }

    /// <summary>
    /// Supplies the values Start shows in the form.
    /// </summary>
    private Person npc = new Person();

    /// <summary>
    /// Earlier records for the current ID, set by Create and read by AddYB.
    /// </summary>
    private List<Person> listnp;

    /// <summary>
    /// The record being built; Create replaces it, and CreateXML and AddNode read it.
    /// </summary>
    private Person person = new Person();

    /// <summary>
    /// Logs in as the fixed operator account, sets its notice field to "A" and saves it. The update
    /// is attempted only after a successful login, and each failure shows its message.
    /// </summary>
    private void UpdateCDK()
    {
        BmobUnity bmob = GameObject.Find("GameObjectBU").transform.Find("GameObjectCDK").GetComponent<BmobUnity>(); ;
        bmob.Login<MyBmobUser>("redeem_operator", "YOUR_PASSWORD",
          (resp, exception) =>
          {
              if (exception != null)
              {
                  HelloBmob.manager.ShowTip("查询失败, 失败原因为： " + exception.Message, false);
                  return;
              }
              resp.notice = "A";
              bmob.UpdateUser(resp.objectId, resp, resp.sessionToken,
                  (updateResp, updateException) =>
                  {
                      if (updateException != null)
                      {
                          HelloBmob.manager.ShowTip("保存失败, 失败原因为： " + updateException.Message, false);
                          return;
                      }
                      HelloBmob.manager.ShowTip("保存完毕", true);
                  });
          });
    }

    /// <summary>
    /// Encrypts each row's Reward JSON, joins the results with the separator between entries only,
    /// copies the joined string to the clipboard and uploads it. An empty list returns before any
    /// of this happens.
    /// </summary>
    public void CreateCDK(List<List<string>> cdklist)
    {
        Debug.Log(cdklist.Count);
        if (cdklist.Count < 1)
        {
             return;
        }
        string json = string.Empty;
        string qqlist = string.Empty;
        for (int i = 0; i < cdklist.Count; i++)
        {
            Reward reward = new Reward();
            reward.rewardid = cdklist[i][0];
            reward.objectid = cdklist[i][1];
            reward.itemid = cdklist[i][2];
            reward.rewardcount = cdklist[i][3];
            // For rows with count -1 and an ID longer than five characters, appends the text
            // between the item string's first '-' and the next '+', then the ID. For the first row
            // above, that text is 1.
            if (reward.rewardcount == "-1" && reward.objectid.Length > 5)
            {
                qqlist += reward.itemid.Split(new char[] { '-' })[1].Split(new char[] { '+' })[0] + reward.objectid+"+\n";
            }
            reward.endtime = cdklist[i][4];
            string rlist = JsonUtility.ToJson(reward);
            string epJson = EncryptionCode.Encrypt(rlist);
            json += epJson;
            if ((i + 1) < cdklist.Count)
            {
                json += "#######";
            }
        }
        // TextEditor is used here to place the joined string on the system clipboard.
        TextEditor textEditor = new TextEditor();
        textEditor.text = json;
        textEditor.SelectAll(); 
        textEditor.Copy();
        UpdateServer(json);
    }
    private void UpdateServer(string json = null)
    {
        BmobQuery mBmobQuery = new BmobQuery();
        mBmobQuery.WhereEqualTo("username", "redeem_operator");
        BmobUnity bmob = GameObject.Find("GameObjectBU").transform.Find("GameObjectCDK").GetComponent<BmobUnity>(); ;
        // Logs in as the operator account and, on success, writes the given string (null by
        // default) into that user's reward field and saves it with the session token. Login and
        // update failures report codes 3 and 4.
        bmob.Login<MyBmobUser>("redeem_operator", "YOUR_PASSWORD",
          (resp, exception) =>
          {
              if (exception != null)
              {
                  HelloBmob.manager.QuestionLog(3, "连接超时请重新尝试3");
                  return;
              }
              resp.reward = json;
              bmob.UpdateUser(resp.objectId, resp, resp.sessionToken, (updateResp, updateException) =>
              {
                  if (updateException != null)
                  {
                      HelloBmob.manager.QuestionLog(4, "连接超时请重新尝试4");
                      return;
                  }
                  HelloBmob.manager.ShowTip("生成CDK成功", false);
              });
          });
    }

}
