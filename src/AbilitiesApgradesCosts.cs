/*
 * Answers upgrade prices from two three-entry cost tables, a regular one and one for hearts
 * upgrades. Each lookup uses the level as the index into its table.
 */
using UnityEngine;

public class AbilitiesApgradesCosts : ScriptableObject
{
    public UpgradesCosts costs;
    public UpgradesCosts costsForHearts;


    public int GetUpgradePrice(UpgradeInfo info)
    {
        // Any level past the table's end, such as 3, leaves the price at 0.
        int price = 0;

        if (info.level < costs.GetValuesInArray().Length)
        {
            price = costs.GetValuesInArray()[info.level];
        }

        return price;
    }


    public int GetUpgradePriceByLevel(int level)
    {
        int price = 0;

        if (level >= 0 && level < costs.GetValuesInArray().Length)
        {
            price = costs.GetValuesInArray()[level];
        }

        return price;
    }


    public int GetHeartsUpgradePriceByLevel(int level)
    {
        int price = 0;

        if (level >= 0 && level < costsForHearts.GetValuesInArray().Length)
        {
            price = costsForHearts.GetValuesInArray()[level];
        }

        return price;
    }
}
