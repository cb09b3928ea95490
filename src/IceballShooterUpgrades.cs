/*
 * Stores the iceball shooter's duration and extra-shot settings for four levels. It returns those
 * for the level saved under each setting's own CageType key, through the shared UpgradesBase
 * lookup.
 */
using UnityEngine;

public class IceballShooterUpgrades : ScriptableObject
{
    public FloatUpgrades durationUpgradesLevels;
    public IceballAditionalDirectionsUpgrades iceballAditionalDirectionsUpgradesLevels;

    public CageType durationCageType;
    public CageType additionalDirectionsCageType;
    


    public IcebalAditionalShotsUpgrade GetCurrentAdditionalDirection()
    {
        // Each level here is an IcebalAditionalShotsUpgrade object holding a shot count and a
        // cooldown, not a single float.
        return UpgradesBase<IcebalAditionalShotsUpgrade>.GetCurrentLevelOfSomeUpgrade(iceballAditionalDirectionsUpgradesLevels.GetValuesInArray(), additionalDirectionsCageType);
    }


    public float GetCurrentDuration()
    {
        return UpgradesBase<float>.GetCurrentLevelOfSomeUpgrade(durationUpgradesLevels.GetValuesInArray(), durationCageType);
    }
}
