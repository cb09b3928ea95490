/*
 * Stores the fireball shooter's cooldown and duration for four levels. It returns the values for
 * the level saved under each value's own CageType key, through the shared UpgradesBase lookup.
 */
using UnityEngine;

public class FireballShooterUpgrades : ScriptableObject
{
	public FloatUpgrades cooldownUpgradesLevels;
    public FloatUpgrades durationUpgradesLevels;

    public CageType cooldownCageType;
    public CageType durationCageType;


    public float GetCurrentCooldown()
    {
        return UpgradesBase<float>.GetCurrentLevelOfSomeUpgrade(cooldownUpgradesLevels.GetValuesInArray(), cooldownCageType);
    }


    public float GetCurrentDuration()
    {
        return UpgradesBase<float>.GetCurrentLevelOfSomeUpgrade(durationUpgradesLevels.GetValuesInArray(), durationCageType);
    }
}
