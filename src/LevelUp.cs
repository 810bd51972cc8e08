/*
 * Plain data holder of per-level values for books, pet, gold and intensify, with no behavior.
 */
using UnityEngine;

public class LevelUp
{
	public float level;
	public float book135;
	public float book246;
	public float book789;
	public float book9;
	public float pet;
	public float gold;
	public float book135gold;
	public float book246gold;
	public float book789gold;
	public float book9gold;
	public float intensifyRate;
	public float intensifyGold;
	public float intensifyValue;
}
