// 战斗面板组件StartBattle，保存当前玩家。
using UnityEngine;

/// <summary>
/// 战斗面板（Canvas/Fight），保存当前玩家；战斗本身不在这里。
/// </summary>
public class StartBattle : MonoBehaviour
{
    /// <summary>
    /// Static, so every StartBattle shares one player; both methods below need it set first.
    /// </summary>
    public static Player player;

    /// <summary>
    /// 转职后rb改变，按新的转数重新计算装备和属性加成。
    /// </summary>
    public void SetEquipmentLV()
    {
        player.CalculateBaseAttribute();
    }

    /// <summary>
    /// 显示当前开放的战斗速度倍数。
    /// </summary>
    public void SetFightSpeed()
    {
        // With fightspeed 2 this writes 战斗速度:2倍 into this panel's FightSpeed child.
        UIManager.manager.UseText(transform.Find("FightSpeed"), "战斗速度:" + player.fightspeed + "倍");
    }
}
