// SKELETON: replaced by the issue-4 work.
using UnityEngine;

public class StartBattle : MonoBehaviour
{
    public static Player player;
    public void SetEquipmentLV() { throw new System.NotImplementedException(); }
    public void SetFightSpeed() { throw new System.NotImplementedException(); }
}
