/*
 * Drops stones whenever BukaBossScript raises OnAngryJumpCallback, after a random delay of up to
 * one second. Each burst creates 1 to maxStoneCount stones within radiusOfSpawn of this object,
 * each with a random rotation and a scale from 0.7 to 1.7.
 */
using UnityEngine;
using System.Collections;

public class StoneFallBeh : MonoBehaviour
{
    private IEnumerator _launchStones;

    public GameObject stones;
    public int maxStoneCount = 3;
    public float radiusOfSpawn = 3f;

    private void OnEnable()
    {
        BukaBossScript.OnAngryJumpCallback += OnAngryJumpCallback;
    }

    private void OnDisable()
    {
        BukaBossScript.OnAngryJumpCallback -= OnAngryJumpCallback;
    }

    private void OnAngryJumpCallback()
    {
        Invoke("CreateStoneFall", Random.value);
    }

    private void CreateStoneFall()
    {
        // The integer Random.Range excludes its maximum, hence the +1. With maxStoneCount 3, a
        // burst has 1 to 3 stones.
        for (int i = 0, ammount = Random.Range(1, maxStoneCount + 1); i < ammount; i++)
        {
            GameObject currentStone = Instantiate(stones, new Vector2(transform.position.x, transform.position.y) + Random.insideUnitCircle * radiusOfSpawn, Quaternion.AngleAxis(Random.Range(0, 359f), Vector3.forward));
            currentStone.transform.localScale = Vector3.one * Random.Range(0.7f, 1.7f);
        }
    }
}
