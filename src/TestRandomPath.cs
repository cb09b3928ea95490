/*
 * Moves its object along a random path: on Start it picks pointsCount points within radius of where
 * the object stands and, after delayTime, goes through them in duration seconds with easeType.
 */
using DG.Tweening;
using UnityEngine;

public class TestRandomPath : MonoBehaviour
{
    public float duration = 1f;
    public float delayTime;
    public Ease easeType = Ease.Linear;
    public int pointsCount = 3;
    public float radius = 1f;

    protected Vector3[] _path;

    public virtual void Start()
    {
        _path = new Vector3[pointsCount];
        for (int i = 0; i < pointsCount; i++)
        {
            _path[i] = transform.position + (Vector3)(Random.insideUnitCircle * radius);
        }

        BeginMove();
    }

    public virtual void BeginMove()
    {
        transform.DOPath(_path, duration, PathType.CatmullRom).SetEase(easeType).SetDelay(delayTime);
    }
}
