/*
 * Binds three question icons (strengthen, inlay, inscription) to tips that explain each equipment
 * feature's rules.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionTip : MonoBehaviour {
	private int num;
	// Use this for initialization
	void Start () {
        transform.Find("ShowObject/IntensifyEquipment/QuestionIcon").GetComponent<Button>().onClick.AddListener(()=> {
            // Strengthening caps at level 15, costs one stone per try, and at levels 11 to 15 can
            // destroy the item.
            HelloBmob.manager.ShowTip("强化最高为15级，增加装备的基础属性，每次需要消耗一个强化石，11-15时有小概率会使装备直接消失，可以配合相关道具", false);

        });

        transform.Find("ShowObject/InlayEquipment/QuestionIcon").GetComponent<Button>().onClick.AddListener(() => {
            // Gem types are numbered 1 to 10; attack gear accepts 2, 4, 5, 7 and 8, defence gear
            // 1, 3, 6, 9 and 10, and special gear any type.
            HelloBmob.manager.ShowTip("每件装备最多可以嵌入四个宝石，其中至少需要有三种类型的宝石，具体类型如下：1.力量、体力、耐力、生命2.五行攻击3.五行防御4.五行水晶5.命中6.闪避7.暴击8.攻击9.防御10.身法。装备又分为攻击装备、防御装备和特殊装备，攻击装备可以嵌入24578，防御装备可以嵌入1369和10，特殊装备可以嵌入1-10", false);

        });

        transform.Find("ShowObject/InscriptionEquipment/QuestionIcon").GetComponent<Button>().onClick.AddListener(() => {
            // Inscription adds 10% of the base stats, strengthening included, but not the extra
            // attributes.
            HelloBmob.manager.ShowTip("刻铭可以增加基础属性的10%，包括强化增加的值，但不包括附加属性中的值", false);

        });
    }
}
