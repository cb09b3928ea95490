/*
 * Stores the electroshock shooter's size and duration for four levels. It returns the values for
 * the level saved under each value's own CageType key, through the shared UpgradesBase lookup.
 */
using UnityEngine;

public class ElectroshockShooterUpgrades : ScriptableObject
{
	public FloatUpgrades sizeUpgradesLevels;
    public FloatUpgrades durationUpgradesLevels;

    public CageType sizeCageType;
    public CageType durationCageType;


    public float GetCurrentSize()
    {
        return UpgradesBase<float>.GetCurrentLevelOfSomeUpgrade(sizeUpgradesLevels.GetValuesInArray(), sizeCageType);
    }


    public float GetCurrentDuration()
    {
        return UpgradesBase<float>.GetCurrentLevelOfSomeUpgrade(durationUpgradesLevels.GetValuesInArray(), durationCageType);
    }
}
