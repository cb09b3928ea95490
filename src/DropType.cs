/*
 * Defines drop kinds, with NONE set to -1 so that COMBOREGULAR is 0; ObjectDrop pairs one kind
 * with a prefab.
 */
using UnityEngine;

public enum DropType 
{ 
	NONE = -1,
	COMBOREGULAR,
    COMBOSUPER,
	COINS,
    COINS_DROP,
    COIN_BIG,
	POWERUP,
	POWERUP_FIREBALL,
	POWERUP_ICEBALL,
	POWERUP_SHIELD,
	POWERUP_FLAME,
	COINS_DROP_ANIMATED
}

[System.Serializable]
public struct ObjectDrop
{
	public DropType objectType;
	public GameObject objectPrefab;
}
