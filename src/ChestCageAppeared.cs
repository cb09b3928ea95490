/*
 * Waits `time` seconds after Start, then returns to the level selector through the scene's first
 * ChestAndPortalsController.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class ChestCageAppeared : MonoBehaviour
{
    public float time = 1.88f;

    void Start()
    {
        StartCoroutine(WaitAndQuitLevel());
    }

    private IEnumerator WaitAndQuitLevel()
    {
        yield return new WaitForSeconds(time);
        FindObjectOfType<ChestAndPortalsController>().GoToLevelSelector();
    }
}
