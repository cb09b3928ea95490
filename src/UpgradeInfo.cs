/*
 * Groups two UI references with integer level, max level and cost fields.
 */
using UnityEngine;

[System.Serializable]
public struct UpgradeInfo
{
    public DragonHillInfoUI dragonHillInfoUI;
    public UpgradeUI upgardeUI;
    public int level;
    public int maxLevel;

    public int upgardeCost;
}
