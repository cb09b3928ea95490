/*
 * Computes the Animator parameter hashes for the Buka states once in Awake, so other scripts can
 * use the int IDs instead of hashing strings. They are hidden from the inspector because they are
 * set at runtime, and they are valid only after Awake has run.
 */
using UnityEngine;

public class EnemyHashes : MonoBehaviour
{
    [HideInInspector]
    public int bukaAwakeID;
    [HideInInspector]
    public int bukaDashID;
    [HideInInspector]
    public int bukaExplodeID;
    [HideInInspector]
    public int bukaChaseID;
    [HideInInspector]
    public int BukaSleepID;

    void Awake()
    {
        BukaSleepID = Animator.StringToHash("BukaSleep");
        bukaAwakeID = Animator.StringToHash("BukaAwake");
        bukaChaseID = Animator.StringToHash("BukaChase");
        bukaDashID = Animator.StringToHash("BukaDash");
        bukaExplodeID = Animator.StringToHash("BukaExplode");
    }
}
