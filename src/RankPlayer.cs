/// <summary>
/// Ranking snapshot of a Player: the constructor copies id, nickname, the three scores, ce, level,
/// art string and icon index field by field, so later changes to the player do not reach it.
/// </summary>
public class RankPlayer
{
    public string id;
    public string nickname;
    public string artstr;
    public float pvpScore;
    public float answerScore;
    public float endlessScore;
    public float ce;
    public float level;

    public int iconpath;
    public RankPlayer(Player player)
    {
        id = player.id;
        nickname = player.nickName;
        pvpScore = player.pvpScore;
        answerScore = player.answerScore;
        endlessScore = player.endlessScore;
        ce = player.ce;
        level = player.level;
        artstr = player.artstr;
        iconpath = player.iconpath;
    }
}
