/*
 * Drives a helicopter enemy that waits until its attack trigger passes left of the main camera,
 * then follows a CatmullRom path while firing bursts, flies off diagonally and deactivates. Start
 * copies the path positions and reads the tween speed and starting health. LateUpdate watches the
 * trigger, and Moving disables it so the attack starts only once. Damage updates the health bar
 * and plays a short damaged animation. Death hides the bar, counts a monkey kill and plays the
 * death sound.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelicopterBehavior : DropableObject
{
    public Transform[] pathPoints;
    public Transform firePoint;
    public float startDelay = 1.0f;

    public BoxCollider2D triggerForAttack;

    public float bulletPower = 500f;
    public float reloadTime = 2f;
    public float shootDelayTime = 0.3f;
    public int burstCount = 5;
    public bool singleFire = true;
    public GameObject singleBulletPrefab;
    public GameObject tripleBulletPrefab;
    
    public Canvas HealthBar;
    public Image HealthBarImage;
   
   
    private float _maxHp;

    private int _fireHash = Animator.StringToHash("Fire");
    private int _DamagedHash = Animator.StringToHash("Damaged");
    private Vector3[] _movePoints;
    private float _tweenSpeed = 10f;
    private IEnumerator _damagedAnimation;

    public AudioSource audioSourceOnBody;
    public AudioAttributeClass deathSound;
    public AudioAttributeClass shotSound;
    public MixerGroupAttributeClass mixerGroup;

    public virtual void Start()
    {
        _tweenSpeed = FindObjectOfType<LevelCamera>().tweenSpeed;
        // Positions are copied once, so moving the path transforms later does not change the
        // route.
        _movePoints = new Vector3[pathPoints.Length];
        for (var i = 0; i < _movePoints.Length; i++)
        {
            _movePoints[i] = pathPoints[i].position;
        }
        // Starting health is the full-bar reference used by OnDamaged.
        _maxHp = CurrentHealth;
    }

    void StartMoveAndShoot()
    {
        Moving();
        ShootingWhileMoving();
    }

    void Moving()
    {
        // Disabling the trigger first stops LateUpdate from starting the path and the shooting
        // again.
        triggerForAttack.enabled = false;
        transform.DOPath(_movePoints, _tweenSpeed, PathType.CatmullRom, PathMode.Sidescroller2D, 10, Color.yellow)
                    .SetSpeedBased(true)
                    .SetEase(Ease.Linear)
                    .OnComplete(OnMoveEnd);
        if (!HealthBar.isActiveAndEnabled)
        {
            HealthBar.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Overridable; the base version runs StartShooting.
    /// </summary>
    protected virtual void ShootingWhileMoving()
    {
        StartCoroutine(StartShooting());
    }

    private void LateUpdate()
    {
        if (triggerForAttack.enabled)
        {
            if (triggerForAttack.transform.position.x < Camera.main.transform.position.x)
            {
                StartMoveAndShoot();
            }
        }
    }

    IEnumerator StartShooting()
    {
        yield return new WaitForSeconds(startDelay);
        // Loops until the object is deactivated, which stops its coroutines; Disappear does this
        // after the exit flight.
        while (true)
        {
            yield return StartCoroutine(BurstShooting());
            yield return new WaitForSeconds(reloadTime);
        }
    }

    IEnumerator BurstShooting()
    {
        int bulletCount = 0;
        // With burstCount 5 and shootDelayTime 0.3, a burst fires five shots about 1.5 s apart in
        // total, and then reloadTime follows.
        while (bulletCount != burstCount)
        {
            Shoot();
            bulletCount++;
            yield return new WaitForSeconds(shootDelayTime);
        }
    }

    protected void Shoot()
    {
        TTPlayClipAtPoint.playClipAtPoint(shotSound.clip, transform.position, mixerGroup.mixerGroup, 
            true, true);

        if (singleFire)
        {
            GameObject bullet = Instantiate(singleBulletPrefab, firePoint.position, Quaternion.identity);
            // Force goes along the bullet's negative right axis, which points left for an
            // unrotated prefab.
            bullet.GetComponent<Rigidbody2D>().AddForce(-bullet.transform.right * bulletPower);
        }
        else
        {
            GameObject bullet = Instantiate(tripleBulletPrefab, firePoint.position, Quaternion.identity);
            // The triple prefab holds several bodies, and each is pushed along its own negative
            // right axis, so they spread according to their rotations.
            var bulletBodies = bullet.GetComponentsInChildren<Rigidbody2D>();
            for (int i = 0; i < bulletBodies.Length; i++)
            {
                bulletBodies[i].AddForce(-bulletBodies[i].transform.right * bulletPower);
            }
        }
        objectAnimator.SetTrigger(_fireHash);
    }

    /// <summary>
    /// The empty override drops the base trigger handling.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D other)
    {
        
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        base.OnCollisionEnter2D(other);
        if (other.gameObject.CompareTag("Player"))
        {
            // Touching the player costs it one hit point, in addition to the base collision
            // handling.
            other.gameObject.GetComponent<Character>().ChangeHp(-1);
        }
    }

    protected override void OnDamaged(float curHealth)
    {
        HealthBarImage.fillAmount = curHealth / _maxHp;
        // The null check keeps only one damaged animation running; hits during its 0.5 s only
        // refresh the bar.
        if (_damagedAnimation == null)
        {
            _damagedAnimation = DamagedCounter();
            StartCoroutine(_damagedAnimation);
        }
    }

    private IEnumerator DamagedCounter()
    {
        objectAnimator.SetBool(_DamagedHash, true);
        yield return new WaitForSeconds(0.5f);
        objectAnimator.SetBool(_DamagedHash, false);
        _damagedAnimation = null;
    }
    
    private void OnMoveEnd()
    {
        HealthBar.gameObject.SetActive(false);
        // The exit flight goes 100 units right and 100 units up at three times the path speed.
        transform.DOMove(new Vector2(transform.position.x + 100.0f, transform.position.y + 100.0f), _tweenSpeed*3.0f)
                    .SetSpeedBased(true)
                    .OnComplete(Disappear);
    }

    private void Disappear()
    {
        gameObject.SetActive(false);
    }

    protected override void OnDeath()
    {
        base.OnDeath();
        HealthBar.gameObject.SetActive(false);
        UserMissionManager.CountMonkeyKilled(AbilityManager.ActiveAbilities.None);
        PlayDeathSound();
    }

    private void PlayDeathSound()
    {
        // Stops the looping body sound, if there is one, before the one-shot death clip plays.
        if (audioSourceOnBody)
        {
            audioSourceOnBody.Stop();
        }
        TTPlayClipAtPoint.playClipAtPoint(deathSound.clip, transform.position, 
            mixerGroup.mixerGroup, true, true);
    }
}
