/*
 * Step size applied once every iterationsNumber iterations, for difficulty scaling.
 */
using UnityEngine;

[System.Serializable]
public class IncrementEveryIteration
{
    public int iterationsNumber = 3;
    public float incrementValue = 0.1f;
}
