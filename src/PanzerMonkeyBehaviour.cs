/*
 * A helicopter variant that, instead of shooting while moving, spins its turret forever and fires
 * bursts timed to each turn. On death it kills the spin tween and the firing coroutine before
 * running the base death handling.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PanzerMonkeyBehaviour : HelicopterBehavior
{
    public Transform panzerObject;
    public float panzerRotationTime;
    private Tweener _tweener;
    private bool _isStarted = false;

    private void StartRotatingPanzerAndShooting()
    {
        if(_isStarted)
            return;

        _isStarted = true;
        // LocalAxisAdd with incremental loops adds 360 degrees on every loop, with -1 meaning no
        // end.
        _tweener = panzerObject.DORotate(new Vector3(0, 0, 360), panzerRotationTime, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        ShootingWhileRotating();
    }

    protected override void ShootingWhileMoving()
    {
        StartRotatingPanzerAndShooting();
    }

    private void ShootingWhileRotating()
    {
        StartCoroutine(Shooting());
    }

    private IEnumerator Shooting()
    {
        var bulletCount = 0;
        // Example: a 4-second rotation, 0.5-second delay and burst count of 4 give a 2-second
        // burst, so the first wait is (4-2)/2 = 1 s. Each later cycle is a 2 s burst plus a 2 s
        // pause, which is one turn, so the bursts cover the same arc on every turn.
        yield return new WaitForSeconds((panzerRotationTime - shootDelayTime * burstCount) / 2);
        
        while (true)
        {
            bulletCount = 0;
            while (bulletCount != burstCount)
            {
                Shoot();
                bulletCount++;
                yield return new WaitForSeconds(shootDelayTime);
            }
            yield return new WaitForSeconds(panzerRotationTime - shootDelayTime * burstCount);
        }
    }

    protected override void OnDeath()
    {
        panzerObject.DOKill();
        StopAllCoroutines();
        
        base.OnDeath();
    }
}
