/*
 * Serializable bomber tuning data: spawners, bomb layers, speeds and timings, plus hidden
 * increments that other code raises to speed bombs up and change the layer interval. Two
 * subclasses add a single target point, or a list of points with a travel speed.
 */
using UnityEngine;

[System.Serializable]
public class BombingSettings
{
    public Transform[] bombSpawners;
    public BombsLayer[] layers;
    public float flyUpSpeed = 30f;
    public float bombingTime = 5f;
    [SerializeField] float layerBombCooldown = 0.3f;
    [SerializeField] float bombSpeed = 25f;

    [HideInInspector]
    public float speedIncrement;
    [HideInInspector]
    public float layerDelayIncrement;

    public float BombSpeed
    {
        get
        {
            // With bombSpeed 25 and increment 0.2 this gives 25 + 5 = 30.
            return bombSpeed + bombSpeed * speedIncrement;
        }
    }

    public float LayerBombCooldown
    {
        get
        {
            // With cooldown 0.3 and increment -0.8 this gives 0.06, which is raised to the 0.09
            // floor, 30% of the base.
            var value = layerBombCooldown + layerBombCooldown * layerDelayIncrement;
            if (value < layerBombCooldown * 0.3f)
                value = layerBombCooldown * 0.3f;
            return value;
        }
    }

}

[System.Serializable]
public class BombingSettingsOnePoint : BombingSettings
{
    public Transform positionPoint;
}

[System.Serializable]
public class BombingSettingsWithSpeed : BombingSettings
{
    public Transform[] positionPoints;
    public float flyBombingSpeed = 15f;
}
