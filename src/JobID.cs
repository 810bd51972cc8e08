/*
 * Declares game-wide enums. Art and Rebirth number their members from 0 and add a sentinel of
 * -100, MonsterStrength fixes its values at 0 to 4, and ItemState and RankType use default
 * numbering.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum Art
{
    ShaoLin,
    XingXiu,
    TianShan,
    MingJiao,
    MuRong,
    GaiBang,
    NONE = -100
}
public enum ItemState
{
    Knapsack,
    YBShop,
    MBShop,
    OnBody
}
[System.Serializable]
public enum MonsterStrength
{
    Normal = 0,
    Commonly = 1,
    SmallHead = 2,
    Lord = 3,
    EVIL = 4
}
public enum RankType
{
    RankCe,
    RankAnswer,
    RankLevel,
    RankPVP,
    RankEndless,
}
[System.Serializable]
public enum Rebirth
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five,
    Six,
    Seven,
    Eight,
    Nine,
    None = -100
}
