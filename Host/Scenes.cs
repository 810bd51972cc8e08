// The host's part of Unity: the two scenes the game has, built as the scene files would hold them, with the game's
// components attached where its code looks them up and their inspector values set.
using System.IO;
using cn.bmob.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The address of the time stand-in, which every GetNetTime asks.</summary>
    public static string timeUrl;

    /// <summary>Points the saves and the Bmob stand-in at a folder, starts the time stand-in and registers the scenes.</summary>
    public static void Setup(string saveFolder)
    {
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        BmobServer.dataFile = Path.Combine(Application.persistentDataPath, "bmob.json");
        if (timeUrl == null) timeUrl = TimeServer.Start();
        SceneManager.Register("Loading", BuildLoading);
        SceneManager.Register("Main", BuildMain);
    }

    private static void BuildLoading()
    {
        var canvas = Root("Canvas");
        canvas.AddComponent<Loading>().enabled = false;
        canvas.AddComponent<BmobUnity>();
        canvas.AddComponent<HelloBmob>();
        canvas.AddComponent<FindAccount>().input = canvas.transform.Find("FindAccount/InputField").GetComponent<InputField>();
        var camera = Camera();
        canvas.SetActive(true);
        camera.SetActive(true);
    }

    private static void BuildMain()
    {
        var canvas = Root("Canvas");
        var t = canvas.transform;
        canvas.AddComponent<UIManager>();
        canvas.AddComponent<QuestionTip>();
        canvas.AddComponent<GoldFinger>();
        t.Find("Article").gameObject.AddComponent<Knapsack>();
        t.Find("Shop").gameObject.AddComponent<Shop>();
        // The sub-type buttons that Shop.SelectType fills, as many as its longest list.
        for (int i = 0; i < 4; i++) t.Find("Shop/Type").GetChild(i).GetComponent<Button>();
        t.Find("TopPanel/SettingPanel").gameObject.AddComponent<Setting>();
        t.Find("TopPanel/RankingPanel").gameObject.AddComponent<Ranking>();
        t.Find("Fight").gameObject.AddComponent<StartBattle>();
        t.Find("Other").gameObject.AddComponent<Other>();
        t.Find("Fixed").gameObject.AddComponent<Fixed>();
        t.Find("Role/Achievement").gameObject.AddComponent<Achievement>();
        t.Find("BOSS").gameObject.AddComponent<BOSS>();
        t.Find("Role/Icon").gameObject.AddComponent<ChangeIcon>();
        t.Find("UpFunction").gameObject.AddComponent<StartUpDown>();
        t.Find("Tasks").gameObject.AddComponent<Tasks>();
        t.Find("CCDK").gameObject.AddComponent<CCDK>();
        // The fields that a user fills before the code first reads them.
        foreach (var field in new[] { "CCDK/goldVip", "CCDK/gemVip", "CCDK/ShowCDK", "CCDK/Log", "CCDK/rmbRate", "GoldFinger/InputField" })
        {
            t.Find(field).GetComponent<InputField>();
        }
        t.Find("Download").gameObject.AddComponent<Download>();
        var chat = t.Find("Chat").gameObject.AddComponent<TTest>();
        chat.username = "我";
        chat.chatInput = t.Find("Chat/InputField").GetComponent<InputField>();
        chat.chatText = t.Find("Chat/Scroll View/Viewport/Content/Text").GetComponent<Text>();
        chat.scrollRect = t.Find("Chat/Scroll View").GetComponent<ScrollRect>();
        t.GetComponent<CanvasScaler>();

        var bu = Root("GameObjectBU");
        bu.AddComponent<BmobUnity>();
        bu.AddComponent<HelloBmob>().mainUI = true;
        bu.transform.Find("GameObjectCDK").gameObject.AddComponent<BmobUnity>();
        var camera = Camera();
        canvas.SetActive(true);
        bu.SetActive(true);
        camera.SetActive(true);
    }

    /// <summary>A root object that stays inactive until the scene is complete, so every Awake sees the whole scene.</summary>
    private static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static GameObject Camera()
    {
        var camera = Root("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<GetNetTime>().timeUrl = timeUrl;
        return camera;
    }
}
