/*
 * Serializable pair of barricade arrays that the boss destroys on appearing.
 */
using UnityEngine;

[System.Serializable]
public class SpikesAndWoodBarikade
{
	public Box[] woodPlanks;
	public SpikeWood[] spikeWoods;

}
