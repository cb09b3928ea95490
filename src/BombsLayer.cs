/*
 * One layer of bombs in a bombing run: the prefabs dropped together, the one at index i from the
 * bomber's spawner i. A null entry leaves that spawner empty in this layer.
 */
using UnityEngine;

[System.Serializable]
public class BombsLayer
{
    public GameObject[] objectsInLayer;
}
