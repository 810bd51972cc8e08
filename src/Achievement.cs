/*
 * Holds achievement data (a flag, level, titles, score, condition and a nested string list), hides
 * its own GameObject on Init, and answers every ShowAchievement request with the same tip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public  class Achievement : MonoBehaviour
{
    public bool appease;

    public int level =1;

    public List<string> title=new List<string>();

    public int score =1;

    public string condition = string.Empty;

    List<List<List<string>>> menulist = new List<List<List<string>>>
    {
        new List<List<string>>
        {
            new List<string>()
        }
    };

public void Init()
    {
        base.gameObject.SetActive(false);
    }

    public void ShowAchievement(int id)
    {

        // The id is not read; each call shows the "under development" tip.
        HelloBmob.manager.ShowTip("正在开发中", false);

    }
}
