/*
 * Hands out cage slots in order and parents each arriving cage to the last slot handed out. At
 * level end it starts every slot's random-path mover with short random gaps, deactivating each
 * slot once its delay plus duration has passed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StandingPrizeCages : MonoBehaviour
{

    public Transform[] flyTargets;
    private int _index;
    
    //cages moving to right place
    private List<ResourceRandomPathMoveUI> _movers;

    /// <summary>
    /// Advances the counter after use, so the first call returns slot 0 and the second slot 1;
    /// UpdateStandingCages relies on _index-1 being the last slot returned.
    /// </summary>
    public Transform GetFlyTarget()
    {
        
        _index++;
        return flyTargets[_index-1];
    }

    public void UpdateStandingCages(GameObject newCage)
    {
        newCage.transform.SetParent(flyTargets[_index - 1]);
    }

    public void StartRandomCagesMove()
    {
        _movers = new List<ResourceRandomPathMoveUI>();
        for (int i = 0; i < flyTargets.Length; i++)
        {
            var mover = flyTargets[i].GetComponent<ResourceRandomPathMoveUI>();
            _movers.Add(mover);
        }
        StartCoroutine(RandomMoving());

    }

    IEnumerator RandomMoving() //randomly choose which first move
    {
        var time = 0.0f;
        foreach (var mover in _movers)
        {
            mover.enabled = true;
            StartCoroutine(WaitUntillFlyEnd(mover.gameObject, mover.delayTime + mover.duration));
            // Each next mover starts 0 to 0.2 seconds after the previous one.
            time = UnityEngine.Random.Range(0f, .2f);
            yield return new WaitForSeconds(time);
        }
    }

    IEnumerator WaitUntillFlyEnd(GameObject obj, float time) //kostil because ondisable cant work when start in coroutine
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
    }
}
