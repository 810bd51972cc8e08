// SKELETON: replaced by the issue-5 work.
using UnityEngine;

public class Other : MonoBehaviour
{
    public void ClearGems(bool a) { throw new System.NotImplementedException(); }
    public void ClearEquipment(bool a) { throw new System.NotImplementedException(); }
}
