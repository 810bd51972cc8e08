using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the host's scenes in a fresh save folder; the game's static state starts empty, as at a first start.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Scenes.Setup(folder);
        HelloBmob.manager = null;
        HelloBmob.mbu = null;
        HelloBmob.notice = null;
        UIManager.manager = null;
        StartBattle.player = null;
        EngineLoop.exceptions.Clear();
        Time.timeScale = 1;
        Application.platform = RuntimePlatform.Android;
    }

    /// <summary>Loads a scene and plays it for a while (its scripts start and its first coroutines run).</summary>
    protected void Load(string scene, float seconds = 1)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Run(seconds);
    }

    protected static GameObject At(string path)
    {
        string rest;
        return Program.Resolve(path, out rest);
    }

    protected static void Click(string path)
    {
        Program.Click(At(path));
        EngineLoop.Frame();
    }

    protected static string TextAt(string path)
    {
        return At(path).GetComponent<Text>().text;
    }

    /// <summary>The texts of the dialogs that ShowTip opened and that are still there, oldest first.</summary>
    protected static string[] Tips()
    {
        var canvas = GameObject.Find("Canvas").transform;
        return Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.name == "Dialog(Clone)" && t.gameObject.activeSelf)
            .Select(t => t.Find("Image/Text").GetComponent<Text>().text).ToArray();
    }

    public void Dispose()
    {
        SceneManager.LoadScene("Loading");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}
