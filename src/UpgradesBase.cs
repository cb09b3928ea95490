/*
 * Picks the value for an upgrade's saved level. The level is read from PlayerPrefs under the cage
 * type's name and defaults to 0.
 */
using UnityEngine;

public class UpgradesBase<UpgradeClass>
{
    public static UpgradeClass GetCurrentLevelOfSomeUpgrade(UpgradeClass[] someUpgradeLevelsArray, CageType someUpgradeCageType)
    {
        //Default alwayse first level:
        UpgradeClass returnUpgrade = someUpgradeLevelsArray[0];

        int currUpgradeLevel = PlayerPrefs.GetInt(someUpgradeCageType.ToString(), 0);
        // A saved level past the end, for example 4 with four entries, falls back to entry 0.
        if (currUpgradeLevel < someUpgradeLevelsArray.Length)
        {
            returnUpgrade = someUpgradeLevelsArray[currUpgradeLevel];
        }

        return returnUpgrade;
    }
}
