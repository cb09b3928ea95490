/*
 * Stores the shield's duration and additional circle count for four levels, both as floats. It
 * returns the values for the level saved under each one's own CageType key, through UpgradesBase.
 */
using UnityEngine;

public class ShieldUpgrades : ScriptableObject
{
    public FloatUpgrades durationUpgradesLevels;
    public FloatUpgrades additionalCirclesUpgradesLevels;

    public CageType durationCageType;
    public CageType additionalCirclesCageType;


    public float GetCurrentAdditionalCircles()
    {
        return UpgradesBase<float>.GetCurrentLevelOfSomeUpgrade(additionalCirclesUpgradesLevels.GetValuesInArray(), additionalCirclesCageType);
    }


    public float GetCurrentDuration()
    {
        return UpgradesBase<float>.GetCurrentLevelOfSomeUpgrade(durationUpgradesLevels.GetValuesInArray(), durationCageType);
    }
}
