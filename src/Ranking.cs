/*
 * Shows one page of a leaderboard built from an encrypted rank text. Open decrypts the text into
 * rankText and draws page 1. The page buttons wired in Start then call Page, which reparses
 * rankText on each call, takes the block for ranktype, turns its JSON records into RankPlayer
 * objects and fills the twelve RankItem slots under Ranklist. The five board buttons ask
 * HelloBmob.manager for another board rather than changing rankText themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Ranking : MonoBehaviour {
    /// <summary>
    /// Page number, kept between 1 and 9 by Page; pages 1 to 8 hold 12 ranks each and page 9 holds
    /// four more, reaching rank 100.
    /// </summary>
    public int currentPage;
    /// <summary>
    /// Picks both the block of rankText that is shown and the RankPlayer field that fills the Grade
    /// column.
    /// </summary>
    public RankType ranktype;
    private string rankText;

    /// <summary>
    /// Up, Down, First and Last pass codes 1 to 4 to Page, and the five Rank buttons request a
    /// board by its RankType.
    /// </summary>
    private void Start() {
        transform.Find("Up").GetComponent<Button>().onClick.AddListener(() => {
            Page(1);
        });
        transform.Find("Down").GetComponent<Button>().onClick.AddListener(() => {
            Page(2);
        });
        transform.Find("First").GetComponent<Button>().onClick.AddListener(() => {
            Page(3);
        });
        transform.Find("Last").GetComponent<Button>().onClick.AddListener(() => {
            Page(4);
        });
        transform.Find("Rank1").GetComponent<Button>().onClick.AddListener(() => {
            HelloBmob.manager.GetRank(RankType.RankLevel, false);
        });
        transform.Find("Rank2").GetComponent<Button>().onClick.AddListener(() => {
            HelloBmob.manager.GetRank(RankType.RankCe, false);
        });
        transform.Find("Rank3").GetComponent<Button>().onClick.AddListener(() => {
            HelloBmob.manager.GetRank(RankType.RankAnswer, false);
        });
        transform.Find("Rank4").GetComponent<Button>().onClick.AddListener(() => {
            HelloBmob.manager.GetRank(RankType.RankPVP, false);
        });
        transform.Find("Rank5").GetComponent<Button>().onClick.AddListener(() => {
            HelloBmob.manager.GetRank(RankType.RankEndless, false);
        });
    }

    /// <summary>
    /// Rebuilds the visible page from rankText, so it depends on Open having stored that text
    /// first.
    /// </summary>
    private void Page(int pagetype) {
        switch (pagetype) {
            case 1:
                currentPage--;
                break;
            case 2:
                currentPage++;
                break;
            case 3:
                currentPage = 1;
                break;
            case 4:
                currentPage = 9;
                break;
        }
        // With the clamp, Up on page 1 and Down on page 9 leave the page as it was.
        currentPage = Mathf.Clamp(currentPage, 1, 9);
        // For example, page 2 gives start 12 and end 24, so ranks 13 to 24 are shown.
        int start = (currentPage - 1) * 12;
        int end = start + 12;
        // The last page shows only four rows: page 9 gives start 96 and end 100, so ranks 97 to
        // 100 are shown.
        if (currentPage >= 9 || end > 199) {
            end = start + 4;
        }
        int m = 0;
        if (start < 0) {
            start = 0;
        }
        string score = string.Empty;
        // rankText holds one block per board, split by the seven-hash marker, in RankLevel,
        // RankCe, RankAnswer, RankPVP, RankEndless order.
        string[] blocks = System.Text.RegularExpressions.Regex.Split(rankText, "#######", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        string block = string.Empty;
        int blockIndex = 0;
        // A ranktype outside these five cases leaves block empty, so no players are parsed and
        // every slot is hidden.
        switch (ranktype) {
            case RankType.RankLevel:
                blockIndex = 0;
                block = blocks[blockIndex];
                break;
            case RankType.RankCe:
                blockIndex = 1;
                block = blocks[blockIndex];
                break;
            case RankType.RankAnswer:
                blockIndex = 2;
                block = blocks[blockIndex];
                break;
            case RankType.RankPVP:
                blockIndex = 3;
                block = blocks[blockIndex];
                break;
            case RankType.RankEndless:
                blockIndex = 4;
                block = blocks[blockIndex];
                break;
        }
        List<RankPlayer> players = new List<RankPlayer>();
        // Players within a block are split on the "PPP" after each record; pieces of 20 characters
        // or fewer are treated as empty and skipped.
        string[] records = System.Text.RegularExpressions.Regex.Split(block, "(?<=})PPP", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        foreach (string record in records) {
            if (record.Length > 20) {
                players.Add(JsonUtility.FromJson(record, typeof(RankPlayer)) as RankPlayer);
            }
        }
        List<string> shownNames = new List<string>();
        // m counts slots from 1 to 12, while i is the zero-based rank index into players.
        for (int i = start; i < end; i++) {
            m++;
            if (i < players.Count) {
                RankPlayer rp = players[i];
                // A record that parses to null is shown with the defaults of a RankPlayer built
                // from a new Player.
                if (rp == null) {
                    rp = new RankPlayer(new Player());
                }
                switch (ranktype) {
                    case RankType.RankLevel:
                        score = rp.level.ToString();
                        break;
                    case RankType.RankCe:
                        score = rp.ce.ToString();
                        break;
                    case RankType.RankAnswer:
                        score = rp.answerScore.ToString();
                        break;
                    case RankType.RankPVP:
                        score = rp.pvpScore.ToString();
                        break;
                    case RankType.RankEndless:
                        score = rp.endlessScore.ToString();
                        break;
                }
                Button btn = transform.Find("Ranklist/RankItem" + m).GetComponent<Button>();
                // Slot buttons are reused across pages, so old listeners are removed before the
                // copy action is attached; rp is declared inside the loop, so each closure keeps
                // its own player.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => {
                    HelloBmob.manager.Copy(rp.id);
                });
                // The shown rank is i + 1, so the first record appears as 1.
                transform.Find("Ranklist/RankItem" + m + "/Level").GetComponent<Text>().text = (i + 1).ToString();
                // Icon numbers of 200 and above load from the Girl folder and lower ones from Boy;
                // a missing sprite falls back to ps/icon.
                Sprite icon = Resources.Load<Sprite>((rp.iconpath >= 200 ? "icon/Girl/" : "icon/Boy/") + rp.iconpath);
                if (icon == null) {
                    icon = Resources.Load<Sprite>("ps/icon");
                }
                transform.Find("Ranklist/RankItem" + m + "/Icon").GetComponent<Image>().sprite = icon;
                // A name already shown on this page is cut to three characters when longer than
                // four and then tagged with its index, so a second "Player" at index 5 becomes
                // "Pla[5]". The change is made on a freshly parsed object and does not carry over
                // to the next call.
                if (shownNames.Contains(rp.nickname)) {
                    if (rp.nickname.Length > 4) {
                        rp.nickname = rp.nickname.Substring(0, 3);
                    }
                    rp.nickname += "[" + i + "]";
                }
                shownNames.Add(rp.nickname);
                transform.Find("Ranklist/RankItem" + m + "/Name").GetComponent<Text>().text = rp.nickname;
                transform.Find("Ranklist/RankItem" + m + "/Art").GetComponent<Text>().text = rp.artstr;
                // Scores are parsed as floats and truncated, so "12.9" shows as 12.
                transform.Find("Ranklist/RankItem" + m + "/Grade").GetComponent<Text>().text = ((int)float.Parse(score)).ToString();
                transform.Find("Ranklist/RankItem" + m).gameObject.SetActive(true);
            } else {
                // A rank past the end of the list hides its slot.
                Transform t = transform.Find("Ranklist/RankItem" + m);
                if (t != null) {
                    t.gameObject.SetActive(false);
                }
            }
        }
        // Only the short last page reaches this loop: with end at 100, slots 5 to 12 are hidden.
        if (end % 12 != 0) {
            for (int i = end; i < 12 + start; i++) {
                m++;
                transform.Find("Ranklist/RankItem" + m).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Takes the encrypted text that holds every board; the page buttons only turn pages of what it
    /// stores.
    /// </summary>
    public void Open(string str) {
        gameObject.SetActive(true);
        // The decrypted text is kept in rankText so later page turns can reparse it without a new
        // download.
        rankText = EncryptionCode.DecryptionRank(str);
        // Opening a board, or switching to another, starts on its first page.
        Page(3);
    }
}
