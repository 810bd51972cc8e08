// 背包清理：Canvas/Other 上的组件。背包满时按 LogSetting 的 clearEquipment、clearGems 自动清理，上锁的物品保留。
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Other : MonoBehaviour
{
    /// <summary>
    /// 卖掉等级不高于 clearGems 的未上锁宝石（整堆，按 price 付金币；宝石的 madeType 52-58 即一级到七级，与商店的子类相同）；
    /// tip 为真时提示清理的数量。
    /// </summary>
    public void ClearGems(bool tip)
    {
        Knapsack knapsack = UIManager.manager.knapsack;
        // Gem level is madeType - 51. With clearGems 2, madeType 52 (level 1) and 53 (level 2) are
        // sold, and 54 is kept. With clearGems 0, no gem matches.
        List<Item> gems = knapsack.itemList.FindAll(t => t.bigtype == 3 && !t.lockItem && t.madeType - 51 <= StartBattle.player.log.clearGems);
        float gold = 0;
        foreach (Item gem in gems)
        {
            float count = gem.count;
            // The whole stack count goes to AddItem, and gold is counted only when it returns
            // true. For example, price 100 and count 5 adds 500.
            if (knapsack.AddItem(gem, false, (int)count)) gold += gem.price * count;
        }
        StartBattle.player.AddGold(gold);
        // gems.Count is the number of matching stacks found, not the number of gems.
        if (tip && gems.Count > 0) HelloBmob.manager.ShowRollTip("清理了" + gems.Count + "种宝石，获得金币" + gold);
    }

    /// <summary>
    /// 回收品质不高于 clearEquipment 的未上锁装备（Equipment.Recovery 付金币）；tip 为真时提示清理的件数。
    /// </summary>
    public void ClearEquipment(bool tip)
    {
        // FindAll returns a separate list, so Recovery can change equipmentList during the loop
        // without breaking the enumeration.
        List<Equipment> list = UIManager.manager.knapsack.equipmentList.FindAll(t => !t.lockItem && t.quality <= StartBattle.player.log.clearEquipment);
        foreach (Equipment e in list)
        {
            e.Recovery(true, false);
        }
        if (tip && list.Count > 0) HelloBmob.manager.ShowRollTip("清理了" + list.Count + "件装备");
    }
}
