/*
 * Three editable prices, returned as a new array whose index 0 to 2 is the level.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradesCosts
{
    public int level1Cost = 1500;
    public int level2Cost = 2500;
    public int level3Cost = 4000;


    public int[] GetValuesInArray()
    {
        return new int[] { level1Cost, level2Cost, level3Cost };
    }
}
