/*
 * Flies a loot image (coin, gem or cage) when first enabled; BeginMove flies it again for the next
 * prize (a re-shown mover does not start on its own). After delayTime it goes in duration seconds
 * along a curved path with a random bend to targetPos (or to nextPos when it has no targetPos) and
 * raises OnFirstStepRiched. When it has both, it then goes straight on to nextPos in duration
 * seconds; OnSecondStepRiched is raised when the whole flight is over.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ResourceRandomPathMoveUI : MonoBehaviour
{
    public Transform targetPos;
    public Transform nextPos;
    public float delayTime;
    public float duration = 1f;

    private Vector3[] _path;

    public event Action OnFirstStepRiched;
    public event Action OnSecondStepRiched;

    private void Start()
    {
        BeginMoveWithPathRebuilding();
    }

    public void BeginMoveWithPathRebuilding()
    {
        BuildPath();
        BeginMove();
    }

    public void BeginMove()
    {
        if (_path == null)
        {
            BuildPath();
        }

        transform.DOPath(_path, duration, PathType.CatmullRom).SetDelay(delayTime).OnComplete(FirstStepRiched);
    }

    /// <summary>
    /// The path bends through a random point near the middle of the way, as far off it as half the
    /// way's length at most.
    /// </summary>
    private void BuildPath()
    {
        Vector3 end = targetPos != null ? targetPos.position : nextPos.position;
        Vector3 middle = Vector3.Lerp(transform.position, end, 0.5f);
        Vector2 bend = UnityEngine.Random.insideUnitCircle * Vector3.Distance(transform.position, end) * 0.5f;

        _path = new Vector3[] { middle + new Vector3(bend.x, bend.y, 0f), end };
    }

    private void FirstStepRiched()
    {
        if (OnFirstStepRiched != null)
        {
            OnFirstStepRiched();
        }

        if (targetPos != null && nextPos != null)
        {
            transform.DOMove(nextPos.position, duration).OnComplete(SecondStepRiched);
        }
        else
        {
            SecondStepRiched();
        }
    }

    private void SecondStepRiched()
    {
        if (OnSecondStepRiched != null)
        {
            OnSecondStepRiched();
        }
    }
}
