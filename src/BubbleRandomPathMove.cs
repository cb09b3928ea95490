/*
 * Moves the object along the inherited random path with DOTween. When the path ends it enables its
 * box trigger and raises a static event shared by all instances.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class BubbleRandomPathMove : TestRandomPath
{
    private BoxCollider2D _rotateTrigger;
    public static event Action OnMoveFinished;

    public override void Start()
    {
        base.Start();
        _rotateTrigger = GetComponent<BoxCollider2D>();
    }

    public override void BeginMove()
    {
        transform.DOPath(_path, duration, PathType.CatmullRom, PathMode.Ignore, 10, Color.red).SetEase(easeType).SetDelay(delayTime).OnComplete(() => {
            _rotateTrigger.enabled = true;
            if (OnMoveFinished != null) OnMoveFinished();
        });
    }
}
