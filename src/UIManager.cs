// SKELETON: replaced by the issue-4 work.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager manager;
    public Transform tran;
    public Knapsack knapsack;
    public Ranking ranklist;
    public ItemState itemstate;
    public LoadConfig Loadconfig;

    public Item GetItem(string key, int mode = -1) { throw new System.NotImplementedException(); }
    public Item GetBagItem(string nick) { throw new System.NotImplementedException(); }
    public string GetID() { throw new System.NotImplementedException(); }
    public void SaveGame(bool cloud, bool tip) { throw new System.NotImplementedException(); }
    public void UpdateTopUI(bool a, bool b) { throw new System.NotImplementedException(); }
    public void UpdatePlayerInformation(bool a) { throw new System.NotImplementedException(); }
    public void UseText(Text t, string s) { throw new System.NotImplementedException(); }
    public void UseText(string path, string s) { throw new System.NotImplementedException(); }
    public void UseText(Transform t, string s) { throw new System.NotImplementedException(); }
}

public class LoadConfig
{
    public Dictionary<string, Item> library = new Dictionary<string, Item>();
    public Dictionary<string, LevelUp> levelup = new Dictionary<string, LevelUp>();
}
