/*
 * Wires the settings panel buttons and puts the risky ones behind a second click. LogUGUI stores
 * the name of the selected UI object in lastClickedName. Save, load and exit run only when the
 * same button is clicked again with no other logged click in between. Sign, Help and ClearAll also
 * log their name, which cancels a pending confirmation. ClearAll asks for a typed phrase in a
 * shared dialog before it wipes local data and reloads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Setting : MonoBehaviour {

    /// <summary>
    /// 上一次点击的按钮名
    /// </summary>
    private string lastClickedName;

    /// <summary>
    /// Must run once to attach the listeners, and it ends by hiding the panel, so the panel starts
    /// closed.
    /// </summary>
    public void Init() {
        transform.Find("Sign").GetComponent<Button>().onClick.AddListener(Sign);

        //  帮助
        transform.Find("Help").GetComponent<Button>().onClick.AddListener(Help);

        //  退出游戏
        transform.Find("Exit").GetComponent<Button>().onClick.AddListener(() => {
            Exit(false);
        });

        //  清号重来
        transform.Find("ClearAll").GetComponent<Button>().onClick.AddListener(ClearAll);

        //  存档
        transform.Find("Cloud").GetComponent<Button>().onClick.AddListener(() => {
            bool isTrue = false;
            // A first click only records the button name and shows a tip, and a second click on
            // the same button saves through SaveGame(true, true).
            if (!string.IsNullOrEmpty(lastClickedName) && lastClickedName == EventSystem.current.currentSelectedGameObject.name) {
                isTrue = true;
            }
            if (isTrue) {
                // Clearing the name makes the next save need two clicks again.
                lastClickedName = string.Empty;
                UIManager.manager.SaveGame(true, true);
            } else {
                LogUGUI();
                HelloBmob.manager.ShowTip("为防止失误操作请关闭此窗口再次点击\n测试期间每个人每周可以存档20次", false);
            }
        });

        //  读档
        transform.Find("ReadCloud").GetComponent<Button>().onClick.AddListener(() => {
            bool isTrue = false;
            // Loading also skips the confirmation when HelloBmob.manager.TEST() returns true.
            if (HelloBmob.manager.TEST()) {
                isTrue = true;
            }
            if (!string.IsNullOrEmpty(lastClickedName) && lastClickedName == EventSystem.current.currentSelectedGameObject.name) {
                isTrue = true;
            }
            if (isTrue) {
                lastClickedName = string.Empty;
                HelloBmob.manager.ReadGame();
            } else {
                LogUGUI();
                HelloBmob.manager.ShowTip("为防止失误操作请关闭此窗口再次点击\n每个人可以读档3次", false);
            }
        });
        gameObject.SetActive(false);
    }

    private void Sign() {
        LogUGUI();
        HelloBmob.manager.CheckVersion(true, true);
    }

    private void Help() {
        LogUGUI();
        UIManager.manager.tran.Find("TopPanel/HelpPanel").gameObject.SetActive(true);
    }

    public void Exit(bool sure) {
        // Passing true quits at once, while false needs the same double click as saving.
        bool isTrue = sure;
        if (!string.IsNullOrEmpty(lastClickedName) && lastClickedName == EventSystem.current.currentSelectedGameObject.name) {
            isTrue = true;
        }
        if (isTrue) {
            HelloBmob.manager.ShowTip("正在退出游戏请稍候", true);
            // SaveGame runs before Application.Quit, so the save is started before the game
            // closes.
            UIManager.manager.SaveGame(false, false);
            Application.Quit();
        } else {
            LogUGUI();
            HelloBmob.manager.ShowTip("离线期间可以恢复精力，使用精力可以扫荡关卡，从而获取更高的收益，如需离线请关闭此窗口再次点击", false);
        }
    }

    public void ClearAll() {
        LogUGUI();
        UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(true);
        UIManager.manager.tran.Find("TopPanel/BGClick/Title").GetComponent<Text>().text = "清号重来";
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField/Placeholder").GetComponent<Text>().text = "请输入“我要清号”";
        var btn = UIManager.manager.tran.Find("TopPanel/BGClick/Sure").GetComponent<Button>();
        btn.GetComponentInChildren<Text>().text = "确认清号";
        // The BGClick dialog is shared, so earlier Sure listeners are removed before this one is
        // added.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => {
            string str = UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text;
            if (string.IsNullOrEmpty(str)) {
                HelloBmob.manager.ShowTip("再考虑一下吧", false);
                return;
            }
            // Only an exact match of the phrase named in the placeholder clears the account, and
            // any other input shows a tip.
            if (str == "我要清号") {
                //  删除玩家存档
                PlayerPrefs.DeleteKey("PlayerInformation");
                PlayerPrefs.DeleteKey("equipmentList");
                PlayerPrefs.DeleteKey("itemList");
                // DeleteAll removes every PlayerPrefs key, then mbu is cleared and the Loading
                // scene starts again.
                PlayerPrefs.DeleteAll();
                HelloBmob.mbu = null;
                SceneManager.LoadSceneAsync("Loading");
            } else {
                HelloBmob.manager.ShowTip("为防止错误操作\n需要填写“我要清号”这四个字", false);
            }
        });
    }

    private void LogUGUI() {
        // It is called from inside click handlers, where the selected object is the button just
        // pressed.
        lastClickedName = EventSystem.current.currentSelectedGameObject.name;
    }
}
