/*
 * Aims a turret at a target and fires bullet prefabs. On each enable, one burst coroutine is
 * created that raises a wake-up event and then loops: it fires a burst, then waits
 * IntervalBetweenShoot. It starts in Start when no trigger is active, or when the trigger fires,
 * which also targets the Character. Other methods fire single timed shots at given targets. A
 * parent MonkeyThatSitsOnTower can freeze aiming and firing.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShotObstacle : MonoBehaviour
{
    public GameObject shotPrefab;
    public AudioAttributeClass shotSound;
    public MixerGroupAttributeClass audioGroupMixer;

    public Transform spawnPoint;
    public float BulletSpeed = 100f;
    public int shotsNumberInBurst = 3;
    public float IntervalBetweenBullet = 0.5f;
    public float IntervalBetweenShoot = 3;
    private AudioSource audioSource;
    public float rotationSpeed = 10f;

    public event Action OnWakeUp;
    public event Action OnShot;

    public TriggerObject triggerObject;

    /// <summary>
    /// When true, Start does not begin firing on its own; the trigger handler still starts it.
    /// </summary>
    public bool noStartShottingOnAwakeOrTrigger = false;

    /// <summary>
    /// Kept so StopShooting stops the same enumerator StartShooting runs; starting it again
    /// continues from its last yield instead of restarting.
    /// </summary>
    private IEnumerator _shooting;
    private Vector2 _targetRotation = Vector2.zero;
    private Transform _target;
    private bool _isFreezed = false;
    private MonkeyThatSitsOnTower _monkey;

    public bool canRotateOn180NotOnly90 = false;

    /// <summary>
    /// Lower bound for the aim's y component: 0 keeps aim in the upper-left quarter, -1 opens the
    /// whole left half.
    /// </summary>
    private float _yClamp = 0f;

    void OnEnable()
    {
        _monkey = GetComponentInParent<MonkeyThatSitsOnTower>();
        if (triggerObject)
        {
            triggerObject.OnTriggered += TriggerObject_OnTriggered;
        }
        _shooting = TripleShoot();
        if (_monkey != null)
        {
            _monkey.OnIcedState += OnIcedState;
        }
    }

    void OnDisable()
    {
        if(triggerObject)
        {
            triggerObject.OnTriggered -= TriggerObject_OnTriggered;
        }
        if (_monkey != null)
        {
            _monkey.OnIcedState -= OnIcedState;
        }
    }

    void TriggerObject_OnTriggered()
    {
        triggerObject.OnTriggered -= TriggerObject_OnTriggered;
        _target = FindObjectOfType<Character>().transform;
        StartShooting();
    }

    void Start ()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = shotSound.clip;
        audioSource.outputAudioMixerGroup = audioGroupMixer.mixerGroup;

        if(canRotateOn180NotOnly90)
        {
            _yClamp = -1;
        }

        if (!(triggerObject && triggerObject.gameObject.activeInHierarchy))
        {
            if (!noStartShottingOnAwakeOrTrigger)
            {
                StartShooting();
            }
        }
    }

    void OnIcedState(bool value)
    {
        _isFreezed = value;
    }
	
	void Update ()
    {
        if(_target == null || _isFreezed)
        {
            return;
        }
        _targetRotation = (_target.position - transform.position).normalized;
        // Clamping x to [-1, 0] and y to [_yClamp, 1] keeps the barrel facing left; a direction of
        // (0.6, 0.8) becomes (0, 0.8), pointing straight up.
        transform.up =
            new Vector2(Mathf.Clamp(_targetRotation.x, -1f, 0f), Mathf.Clamp(_targetRotation.y, _yClamp, 1f));
    }

    IEnumerator TripleShoot()
    {
        WakeUpMessage();

        for (; ; )
        {            
		    for(int i = 0; i < shotsNumberInBurst; i++)
            {
                Shoot();

                // Waits only between bullets, not after the last, so a burst of 3 has two short
                // waits before the long pause.
                if(shotsNumberInBurst > 1 && i < shotsNumberInBurst-1)
                {
                    yield return new WaitForSeconds(IntervalBetweenBullet);
                }
            }

            yield return new WaitForSeconds(IntervalBetweenShoot);
        }
    }

    void Shoot()
    {     
        // Frozen shots are skipped while the loop keeps its timing, so firing resumes on schedule.
        if (_isFreezed)
        {
            return;
        }

        ShotMessage();

        var bullet = Instantiate (shotPrefab, spawnPoint.transform.position, Quaternion.identity);
        var speed = BulletSpeed;
        // A function set through SetArrayOfTargetsAndWaitTimes replaces the base speed for every
        // later shot, burst shots included.
        if (BulletSpeedIncrement != null )
        {
            speed = BulletSpeedIncrement(BulletSpeed);
        }
        bullet.GetComponent<Rigidbody2D>().AddForce(transform.up * speed);
        audioSource.Play();
        Destroy(bullet, 6f);
    }

    void ShotMessage()
    {
        if(OnShot != null)
        {
            OnShot();
        }
    }

    void WakeUpMessage()
    {
        if(OnWakeUp != null)
        {
            OnWakeUp();
        }
    }

    public void StopShooting()
    {
        StopCoroutine(_shooting);
    }

    public void StartShooting(Transform newTarget = null)
    {
        if(newTarget)
        {
            _target = newTarget;
        }
        StartCoroutine(_shooting);
    }

    public void SetNewTarget(Transform newTarget)
    {
        _target = newTarget;
    }

    private Func<float, float> BulletSpeedIncrement = null;

    public void SetArrayOfTargetsAndWaitTimes(float[] delays, Transform[] targets, Func<float, float> IncrementMethod = null)
    {
        // A null argument keeps any function set earlier.
        if (IncrementMethod != null)
        {
            BulletSpeedIncrement = IncrementMethod;
        }
        StartCoroutine(ManyShotsAfterWaits(delays, targets));
    }

    IEnumerator ManyShotsAfterWaits(float[] delays, Transform[] targets)
    {
        // Delays and targets are paired by index, and each delay counts from the previous shot, so
        // delays {1, 2} fire at about 1 s and 3 s.
        for(int i = 0; i < delays.Length; i++)
        {
            SetNewTarget(targets[i]);
            yield return SingleShotAfterWait(delays[i]);
        }
    }

    public void SetNewTargetAndShootItAfterTime(Transform newTarget, float waitTime)
    {
        SetNewTarget(newTarget);
        StartCoroutine(SingleShotAfterWait(waitTime));
    }

    IEnumerator SingleShotAfterWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Shoot();
    }

    public void StopShootingFromPattern()
    {
        StartCoroutine(StopShootingFromPatternAfterDElay());
    }

    IEnumerator StopShootingFromPatternAfterDElay()
    {
        yield return new WaitForSeconds(0.3f);
        // Stops every coroutine on this behaviour, including the burst loop and pending single
        // shots.
        StopAllCoroutines();
    }

}
