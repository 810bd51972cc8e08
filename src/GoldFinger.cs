/*
 * A test-only cheat panel: unless the test check passes it removes itself, otherwise it binds
 * seventeen buttons under "GoldFinger/GameObject" by child index to actions that wipe or save
 * data, snapshot and restore the player as JSON in PlayerPrefs, grant currency or items, unlock
 * hearts and skills, and reset dungeons. G toggles the panel; Space pauses or resumes time and
 * opens a stat editor that copies the player's numbers into input fields and writes them back on
 * confirm. Several actions take their argument from the shared "GoldFinger/InputField" text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GoldFinger : MonoBehaviour
{
    /// <summary>
    /// Set once in Start; the button actions read StartBattle.player directly instead.
    /// </summary>
    public Player player;

    private void Start()
    {

        // Destroy(this) removes only this component, not its GameObject or the panel.
        if (!HelloBmob.manager.TEST()) { UnityEngine.Object.Destroy(this); }
        // The slider drives the panel background's alpha through ChangeAlpha.
        Slider slider = transform.Find("GoldFinger/Slider").GetComponent<Slider>();
        slider.onValueChanged.AddListener(ChangeAlpha);
        // The panel starts hidden; the G key shows it.
        transform.Find("GoldFinger").gameObject.SetActive(false);
        player = StartBattle.player;
        // Buttons are addressed by child position, so reordering children in the hierarchy changes
        // which action each one runs.
        transform.Find("GoldFinger/GameObject").GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Child 0 removes only the saved "PlayerInformation" key; the player in memory is
            // untouched.
            PlayerPrefs.DeleteKey("PlayerInformation");
        });

        transform.Find("GoldFinger/GameObject").GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Child 1 empties both lists of the first Knapsack found in the scene, without saving.
            UnityEngine.Object.FindObjectOfType<Knapsack>().itemList.Clear();
            UnityEngine.Object.FindObjectOfType<Knapsack>().equipmentList.Clear();
        });

        transform.Find("GoldFinger/GameObject").GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            UIManager.manager.SaveGame(false, true);
        });

        transform.Find("GoldFinger/GameObject").GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Child 3 stores the current player as JSON under "P2", which child 7 reads back.
            string json = JsonUtility.ToJson(StartBattle.player);
            PlayerPrefs.SetString("P2", json);
        });
        transform.Find("GoldFinger/GameObject").GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Child 4 grants 25,000,000 YB.
            StartBattle.player.AddYB(25000000);
            Debug.Log("log");
        });
        transform.Find("GoldFinger/GameObject").GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Child 5 replaces the StartBattle.player reference with an object built from "P1";
            // this class never writes that key.
            StartBattle.player = JsonUtility.FromJson(PlayerPrefs.GetString("P1"), typeof(Player)) as Player;
        });

        transform.Find("GoldFinger/GameObject").GetChild(6).GetComponent<Button>().onClick.AddListener(() =>
        {
            UIManager.manager.UpdateTopUI(true, true);
        });

        transform.Find("GoldFinger/GameObject").GetChild(7).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartBattle.player = JsonUtility.FromJson(PlayerPrefs.GetString("P2"), typeof(Player)) as Player;
        });
        transform.Find("GoldFinger/GameObject").GetChild(8).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Child 8 removes every PlayerPrefs key, including the "P2" snapshot and
            // "PlayerInformation".
            PlayerPrefs.DeleteAll();

        });
        transform.Find("GoldFinger/GameObject").GetChild(9).GetComponent<Button>().onClick.AddListener(() =>
        {

            // Child 9 logs the decrypted form of the input field text.
            Debug.Log(EncryptionCode.Decrypt(UIManager.manager.tran.Find("GoldFinger/InputField").GetComponent<InputField>().text));
        });

        transform.Find("GoldFinger/GameObject").GetChild(10).GetComponent<Button>().onClick.AddListener(() =>
        {
            Increment increment = new Increment();

            increment.ChangeArt(2);
        });

        transform.Find("GoldFinger/GameObject").GetChild(11).GetComponent<Button>().onClick.AddListener(() =>
        {

            // Child 11 marks all eight hearts as in use.
            StartBattle.player.heart1.use = true;
            StartBattle.player.heart2.use = true;
            StartBattle.player.heart3.use = true;
            StartBattle.player.heart4.use = true;
            StartBattle.player.heart5.use = true;
            StartBattle.player.heart6.use = true;
            StartBattle.player.heart7.use = true;
            StartBattle.player.heart8.use = true;

        });
        transform.Find("GoldFinger/GameObject").GetChild(12).GetComponent<Button>().onClick.AddListener(() =>
        {

            // Child 12 unlocks the four skills of the first heart only.
            StartBattle.player.heart1.skill1.use = true;
            StartBattle.player.heart1.skill2.use = true;
            StartBattle.player.heart1.skill3.use = true;
            StartBattle.player.heart1.skill4.use = true;
        });


        transform.Find("GoldFinger/GameObject").GetChild(13).GetComponent<Button>().onClick.AddListener(() =>
        {

            // Child 13 encrypts the input plus "PS" and copies 21 characters starting at index 3;
            // an encrypted result shorter than 24 characters makes Substring throw.
            string s = EncryptionCode.Encrypt(UIManager.manager.tran.Find("GoldFinger/InputField").GetComponent<InputField>().text + "PS").Substring(3, 21);
            HelloBmob.manager.Copy(s);

        });

        transform.Find("GoldFinger/GameObject").GetChild(14).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Child 14 runs the copy, boss and secret resets in that order.
            StartBattle.player.ResetCopy();
            StartBattle.player.ResetBoss();
            StartBattle.player.ResetSecret();

        });

        transform.Find("GoldFinger/GameObject").GetChild(15).GetComponent<Button>().onClick.AddListener(() =>
        {

            // Child 15 adds one of the item whose id is typed in the input field.
            AddAnyProp(UIManager.manager.tran.Find("GoldFinger/InputField").GetComponent<InputField>().text);

        });

        transform.Find("GoldFinger/GameObject").GetChild(16).GetComponent<Button>().onClick.AddListener(() =>
        {

            QueryProp();

        });

    }

    /// <summary>
    /// Finds buy-log entries whose getarticle contains the input text and logs each one's position
    /// in the player's full bl list; an empty input matches every entry.
    /// </summary>
    void QueryProp()
    {
        string input = UIManager.manager.tran.Find("GoldFinger/InputField").GetComponent<InputField>().text;
        List<BuyLog> list =StartBattle.player.bl.FindAll(t => t.getarticle.Contains(input));
        for(int i=0;i<list.Count;i++)
        {
            Debug.Log(StartBattle.player.bl.IndexOf(list[i]));
        }


    }
    void Update()
    {
        // G toggles the panel and always hides the stat editor (Image2), so the editor only
        // appears through Space.
        if (Input.GetKeyDown(KeyCode.G))
        {
            GameObject panel = transform.Find("GoldFinger").gameObject;
            panel.SetActive(!panel.activeSelf);
            transform.Find("GoldFinger/Image2").gameObject.SetActive(false);
        }


        // Each press calls Open, which also flips the time scale.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Open();
        }
    }




    /// <summary>
    /// Image.color returns a struct copy, so alpha is set on the copy and the whole color assigned
    /// back.
    /// </summary>
    private void ChangeAlpha(float alpha)
    {
        Image image = transform.Find("GoldFinger").GetComponent<Image>();
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    void AddGems()
    {
        // Takes every library item whose nickname contains "三级", passes the list by reference
        // through DepthClone.Clone, then adds ten of each entry to the knapsack with true.
        List<Item> gems=UIManager.manager.Loadconfig.library.Values.ToList();
        gems = gems.FindAll(t => t.nickName.Contains("三级")).ToList();
        DepthClone.Clone(ref gems);
        for(int i = 0; i < gems.Count; i++)
        {
            Item item = gems[i];
            UIManager.manager.knapsack.AddItem(item, true, 10);
            
        }

    }

    /// <summary>
    /// Runs ten times, parsing the input field on each pass; -1 becomes 5, and text that is not an
    /// integer makes int.Parse throw. level and god are passed through unchanged.
    /// </summary>
    void AddEquipment(float level,int type,bool god)
    {
    for (int i = 0; i < 10; i++)
    {
            int a = int.Parse(UIManager.manager.tran.Find("GoldFinger/InputField").GetComponent<InputField>().text);
            if (a == -1)
            {
                a = 5;

             }
            UIManager.manager.knapsack.AddEquipment(level, a, god);
        }
    
    }

    void AddAnyProp(string id)
    {
        // "\r\n" is removed before a lone "\n", so pasted ids with trailing line breaks of either
        // style still match.
        id=id.Replace("\r\n", string.Empty).Replace("\n", string.Empty);
        Item item = UIManager.manager.GetItem(id, 1);
        string message=string.Empty;
        // A null from GetItem means no item has that id, and only the message is produced.
        if (item == null)
        {
              message = "指定物品不存在";

        }
        else
        {
        
          UIManager.manager.knapsack.AddItem(item, true, 1);
        message = "得到" + item.nickName;

        }
        // Both outcomes are logged through HelloBmob.
        HelloBmob.manager.Log(message);


    }

    void Open()
    {
        // Toggles pause: 1 becomes 0, any other value becomes 1.
        Time.timeScale = Time.timeScale == 1 ? 0 : 1;
        Transform editor= UIManager.manager.tran.Find("GoldFinger/Image2");
        // The panel and editor are shown whether this press paused or resumed time.
        UIManager.manager.tran.Find("GoldFinger").gameObject.SetActive(true);
        editor.gameObject.SetActive(true);

        editor.Find("TestInput (1)/Text").GetComponent<Text>().text = "攻击";
        InputField input1 = editor.Find("TestInput (1)/InputField").GetComponent<InputField>();
        // Each of the seven rows gets a label and the current value truncated to int, so an attack
        // of 123.7 shows as 123.
        input1.text = ((int)StartBattle.player.attack).ToString();



        editor.Find("TestInput (2)/Text").GetComponent<Text>().text = "防御";
        InputField input2 = editor.Find("TestInput (2)/InputField").GetComponent<InputField>();
        input2.text = ((int)StartBattle.player.defence).ToString();


        editor.Find("TestInput (3)/Text").GetComponent<Text>().text = "HP";
        InputField input3 = editor.Find("TestInput (3)/InputField").GetComponent<InputField>();
        input3.text = ((int)StartBattle.player.hp).ToString();

        editor.Find("TestInput (4)/Text").GetComponent<Text>().text = "MaxHP";
        InputField input4 = editor.Find("TestInput (4)/InputField").GetComponent<InputField>();
        input4.text = ((int)StartBattle.player.maxHp).ToString();

        editor.Find("TestInput (5)/Text").GetComponent<Text>().text = "精力";
        InputField input5 = editor.Find("TestInput (5)/InputField").GetComponent<InputField>();
        input5.text = ((int)StartBattle.player.energy).ToString();

        editor.Find("TestInput (6)/Text").GetComponent<Text>().text = "等级";
        InputField input6 = editor.Find("TestInput (6)/InputField").GetComponent<InputField>();
        input6.text = ((int)StartBattle.player.level).ToString();

        editor.Find("TestInput (7)/Text").GetComponent<Text>().text = "经验";
        InputField input7 = editor.Find("TestInput (7)/InputField").GetComponent<InputField>();
        input7.text = ((int)StartBattle.player.exp).ToString();

        Button button = editor.Find("Button").GetComponent<Button>();
        // Cleared first so repeated Space presses do not stack extra handlers that would each
        // write the stats.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()=> {

            // Fields are written in order; float.Parse throws on blank or non-numeric text,
            // leaving the fields before it already changed.
            StartBattle.player.attack =float.Parse(input1.text) ;
            StartBattle.player.defence = float.Parse(input2.text);
            StartBattle.player.hp = float.Parse(input3.text);
            StartBattle.player.maxHp = float.Parse(input4.text);
            StartBattle.player.energy = float.Parse(input5.text);
            StartBattle.player.level = float.Parse(input6.text);
            StartBattle.player.exp = float.Parse(input7.text);
            // Only the panel is hidden; the time scale keeps whatever Open set.
            UIManager.manager.tran.Find("GoldFinger").gameObject.SetActive(false);

        });

    }

}
