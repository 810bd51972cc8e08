// 宝石拖放界面的静态部分：换门派时把镶嵌的五行宝石换成新门派属性的同级宝石。
using UnityEngine;

public class DragUI : MonoBehaviour
{
    /// <summary>
    /// 返回与 item 同级同类（攻石、防石、晶石）、五行为 element（1 金 2 木 3 水 4 火 5 土）的宝石，是物品库的新副本，
    /// use 标记它是否镶嵌着；不是五行宝石或物品库没有对应宝石时返回 item 本身。
    /// </summary>
    public static Item ChangeGemElement(Item item, int element, bool use)
    {
        string elements = "金木水火土";
        foreach (string kind in new[] { "攻石", "防石", "晶石" })
        {
            int i = item.nickName.IndexOf(kind);
            if (i < 1 || elements.IndexOf(item.nickName[i - 1]) < 0) continue;
            Item gem = UIManager.manager.GetItem(item.nickName.Substring(0, i - 1) + elements[element - 1] + item.nickName.Substring(i), 0);
            if (gem == null) return item;
            gem.count = item.count;
            gem.use = use;
            return gem;
        }
        return item;
    }
}
