/*
 * Serializable Monster adds nothing to BaseMonster.
 */
using UnityEngine;
[System.Serializable]
public class Monster : BaseMonster
{
};
