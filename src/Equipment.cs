// SKELETON: replaced by the issue-5 work.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Equipment : BaseItem
{
    public string qualityName = string.Empty;
    public string madein = string.Empty;
    public float reducelevel;
    public void CreatEquipment(int type, int level, string maker, int mat, bool god) { throw new NotImplementedException(); }
    public void Customized(int a, int b, int c) { throw new NotImplementedException(); }
    public void GetCe() { throw new NotImplementedException(); }
    public void GetQualityName(int t) { throw new NotImplementedException(); }
    public void Intensify(Transform tran, List<Item> items) { throw new NotImplementedException(); }
    public void Inlay(Transform tran, List<Item> items) { throw new NotImplementedException(); }
    public void Inscription(Transform tran, List<Item> items) { throw new NotImplementedException(); }
    public string NewName() { throw new NotImplementedException(); }
    public void Recovery(bool a, bool b) { throw new NotImplementedException(); }
}
