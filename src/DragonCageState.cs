/*
 * Serializable cage record, held by a component so it can be edited in the inspector. DragonSave
 * passes that record on when a dragon is rescued.
 */
using UnityEngine;

[System.Serializable]
public class DragonCageInfo
{
    public CageType cageType;
    public int timeToOpen;
    public int isSaved;
    public int isOnDropZone;
    public int isOpened;
    public int isNew;
    public int indexInLevel;
    public bool isFreeToOpen;

}

public class DragonCageState : MonoBehaviour
{
    public DragonCageInfo cageState;
}
