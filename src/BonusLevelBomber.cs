/*
 * Runs one bomber sortie per StartBombing call. It counts the flight, raises the speed and
 * cooldown increments every Nth flight, shows the object and flies it along a Catmull-Rom path
 * from flyUpPoint to a bombing point. On arrival it starts a yoyo move, the layer-spawning and
 * sound coroutines, and a timer. When bombingTime runs out the timer stops them and flies the
 * bomber back down, then hides the object and invokes the stored callback. Spawned bombs fall to
 * below the screen and are destroyed after five seconds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusLevelBomber : MonoBehaviour 
{
    public Transform flyDownPoint;
    public Transform flyUpPoint;

    public BombingSettingsWithSpeed sideToSideBombingSettings;
    public BombingSettingsOnePoint oneSpotBombingSettings;

    public IncrementEveryIteration bombSpeedIncrement;
    public IncrementEveryIteration bombLayersCooldownIncrement;

    public AudioClip flyUpSound;
    public AudioClip flyDownSound;
    public AudioClip flyChangeDirectionSound;
    public AudioClip flyLoopSound;
    public AudioClip bombingLoopSound;

    public MixerGroupAttributeClass mixerGroup;
    public AudioSource audioSource;

    Camera _mainCam;

    /// <summary>
    /// Counts StartBombing calls; CheckIncrements uses it to raise difficulty every Nth flight.
    /// </summary>
    int _bomberFlyOutCount;

    /// <summary>
    /// Set on each flight and invoked once the fly-down path completes.
    /// </summary>
    System.Action _callBackAfterFlyDown;

    Tweener _moving;

    /// <summary>
    /// Kept so BombingTimeCounter can stop the exact coroutine instances started in StartBombs.
    /// </summary>
    IEnumerator _bombing;

    IEnumerator _bombSounding;

    void Start ()
    {
        _mainCam = Camera.main;

    }

	void Update () 
	{
		
	}

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Selects the settings set: true uses sideToSideBombingSettings, false uses
    /// oneSpotBombingSettings.
    /// </summary>
    bool WhatBombingStyleTurn
    {
        get
        {
            return true;
        }
    }
    
    public void StartBombing(System.Action callback = null)
    {
        // Incremented before CheckIncrements, so the first flight counts as 1; with
        // iterationsNumber 3 the increments apply on flights 3, 6, 9.
        _bomberFlyOutCount++;
        CheckIncrements();

        PlaySound(flyUpSound);
        // The loop clip is assigned to audioSource with looping on and the source enabled; the
        // fly-up sound plays as a one-shot.
        PlaySound(flyLoopSound, audioSource, true);

        _callBackAfterFlyDown = callback;

        gameObject.SetActive(true);
        var list = new List<Vector3>();
        list.Add(CountNewPositionWithSameZ(flyUpPoint));

        float flyUpSpeed = 0f;
        if (WhatBombingStyleTurn)
        {
            // The path ends at positionPoints[1], so the array needs at least two entries; the
            // yoyo move later heads toward positionPoints[0].
            list.Add(CountNewPositionWithSameZ(sideToSideBombingSettings.positionPoints[1]));
            flyUpSpeed = sideToSideBombingSettings.flyUpSpeed;
        }
        else
        {
            list.Add(CountNewPositionWithSameZ(oneSpotBombingSettings.positionPoint));
            flyUpSpeed = oneSpotBombingSettings.flyUpSpeed;
        }

        // Speed-based, so flyUpSpeed is units per second, not a duration.
        transform.DOPath(list.ToArray(), flyUpSpeed, PathType.CatmullRom).SetSpeedBased().SetEase(Ease.InSine).OnComplete(() => OnFlyUpFinished());
    }

    void OnFlyUpFinished()
    {
        if (WhatBombingStyleTurn)
            StartMovingFromSideToSide();
        StartBombs();

        StartBombingTimer();
    }

    void StartBombingTimer()
    {
        BombingSettings currenBombingSettings;
        if (WhatBombingStyleTurn)
            currenBombingSettings = sideToSideBombingSettings;
        else
            currenBombingSettings = oneSpotBombingSettings;

        StartCoroutine(BombingTimeCounter(currenBombingSettings));
    }

    IEnumerator BombingTimeCounter(BombingSettings bombingSettings)
    {
        yield return new WaitForSeconds(bombingSettings.bombingTime);
        StopCoroutine(_bombing);
        StopCoroutine(_bombSounding);
        // Kill(false) leaves the bomber where the yoyo stopped, so the descent path starts from
        // that spot.
        if (_moving != null && _moving.IsPlaying())
            _moving.Kill(false);
        FlyDown();
    }

    void StartMovingFromSideToSide()
    {
        _moving = transform.DOMove(sideToSideBombingSettings.positionPoints[0].position, sideToSideBombingSettings.flyBombingSpeed).SetSpeedBased().SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    void StartBombs()
    {
        BombingSettings currenBombingSettings;
        if (WhatBombingStyleTurn)
            currenBombingSettings = sideToSideBombingSettings;
        else
            currenBombingSettings = oneSpotBombingSettings;

        _bombing = Bombing(currenBombingSettings);
        StartCoroutine(_bombing);
        _bombSounding = BombSounding();
        StartCoroutine(_bombSounding);
    }

    IEnumerator Bombing(BombingSettings bombingSettings)
    {
        int iterator = 0;
        while (true)
        {
            // Wraps the layer index so layers repeat in order; with three layers it spawns 0, 1,
            // 2, 0, and so on.
            if (iterator >= bombingSettings.layers.Length)
                iterator = 0;
            MakeNewLayer(bombingSettings, iterator);
            iterator++;
            // The cooldown is read on every pass, including the increment and its 30% floor.
            yield return new WaitForSeconds(bombingSettings.LayerBombCooldown);
        }
    }

    void MakeNewLayer(BombingSettings bombingSettings, int index)
    {
        if (index < bombingSettings.layers.Length && bombingSettings.layers[index] != null)
        {
            // Each object in a layer uses the spawner with the same index, so bombSpawners must be
            // at least as long as the longest layer.
            for (int i = 0; i < bombingSettings.layers[index].objectsInLayer.Length; i++)
            {
                MakeNewBomb(bombingSettings, bombingSettings.layers[index].objectsInLayer[i], i);
            }
        }
    }

    void MakeNewBomb(BombingSettings bombingSettings, GameObject prefab, int spawnerIndex)
    {
        if (prefab == null)
            return;
        var newBomb = Instantiate(prefab, bombingSettings.bombSpawners[spawnerIndex].position, prefab.transform.rotation);
        // A viewport y of -1 is one screen height below the bottom edge, so bombs fall fully off
        // screen.
        var heightToMove = _mainCam.ViewportToWorldPoint(new Vector2(0, -1) ).y;
        newBomb.transform.DOMoveY(heightToMove, bombingSettings.BombSpeed).SetSpeedBased().SetEase(Ease.Linear);
        if (newBomb.CompareTag("AbilityPickup") && newBomb.GetComponent<ShieldPickUp>())
            newBomb.GetComponent<ShieldPickUp>().isResetable = false;
        if (newBomb.GetComponent<Box>())
            newBomb.transform.localScale *= 2f;
        // Destroyed after five seconds whether or not the fall has finished.
        Destroy(newBomb, 5f);
    }

    IEnumerator BombSounding()
    {
        while (true)
        {
            TTPlayClipAtPoint.playClipAtPoint(bombingLoopSound, transform.position, mixerGroup.mixerGroup, randomPitch: true);
            // Waits the clip's length so each copy starts as the previous one ends.
            yield return new WaitForSeconds(bombingLoopSound.length);
        }
    }

    void FlyDown()
    {
        float flyUpSpeed = 0f;
        if (WhatBombingStyleTurn)
            flyUpSpeed = sideToSideBombingSettings.flyUpSpeed;
        else
            flyUpSpeed = oneSpotBombingSettings.flyUpSpeed;

        var list = new List<Vector3>();
        list.Add(CountNewPositionWithSameZ(flyUpPoint));
        list.Add(CountNewPositionWithSameZ(flyDownPoint));
        transform.DOPath(list.ToArray(), flyUpSpeed, PathType.CatmullRom).SetSpeedBased().SetEase(Ease.InSine).OnComplete(()=>OnFlyDownFinished());
    }

    void OnFlyDownFinished()
    {
        gameObject.SetActive(false);
        if (_callBackAfterFlyDown != null)
            _callBackAfterFlyDown();
    }

    void PlaySound(AudioClip sound, AudioSource source = null, bool isLopp = false)
    {
        // Unity object truthiness: a null or destroyed source falls back to a one-shot at the
        // bomber's position.
        if (source)
        {
            source.loop = isLopp;
            source.clip = sound;
            source.enabled = true;
        }
        else
        {
            TTPlayClipAtPoint.playClipAtPoint(sound, transform.position, mixerGroup.mixerGroup, randomPitch: true);
        }
    }

    public Vector3 CountNewPositionWithSameZ(Transform newposTransform)
    {
        var thisPos = transform.position;
        // Takes x and y from the target but keeps this object's own z.
        thisPos = new Vector3(newposTransform.position.x, newposTransform.position.y, thisPos.z);
        return thisPos;
    }

    public void SetNePosition(Transform newPos)
    {
        transform.position = CountNewPositionWithSameZ(newPos);
    }

    void CheckIncrements()
    {
        if (_bomberFlyOutCount % bombSpeedIncrement.iterationsNumber == 0)
        {
            // Both settings sets get the same increment, so a change of bombing style keeps the
            // difficulty reached.
            sideToSideBombingSettings.speedIncrement += bombSpeedIncrement.incrementValue;
            oneSpotBombingSettings.speedIncrement += bombSpeedIncrement.incrementValue;
        }
        
        if (_bomberFlyOutCount % bombLayersCooldownIncrement.iterationsNumber == 0)
        {
            sideToSideBombingSettings.layerDelayIncrement += bombLayersCooldownIncrement.incrementValue;
            oneSpotBombingSettings.layerDelayIncrement += bombLayersCooldownIncrement.incrementValue;
        }
    }
}
