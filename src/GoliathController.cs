/*
 * Runs a two-phase boss fight as a chain of coroutines, Invoke calls and DOTween OnComplete
 * callbacks, with each step starting the next. In phase one the body tweens between core points,
 * fires spikes at most once per loop, retreats to drop a pickup, returns, and every set number of
 * loops waits out a bomber run. Phase one ends once there have been as many monkey Death events as
 * there are monkeys. Phase two flies the body up, sweeps it sideways and keeps spawning boxes,
 * shields and pickups. The bomber plane's Death event ends the fight, restores the camera speed
 * and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._Project.Scripts.Monkey;
using DG.Tweening;
using UnityEngine;

public class GoliathController : MonoBehaviour
{
    #region variables

    /// <summary>
    /// Number of moves in each loop before the retreat, counted against
    /// _movementsUntilRetreatCounter, which starts each loop at -1.
    /// </summary>
    public int movementsUntilRetreat = 3;

    Camera _mainCam;

    Vector3 _startPosition;
    LevelCamera _levelCamera;

    public GoliathAnimator goliathAnimator;
    public Transform body;
    public MonkeyShooterOnGoliath[] monkeys;
    /// <summary>
    /// Monkeys still alive. It starts at the array length, and phase one ends when OnMonkeyDeath
    /// brings it to zero.
    /// </summary>
    int _monkeyToKillCounter;
    public GoliathGeneralAnimator goliathGeneralAnimator;

    [Header("First Phase")][Space(6)]
    public Transform[] firstPhaseCorePoints;

    public float coreMoveSpeed = 6f;
    public float waitTimeInMovementPoints = 0.5f;
    /// <summary>
    /// Spikes fire when the per-loop move counter equals this value, so at most once per loop; with
    /// 2 they fire before the third move.
    /// </summary>
    public int everyNumberForSpikesShot = 2;
    public float pauseForSpikeShot = 1f;

    public Transform firstPhaseRetreatPoint;
    public float retreatMoveSpeed = 12f;
    public float retreatedPause = 1f;

    public Transform[] spikeShooters;

    public float spikeSpeed = 20f;
    public GameObject[] spikePrefabs;
    /// <summary>
    /// The bomber flies on loops whose number is a multiple of this; 1 means every loop.
    /// </summary>
    public int everyCycleNumberToFlyBomber = 1;

    public BomberPlaneScript bomberPlane;
    public Transform pickupSpawner;

    public Transform secondPickupSpawner;
    public float secondWeaponRespawnDelay = 2.5f;

    public GameObject[] pickupsForFirstPhase;
    public FireballPickUp weaponForSecondSpawner;

    public AudioClip moveSound;
    public MixerGroupAttributeClass mixerGroup;

    [Header("Second Phase")][Space(6)]
    public Transform[] secondPhaseFlyPoints;

    public float flyUpSpeed = 50f;
    public float flySpeed = 30f;
    public float boxDelay = 0.2f;
    public int boxInClasterCount = 40;
    public float clasterDelay = 2f;
    public Box[] boxPrefabs;
    public Transform boxSpawner;
    public int boxesOnScreenMaximalNumber = 40;
    public int everyNumberUntilNewShieldMake = 10;
    public float shiledFallSpeed = 40f;
    public ShieldPickUp shieldPrefab;
    public Transform shieldSpawner;
    public Transform secondPhasePickupSpawnPoint;
    public float pickupSwitchTime = 1f;
    public GameObject[] secondPhasePickupsPrefabs;
    public AudioClip boxDropSound;
    public AudioSource idleLoopSoundSource;

    /// <summary>
    /// Camera speed saved by GreetingsToPlayer before the camera is stopped, and restored in Death.
    /// </summary>
    private float _prevCamSpeed;
    /// <summary>
    /// Set when the last monkey dies during a bomber run, so that BomberFinished, not
    /// EndFirstPhase, starts the return to the start position.
    /// </summary>
    bool _isFinishFirstPhaseAfterBombs;
    int _movementsUntilRetreatCounter;
    /// <summary>
    /// Index into firstPhaseCorePoints for the next move. It is reset to -1 together with the move
    /// counter, so every loop begins at point 0.
    /// </summary>
    int _pointIndexToMove;
    /// <summary>
    /// True from a bomber launch until its BomberFinished callback runs.
    /// </summary>
    bool _isBomberOut;
    int _cycleNumber;
    int _pickupIndex;
    GameObject _fireballWeaponInCorner;
    /// <summary>
    /// Boxes counted as alive. It is rebuilt from _spawnedBoxes at the start of each cluster and
    /// kept current within the cluster by MakeBox and OnBoxDestroyed.
    /// </summary>
    private int _currentlyBoxesSpawned;
    private readonly List<Box> _spawnedBoxes = new List<Box>();

    /// <summary>
    /// Starts at 0 and is incremented before use, so the first second-phase pickup is index 1
    /// whenever there are two or more prefabs.
    /// </summary>
    private int _nextPickupIndex;

    #endregion


    #region initiation

    private void Awake()
    {
        // Saved so the end of phase one can tween the body back to this point.
        _startPosition = body.position;
       
        goliathGeneralAnimator.gameObject.SetActive(false);
        for (var i = 0; i < monkeys.Length; i++)
        {
            monkeys[i].hpBar.gameObject.SetActive(false);
        }

        _monkeyToKillCounter = monkeys.Length;

        // Deactivates the bomber and repositions it from this transform before phase one needs it.
        InitPlanePosition();
        bomberPlane.hpBar.gameObject.SetActive(false);
    }

    public void GreetingsToPlayer()
    {
        // The speed is saved before it is zeroed so that Death can restore it.
        _prevCamSpeed = _levelCamera.GetTrueCameraSpeed();
        _levelCamera.CurrentCameraSpeed = 0;
        for (var i = 0; i < monkeys.Length; i++)
        {
            monkeys[i].monkeyTower.WakeUp();
        }

        goliathGeneralAnimator.gameObject.SetActive(true);
        for (var i = 0; i < monkeys.Length; i++)
        {
            monkeys[i].hpBar.gameObject.SetActive(true);
        }

        // Monkeys start shooting and the body starts moving one second after the greeting.
        Invoke("StartShotinCannons", 1);
    }

    void StartShotinCannons()
    {
        for (var i = 0; i < monkeys.Length; i++)
        {
            monkeys[i].monkeyTower.StartShoting(Character.Instance.transform);
        }

        StartMoving();
        MakeFireBallInTheCorner();
    }

    private void OnEnable()
    {
        _mainCam = Camera.main;

        for (var i = 0; i < monkeys.Length; i++)
        {
            monkeys[i].monkeyTower.monkey.Damaged += OnMonkeyDamaged;
            monkeys[i].monkeyTower.monkey.Death += OnMonkeyDeath;
        }

        _levelCamera = FindObjectOfType<LevelCamera>();

        bomberPlane.Death += Death;
    }

    private void OnDisable()
    {
        for (var i = 0; i < monkeys.Length; i++)
        {
            // Skips any link that Unity reports as destroyed, so unsubscribing does not throw once
            // a monkey is gone.
            if (monkeys[i] && monkeys[i].monkeyTower && monkeys[i].monkeyTower.monkey)
            {
                monkeys[i].monkeyTower.monkey.Damaged -= OnMonkeyDamaged;
                monkeys[i].monkeyTower.monkey.Death -= OnMonkeyDeath;
            }
        }
        
        bomberPlane.Death -= Death;
    }

    void OnMonkeyDamaged()
    {
        goliathGeneralAnimator.Angry();
    }

    void OnMonkeyDeath()
    {
        _monkeyToKillCounter--;
        if (_monkeyToKillCounter == 0)
        {
            EndFirstPhase();
        }
    }

    #endregion


    #region phase 1

    void EndFirstPhase()
    {
        goliathGeneralAnimator.Out();
        // Stopping coroutines and killing body tweens cuts the move chain, because killed tweens
        // do not run their OnComplete callbacks. If a bomber run is in progress, its callback
        // finishes the phase instead.
        StopAllCoroutines();
        body.DOKill();
        if (_isBomberOut)
        {
            _isFinishFirstPhaseAfterBombs = true;
        }
        else
        {
            FirstPhaseFinishingAnimations();
        }

        DestroyFireBallInCorner();
    }

    void FirstPhaseFinishingAnimations()
    {
        // The tween is speed-based, so retreatMoveSpeed is in units per second and the duration
        // depends on distance.
        body.DOMove(_startPosition, retreatMoveSpeed).SetSpeedBased(true).SetEase(Ease.InExpo).OnComplete(AfterSetToStartPosition);
    }

    void AfterSetToStartPosition()
    {
        PlaySoundAtPoint(moveSound);
        
        // Reactivates the bomber that InitPlanePosition switched off, before phase two starts its
        // shooting.
        bomberPlane.gameObject.SetActive(true);

        goliathAnimator.StartFlyAnimation();

        Invoke("StartSecondPhase", 1.7f);
    }

    void StartMoving()
    {
        // Both counters start at -1 because CheckShotOrMove increments them before using them.
        _movementsUntilRetreatCounter = -1;
        _pointIndexToMove = -1;
        Moving();
    }

    void Moving()
    {
        // Unity cannot start a coroutine on an inactive object, so the chain stops here once the
        // boss is hidden.
        if (gameObject.activeSelf)
            StartCoroutine(CheckShotOrMove());
    }

    /// <summary>
    /// Worked loop with three core points, everyNumberForSpikesShot 2 and movementsUntilRetreat 3:
    /// the first three calls see counters 0, 1 and 2 and move to points 0, 1 and 2, with a scream
    /// and spikes before the third move. The fourth call sees 3, resets both counters and retreats.
    /// </summary>
    IEnumerator CheckShotOrMove()
    {
        _movementsUntilRetreatCounter++;
        _pointIndexToMove++;
        if (_movementsUntilRetreatCounter == everyNumberForSpikesShot)
        {
            goliathGeneralAnimator.Scream();
            yield return new WaitForSeconds(pauseForSpikeShot / 2);
            SpikeShoot();
            yield return new WaitForSeconds(pauseForSpikeShot / 2);
        }

        // Wraps the index when a loop has more moves than there are core points.
        if (_pointIndexToMove >= firstPhaseCorePoints.Length)
        {
            _pointIndexToMove = 0;
        }
        if (_movementsUntilRetreatCounter == movementsUntilRetreat)
        {
            _movementsUntilRetreatCounter = -1;
            _pointIndexToMove = -1;
            StartCoroutine(WaitAndRetreat());
        }
        else
        {
            StartCoroutine(WaitAndMove());
        }
    }

    IEnumerator WaitAndMove()
    {
        yield return new WaitForSeconds(waitTimeInMovementPoints);
        // Moving is the callback, so each arrival schedules the next CheckShotOrMove.
        MoveBodyToPoint(firstPhaseCorePoints[_pointIndexToMove], coreMoveSpeed, Moving);
    }

    void MoveBodyToPoint(Transform point, float speed, TweenCallback callBack)
    {
        PlaySoundAtPoint(moveSound);
        // Passes true when the target lies to the left of the body.
        goliathAnimator.GoToDirection(point.position.x < body.position.x);
        body.DOMove(point.position, speed).SetSpeedBased(true).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            StopAndCallCallback(callBack);
        });
    }

    void StopAndCallCallback(TweenCallback callBack)
    {
        goliathAnimator.StopMove();
        callBack();
    }

    IEnumerator WaitAndRetreat()
    {
        yield return new WaitForSeconds(waitTimeInMovementPoints);
        SpawnnPickupWhenRetreating();
        MoveBodyToPoint(firstPhaseRetreatPoint, retreatMoveSpeed, OnRetreatPointReach);
    }

    void OnRetreatPointReach()
    {
        StartCoroutine(AfterRetreatPointReached());
    }

    IEnumerator AfterRetreatPointReached()
    {
        yield return new WaitForSeconds(retreatedPause);
        MoveToStartPoint();
    }

    void MoveToStartPoint()
    {
        // Every loop returns to the second core point, so at least two core points are required.
        MoveBodyToPoint(firstPhaseCorePoints[1], retreatMoveSpeed, OnCycleDone);
    }

    void OnCycleDone()
    {
        _cycleNumber++;
        // Uses a float remainder. With everyCycleNumberToFlyBomber 2, cycle 1 leaves 1 and skips
        // the bomber, while cycle 2 leaves 0 and sends it. A value of 0 gives NaN, which fails the
        // test, so the bomber then flies every cycle.
        if (_cycleNumber % (float)everyCycleNumberToFlyBomber > 0)
        {
            BomberFinished();
        }
        else
        {
            _isBomberOut = true;
            goliathGeneralAnimator.OutWhileBomberFly();
            // BomberFinished is passed as the callback and either resumes the loop or finishes the
            // phase.
            bomberPlane.StartBombing(BomberFinished);
        }
    }

    void BomberFinished()
    {
        // Cycles that skip the bomber also pass through here, so the return animation plays only
        // after a real bomber run.
        if (_isBomberOut)
           goliathGeneralAnimator.InAfterBomberFly();
        _isBomberOut = false;
        if (_isFinishFirstPhaseAfterBombs)
        {
            FirstPhaseFinishingAnimations();
        }
        else
        {
            Moving();
        }
    }

    void SpikeShoot()
    {
        for (var i = 0; i < spikeShooters.Length; i++)
        {
            MakeNewSpike(spikeShooters[i]);
        }
    }

    void MakeNewSpike(Transform startPoint)
    {
        var prefab = spikePrefabs[Random.Range(0, spikePrefabs.Length)];
        var instant = Instantiate(prefab, startPoint.position, prefab.transform.rotation);
        // A viewport x of -1 is one screen width left of the visible area, so spikes leave the
        // screen before they stop. Each spike is destroyed after five seconds regardless.
        var destPointX = _mainCam.ViewportToWorldPoint(new Vector2(-1, 0)).x;
        instant.transform.DOMoveX(destPointX, spikeSpeed).SetEase(Ease.Linear).SetSpeedBased(true);
        Destroy(instant, 5);
    }

    void InitPlanePosition()
    {
        bomberPlane.gameObject.SetActive(false);
        bomberPlane.transform.position = bomberPlane.CountNewPositionWithSameZ(transform);
    }

    void SpawnnPickupWhenRetreating()
    {
        // Wraps back to the first pickup after the last one.
        if (_pickupIndex == pickupsForFirstPhase.Length)
        {
            _pickupIndex = 0;
        }

        var prefab = pickupsForFirstPhase[_pickupIndex];
        var instant = Instantiate(prefab, pickupSpawner.position, prefab.transform.rotation);
        // Fireball pickups dropped here are made non-resettable, and every pickup dropped here is
        // removed after ten seconds.
        if (instant.CompareTag("AbilityPickup") && instant.GetComponent<FireballPickUp>())
        {
            instant.GetComponent<FireballPickUp>().isResetable = false;
        }

        Destroy(instant, 10);
        _pickupIndex++;
    }

    void MakeFireBallInTheCorner()
    {
        _fireballWeaponInCorner = Instantiate(weaponForSecondSpawner.gameObject, secondPickupSpawner.position, Quaternion.identity);
        var fireball = _fireballWeaponInCorner.GetComponent<FireballPickUp>();
        // This corner fireball reappears after secondWeaponRespawnDelay and is destroyed when
        // phase one ends.
        fireball.resetTime = secondWeaponRespawnDelay;
    }

    void DestroyFireBallInCorner()
    {
        Destroy(_fireballWeaponInCorner);
    }

    #endregion


    #region phase 2

    void StartSecondPhase()
    {
        idleLoopSoundSource.enabled = true;
        FlyUp();
    }

    void FlyUp()
    {

        // The first waypoint rises straight up to the height of the first fly point, and the path
        // then bends over to that point.
        var firstPoint = new Vector3(body.position.x, secondPhaseFlyPoints[0].position.y, body.position.z);
        List<Vector3> wayPoints = new List<Vector3>();
        wayPoints.Add(firstPoint);
        wayPoints.Add(secondPhaseFlyPoints[0].position);
        
        body.DOPath(wayPoints.ToArray(), flyUpSpeed, PathType.CatmullRom, PathMode.Ignore, 5)
                .SetSpeedBased(true)
                .SetEase(Ease.InSine)
                .OnComplete(OnFlyUpFinished);
    }

    void OnFlyUpFinished()
    {
        StartFlyFromSideToSide();
        StartMakingBoxes();
        bomberPlane.StartShooting();
        SwitchPickup();
    }

    void StartFlyFromSideToSide()
    {
        // Infinite yoyo between the body's current position and the second fly point; only DOKill
        // in Death stops it.
        body.DOMove(secondPhaseFlyPoints[1].position, flySpeed)
            .SetSpeedBased(true)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Yoyo);
    }

    void StartMakingBoxes()
    {
        StartCoroutine(MakingClastersOfBoxes());
    }

    IEnumerator MakingClastersOfBoxes()
    {
        // Runs until StopAllCoroutines is called in Death.
        while (true)
        {
            yield return StartCoroutine(MakingBoxesInsideClaster());
            yield return new WaitForSeconds(clasterDelay);
        }
    }

    IEnumerator MakingBoxesInsideClaster()
    {
        var boxCounter = boxInClasterCount;
        // Boxes that the box-destroying wall removed are gone from the list too.
        _spawnedBoxes.RemoveAll(b => b == null);
        // Recounts from the pruned list, so boxes destroyed between clusters free up capacity.
        _currentlyBoxesSpawned = _spawnedBoxes.Count;
        // A cluster ends early once the on-screen cap is reached. With 40 boxes per cluster and a
        // shield every 10, shields drop at counts 40, 30, 20 and 10, the first one together with
        // the first box. everyNumberUntilNewShieldMake must be non-zero, or the int remainder
        // throws.
        while (boxCounter != 0 && _currentlyBoxesSpawned < boxesOnScreenMaximalNumber)
        {
            
            MakeBox();
            if (boxCounter % everyNumberUntilNewShieldMake == 0)
            {
                MakeShieldPickup();
            }
            boxCounter--;
            _currentlyBoxesSpawned++;
            yield return new WaitForSeconds(boxDelay);
        }
    }

    void MakeBox()
    {
        PlaySoundAtPoint(boxDropSound);
        var index = Random.Range(0, boxPrefabs.Length);
        var prefab = boxPrefabs[index].gameObject;
        var instant = Instantiate(prefab, boxSpawner.position, Quaternion.identity);
        instant.transform.localScale = instant.transform.localScale * 2f;
        var box = instant.GetComponent<Box>();
        // The handler unsubscribes itself and lowers the count when the box is picked.
        box.OnObjectPicked += OnBoxDestroyed;
        _spawnedBoxes.Add(box);
    }

    void OnBoxDestroyed(ComboBonusElement thisBox)
    {
        thisBox.OnObjectPicked -= OnBoxDestroyed;
        _currentlyBoxesSpawned--;
    }

    void MakeShieldPickup()
    {
        var prefab = shieldPrefab.gameObject;
        var instant = Instantiate(prefab, shieldSpawner.position, Quaternion.identity);
        // A viewport y of -1 is one screen height below the view, so shields fall off screen. Each
        // shield is destroyed after four seconds.
        var destPointY = _mainCam.ViewportToWorldPoint(new Vector2(0, -1)).y;
        instant.transform.DOMoveY(destPointY, shiledFallSpeed).SetEase(Ease.Linear).SetSpeedBased(true);
        Destroy(instant, 4f);
    }

    void SwitchPickup()
    {
        // The pre-increment wraps to 0 after the last prefab.
        if (++_nextPickupIndex >= secondPhasePickupsPrefabs.Length)
        {
            _nextPickupIndex = 0;
        }
        var prefab = secondPhasePickupsPrefabs[_nextPickupIndex];
        var instant = Instantiate(prefab, secondPhasePickupSpawnPoint.position, Quaternion.identity);
        // Each pickup lives for 90% of the interval, so with pickupSwitchTime 1 it lasts 0.9 s and
        // the next one appears at 1 s. The method reschedules itself until CancelInvoke runs in
        // Death.
        Destroy(instant, pickupSwitchTime - 0.1f * pickupSwitchTime);
        Invoke("SwitchPickup", pickupSwitchTime);
    }

    #endregion
    
    /// <summary>
    /// Runs on the bomber plane's Death event. Tweens, coroutines and pending Invokes are all
    /// stopped before the object is destroyed.
    /// </summary>
    void Death()
    {
        body.DOKill();
        StopAllCoroutines();
        CancelInvoke();
        _levelCamera.CurrentCameraSpeed = _prevCamSpeed;
        
        Destroy(gameObject);
    }

    void PlaySoundAtPoint(AudioClip sound)
    {
        // Plays the clip at this component's position, not at the moving body's position.
        TTPlayClipAtPoint.playClipAtPoint(sound, transform.position, mixerGroup.mixerGroup, true, true);
    }
}
