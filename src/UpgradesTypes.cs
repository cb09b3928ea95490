/*
 * Declares the serializable per-level value holders used by the upgrade assets. These are a
 * generic four-level container and its float, int and iceball-shot versions; UpgradesTypes itself
 * has no members.
 */
using UnityEngine;

public class UpgradesTypes : MonoBehaviour
{

}

#region Used used Data Types


[System.Serializable]
public class FloatUpgrades : CommonUpgrade<float>
{

}

[System.Serializable]
public class IntUpgrades : CommonUpgrade<int>
{

}

[System.Serializable]
public class CommonUpgrade<T>
{
    //1-4 > 0-3 in calculations in others classes:    
    public T level0;
    public T level1;
    public T level2;
    public T level3;


    /// <summary>
    /// Builds a new array in field order on each call, so index n is always the value of levelN.
    /// </summary>
    public T[] GetValuesInArray()
    {
        return new T[] { level0, level1, level2, level3 };
    }
}
#endregion


#region Upgrades with complex values - inner classes
[System.Serializable]
public class IcebalAditionalShotsUpgrade
{
    public int aditionalShotsInARowNumber;
    public int aditionalShotsCooldown;
}

//UPGRADES Type:
[System.Serializable]
public class IceballAditionalDirectionsUpgrades : CommonUpgrade<IcebalAditionalShotsUpgrade>
{

}
#endregion
