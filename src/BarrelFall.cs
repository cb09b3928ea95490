/*
 * Spawns grenade prefabs endlessly at random x positions across this sprite's width and hides the
 * sprite itself. Each grenade is aimed at a random target, or flies off on collision when no
 * targets are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BarrelFall : MonoBehaviour
{
    public GameObject prefab;
    private SpriteRenderer _renderer;
    public Transform[] targets;

    public float delay = 0.3f;
    public float gap = 0.1f;
    // Use this for initialization
    void OnEnable()
    {
        _renderer = GetComponent<SpriteRenderer>();
        StartCoroutine(Flow());
        _renderer.enabled = false;
    }

    IEnumerator Flow()
    {
        while (true)
        {
            // The offset from the bounds center keeps x within the sprite's width around the
            // transform, while y stays at the transform's own height.
            var pos = new Vector3(transform.position.x + UnityEngine.Random.Range(_renderer.bounds.min.x, _renderer.bounds.max.x) - _renderer.bounds.center.x, transform.position.y);
            var go = Instantiate(prefab, pos, UnityEngine.Random.rotation);
            if (targets == null || targets.Length == 0)
            {
                go.GetComponent<IronBossGrenade>().automaticRandomCollisionFlyAway = true;
            }
            else
            {
                go.GetComponent<IronBossGrenade>().originPosition = targets[UnityEngine.Random.Range(0, targets.Length)].position;
                go.GetComponent<IronBossGrenade>().targetFlyTime = 1f;
            }
            Destroy(go, 15f);
            // The interval varies by up to gap either way, so with delay 0.3 and gap 0.1 each wait
            // falls between 0.2 and 0.4 seconds.
            yield return new WaitForSeconds(delay + UnityEngine.Random.Range(-gap, gap));
        }
    }
}
