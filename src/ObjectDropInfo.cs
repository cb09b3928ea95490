/*
 * Holds drop entries and instantiates one randomly picked prefab, unrotated, at a given position.
 */
using UnityEngine;

public class ObjectDropInfo : ScriptableObject
{
    public ObjectDrop[] dropObject;

    public void DropObject(Vector3 position)
    {
        Instantiate(dropObject[Random.Range(0, dropObject.Length)].objectPrefab, position, Quaternion.identity);
    }
}
