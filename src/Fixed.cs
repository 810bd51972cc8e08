/*
 * Wires four repair buttons found by name under this object: one clears the player's collection
 * log, one refunds unlocked items whose name contains "速度", one hands every item with a count
 * below one back to the knapsack, and one sets the player id to the online user's object id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Fixed : MonoBehaviour {
	void Start(){
		transform.Find("Collection").GetComponent<Button> ().onClick.AddListener (() =>{
			StartBattle.player.logcollection.Clear();
			HelloBmob.manager.ShowRollTip("采集已经清空,请重新登陆后尝试");
		});
		transform.Find("SpeedClear").GetComponent<Button> ().onClick.AddListener (() =>{ 
			List<Item> items=UIManager.manager.knapsack.itemList.FindAll(t=>t.nickName.Contains("速度"));
			for(int i=0;i<items.Count;i++)
			{
				Item item=items[i];
				// Locked items are skipped, so they earn no refund and are not passed to the
				// knapsack.
				if(item.lockItem)
				{
					continue;
				}
				// Refund is 90% of full value: an item priced 100 with count 3 returns 100 * 3 *
				// 0.9 = 270.
				StartBattle.player.AddYB(item.YBprice*item.count*0.9f);
				// Called after the refund with false and the item's whole count, truncated to int.
				UIManager.manager.knapsack.AddItem(item,false,(int)item.count);
			}
			HelloBmob.manager.ShowRollTip("已回收速度卷轴并返还元宝");
		 UIManager.manager.SaveGame(false, true);
	        });
		transform.Find("ClearBag").GetComponent<Button> ().onClick.AddListener (() =>{ 
			List<Item> items=UIManager.manager.knapsack.itemList.FindAll(t=>t.count<1);

			for(int i=0;i<items.Count;i++)
			{
			UIManager.manager.knapsack.AddItem(items[i],false,(int)items[i].count);
			}
			HelloBmob.manager.ShowRollTip("背包已经修复完毕");

		});
		transform.Find("RecoveryID").GetComponent<Button> ().onClick.AddListener (() =>{ 
			StartBattle.player.id=HelloBmob.mbu.objectId;
			HelloBmob.manager.ShowTip("ID已经恢复",false);

		});
	}
}
