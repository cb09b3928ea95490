/*
 * Asset with flags choosing which counts a mission tracks.
 */
using UnityEngine;

public class UserMission : ScriptableObject
{
    public bool countUndamaged;

    [Space(10)]
    public bool countMonkeyKills;

    [Space(10)]
    public bool countResques;
}
