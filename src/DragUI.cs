// SKELETON: replaced by the issue-5 work.
using UnityEngine;

public class DragUI : MonoBehaviour
{
    public static Item NewMethod(Item item, int element, bool b) { throw new System.NotImplementedException(); }
}
