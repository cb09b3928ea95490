/*
 * Runs a staged boss fight on one object. A trigger makes the hidden body slide into view at the
 * camera's right edge. The boss then takes damage through a different collider in each stage:
 * grenade hits, bullets during the flame patterns from the mines, and bullets during the dashes.
 * currentHp and _isInvicible are shared by all three damage handlers. Most started coroutines are
 * kept in fields so that stage changes and Death can stop them. Handlers are subscribed in
 * OnEnable and removed in OnDisable. Death hides the fight and, once the explosion animation has
 * played, disables the object and restores the camera speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

#pragma warning disable 618

public class IronBossScript : MonoBehaviour
{
    public Transform ironBossBody;
    public TriggerObject comeOuTriggerObject;
    public Transform comeOutPoint;
    public GameObject defaultCollider;
    public IronBossHpBar ironBossHpBarObject;
    public IronBossAnimationController animationController;
    /// <summary>
    /// Starting value for the hp bar in OnEnable. Every damage handler lowers it, and the bar is
    /// refreshed after each hit.
    /// </summary>
    public float currentHp = 100;
    public float comeOutPause = 2;
    public float comeOutTime = 2;
    public int coinsNumber = 7;
    public int heartsNumberAfterFirstPhase = 2;
    public int heartsNumberAfterSecondPhase = 1;
    /// <summary>
    /// Gates all three damage handlers. It is true from OnEnable until StartFirstPhase, is set
    /// again whenever a stage ends, and is set for good by Death.
    /// </summary>
    private bool _isInvicible;
    /// <summary>
    /// Chooses the heart count in InstatiateCoints: 1 uses heartsNumberAfterFirstPhase and 2 uses
    /// heartsNumberAfterSecondPhase. Any later value falls back to one heart. It is incremented
    /// after each drop.
    /// </summary>
    private int _lastPhaseNumber = 1;
    public ParticleSystem smoke;

    public List<Transform> coinsPoints;
    public GameObject coinPrefab;
    public GameObject heartPrefab;
    public LevelCamera mainCamera;
    public Transform cameraParent;
    /// <summary>
    /// Camera speed saved when the camera stop trigger fires, and written back in SwitchOffGO.
    /// </summary>
    private float _camPrevSpeed;
    public GameObject attackSign;

    public static event Action BeginFlame;

    public List<Transform> firstPhasePoints;
    public List<Transform> grenadesTargetPoints;
    public IronBossGrenade grenadePrefab;
    public Transform grenadesLauncher;
    public ColliderObject phaseOneCollider;
    [Header("First Phase")]
    public float pauseBeforeFirstPhase = 2;
    public float pauseBeforeGrenade = 1f;
    /// <summary>
    /// Used as units per second by all three movement loops: travel time is distance divided by
    /// this speed.
    /// </summary>
    public float firstPhaseMovemebtSpeed = 10;

    public int grenadesNumber = 3;
    public float grenadesBurstCoolDown = 1f;
    public float grenadeFlyTime = 1.5f;
    public float grenadeDamage = 6f;
    private IEnumerator _firstPhaseLoop;
    private IEnumerator _grenadesRoutine;

    public ShieldPickUp[] shieldPickUps;
    public TriggerObject[] attackSignTriggers;

    public float sleepBeforeSecondPhase = 1;

    [Header("Second Phase")]
    public List<Transform> secondPhasePoints;
    private IEnumerator _secondPhaseLoop;

    public float flameDamageTaken = 6f;
    public float pauseBeforeFlame = 1f;
    public float flamesBurstCoolDown = 2f;
    public float flamesBetweenPatternsCoolDown = 2f;

    private IEnumerator _flamesRoutine;

    public GameObject mines;
    public GameObject collectables;
    public GameObject weaponForSecondPhase;
    public List<IronBossMine> minesObjects;
    public TriggerObject phaseTwoCollider;

    public TriggerObject cameraStopTriggerObject;

    public float sleepBeforeThirdPhase = 1f;

    [Header("Third Phase")]
    public List<Transform> thirdPhasePoints;
    private IEnumerator _thirdPhaseLoop;

    public float pauseBeforeDash = 1f;
    public float dashBurstCoolDown = 1f;
    public float dashTime = 1.2f;

    private IEnumerator _dashRoutine;
    /// <summary>
    /// Holds only the most recently started Dash, so Death can stop the current out-and-back move.
    /// </summary>
    private IEnumerator _singleDash;

    public int thirdPhaseDamageDealingToPlayer = 1;
    public TriggerObject thirdPhaseColliderDamager;

    public float thirdPhaseDamageGetting = 1f;
    public TriggerObject thirdPhaseColliderDamagListener;
    public List<Transform> thirdPhaseTargets;
    public GameObject weaponForThirdPhase;

    /// <summary>
    /// Starts invulnerable with the body hidden, wires every trigger and collider handler, and
    /// sizes the hp bar from the inspector value of currentHp.
    /// </summary>
    private void OnEnable()
    {
        _isInvicible = true;

        comeOuTriggerObject.OnTriggered += ComeOuTriggerObjectOnTriggered;

        phaseOneCollider.TagToCheck = "BossGrenade";
        phaseOneCollider.OnCollided += PhaseOneCollider_OnCollided;

        phaseTwoCollider.TagToCheck = "Bullet";
        phaseTwoCollider.OnTriggered += PhaseTwoCollider_OnCollided;

        thirdPhaseColliderDamager.OnTriggered += ThirdPhaseCollider_OnTriggered;

        thirdPhaseColliderDamagListener.TagToCheck = "Bullet";
        thirdPhaseColliderDamagListener.OnTriggered += ThirdPhaseColliderDamagListener_OnTriggered;

        // The boss root follows cameraParent, so the phase points under it move with the camera.
        transform.SetParent(cameraParent);

        ironBossBody.gameObject.SetActive(false);

        foreach (var item in shieldPickUps)
        {
            item.ShieldPickedUp += OnShieldPickedUp;
        }

        cameraStopTriggerObject.OnTriggered += CameraStopTriggerObject_OnTriggered;

        attackSign.SetActive(false);
        foreach (var item in attackSignTriggers)
        {
            item.OnTriggered += AttackSignOnTriggered;
        }

        ironBossHpBarObject.InitiateHpBar(currentHp);
    }

    /// <summary>
    /// Mirrors OnEnable. Removing the camera stop handler is a no-op if
    /// CameraStopTriggerObject_OnTriggered has already unsubscribed itself, because removing an
    /// absent delegate does nothing in C#.
    /// </summary>
    private void OnDisable()
    {
        comeOuTriggerObject.OnTriggered -= ComeOuTriggerObjectOnTriggered;
        phaseOneCollider.OnCollided -= PhaseOneCollider_OnCollided;

        phaseTwoCollider.OnTriggered -= PhaseTwoCollider_OnCollided;

        thirdPhaseColliderDamager.OnTriggered -= ThirdPhaseCollider_OnTriggered;
        thirdPhaseColliderDamagListener.OnTriggered -= ThirdPhaseColliderDamagListener_OnTriggered;

        foreach (var item in shieldPickUps)
        {
            item.ShieldPickedUp -= OnShieldPickedUp;
        }

        cameraStopTriggerObject.OnTriggered -= CameraStopTriggerObject_OnTriggered;

        foreach (var item in attackSignTriggers)
        {
            item.OnTriggered -= AttackSignOnTriggered;
        }
    }

    private void ComeOuTriggerObjectOnTriggered()
    {
        // The entrance trigger is switched off so the boss comes out only once.
        comeOuTriggerObject.gameObject.SetActive(false);
        ComeOut();
    }

    private void ComeOut()
    {
        ironBossBody.gameObject.SetActive(true);
        StartCoroutine(ComingOut());
    }

    /// <summary>
    /// anchor is the world x at 85% of the viewport width, recomputed each frame because the camera
    /// keeps moving. The lerp factor timer/comeOutTime starts at 0, so the first frame does not
    /// move the body. At t &gt;= 1 the body lands exactly on the anchor, which ends the loop.
    /// Example: with comeOutTime 2, at timer 1 each frame closes half the remaining gap. If the
    /// body already starts left of the anchor, the first phase begins immediately.
    /// </summary>
    private IEnumerator ComingOut()
    {
        anchor = Camera.main.ViewportToWorldPoint(new Vector2(0.85f, 0f)).x;
        float timer = 0;
        while (ironBossBody.position.x > anchor)
        {
            Vector2 pos = new Vector2(anchor, cameraParent.position.y);
            ironBossBody.position = Vector3.Lerp(ironBossBody.position, pos, timer / comeOutTime);
            yield return null;
            timer += Time.deltaTime;
            anchor = Camera.main.ViewportToWorldPoint(new Vector2(0.85f, 0f)).x;
        }

        StartFirstPhase();
    }

    /// <summary>
    /// Ends the entrance: the boss becomes damageable and the hp bar appears.
    /// </summary>
    private void StartFirstPhase()
    {
        _isInvicible = false;
        ironBossHpBarObject.gameObject.SetActive(true);
        animationController.PlayFromZeroStateToFirstState();
    }

    /// <summary>
    /// Cycles through firstPhasePoints without end; only StopCoroutine ends it. Example: a distance
    /// of 20 at speed 10 gives wayTime 2, so it waits 3 s with pauseBeforeGrenade 1. It then waits
    /// out the 3 x 1 s burst returned by ThrowGrenades, and then 1 s more. Distance is measured
    /// from the root transform, not from ironBossBody.
    /// </summary>
    private IEnumerator FirstPhaseLoop()
    {
        int i = 0;
        while (true)
        {
            float distance = Vector3.Distance(transform.position, firstPhasePoints[i].position);
            float wayTime = distance / firstPhaseMovemebtSpeed;
            ironBossBody.DOMove(firstPhasePoints[i].position, wayTime).SetEase(Ease.Linear);
            yield return new WaitForSeconds(pauseBeforeGrenade + wayTime);

            yield return new WaitForSeconds(ThrowGrenades(i));

            yield return new WaitForSeconds(pauseBeforeGrenade);
            if (i + 1 >= firstPhasePoints.Count) i = 0;
            else i++;
        }
    }

    /// <summary>
    /// Returns how long the burst lasts, so the caller's wait matches it. Each call overwrites
    /// _grenadesRoutine with the newest burst.
    /// </summary>
    private float ThrowGrenades(int positionIndex)
    {
        _grenadesRoutine = ThrowGrenadesRoutine(positionIndex);
        StartCoroutine(_grenadesRoutine);
        return grenadesBurstCoolDown * grenadesNumber;
    }

    /// <summary>
    /// Each throw draws its target index independently, so the same point can be hit more than once
    /// in a burst.
    /// </summary>
    private IEnumerator ThrowGrenadesRoutine(int positionIndex)
    {
        int j = 0;
        for (int i = 0; i < grenadesNumber; i++)
        {
            j = UnityEngine.Random.Range(0, grenadesTargetPoints.Count);
            LaunchGrenade(grenadesTargetPoints[j].position);
            j++;
            yield return new WaitForSeconds(grenadesBurstCoolDown);
        }
    }

    /// <summary>
    /// Shows the attack sign and fires a volley half a second later. Invoke looks the method up by
    /// name, so renaming GrenadesLaunchTriggered breaks this call.
    /// </summary>
    private void OnShieldPickedUp()
    {
        AttackSignOnTriggered();
        Invoke("GrenadesLaunchTriggered", .5f);
    }

    /// <summary>
    /// Launches the whole volley in one frame, cycling through the targets in order and wrapping to
    /// 0. Example: 3 grenades and 2 targets hit 0, 1, 0.
    /// </summary>
    public void GrenadesLaunchTriggered()
    {
        animationController.PlayShootFirstState();
        int j = 0;
        for (int i = 0; i < grenadesNumber; i++)
        {
            if (j == grenadesTargetPoints.Count) j = 0;
            LaunchGrenade(grenadesTargetPoints[j].position);
            j++;
        }
    }

    private void LaunchGrenade(Vector3 target)
    {
        // These values are written onto the prefab itself before Instantiate, not onto the new
        // object.
        grenadePrefab.originPosition = phaseOneCollider.transform.position;
        grenadePrefab.targetFlyTime = grenadeFlyTime;
        GameObject obj = Instantiate(grenadePrefab.gameObject, grenadesLauncher.position, grenadePrefab.transform.rotation);
        Vector3 vel = CalculateBestThrowSpeed(grenadesLauncher.position, target, grenadeFlyTime);
        // The vector from CalculateBestThrowSpeed is passed to AddForce in its default force mode.
        obj.GetComponent<Rigidbody2D>().AddForce(vel);
    }

    /// <summary>
    /// Projectile kinematics. Horizontal speed is horizontal distance over time, and vertical speed
    /// is dy/t plus ½gt to make up for the drop under gravity. It uses the 3D Physics.gravity, not
    /// Physics2D. Example: dx 6, dy 0, t 1.5 and g 9.81 give (4, 7.36, 0).
    /// </summary>
    public static Vector3 CalculateBestThrowSpeed(Vector3 origin, Vector3 target, float timeToTarget)
    {
        // Calculate vectors
        Vector3 toTarget = target - origin;
        Vector3 toTargetXZ = toTarget;
        toTargetXZ.y = 0;

        // Calculate distances
        float yDifference = toTarget.y;
        float xzDifference = toTargetXZ.magnitude;

        // Calculate speed to fire at in order to reach the target in the specified time
        float velocityY = (yDifference / timeToTarget) + 0.5f * Physics.gravity.magnitude * timeToTarget;
        float speedXZ = xzDifference / timeToTarget;

        // Create and return the resulting velocity vector
        Vector3 result = toTargetXZ.normalized;
        result *= speedXZ;
        result.y = velocityY;

        return result;
    }

    /// <summary>
    /// Only grenade-tagged hits count here. The damage animation plays only while hp is at least
    /// 71. This handler never ends the stage, whatever the hp.
    /// </summary>
    private void PhaseOneCollider_OnCollided()
    {
        if (_isInvicible) return;
        currentHp -= grenadeDamage;
        ironBossHpBarObject.ChangeHpBarWithCurrentHp(currentHp);
        if (!(currentHp < 71)) animationController.PlayDamage();
    }

    /// <summary>
    /// Stops the grenade loops, hides the grenade collider and drops coins. StartSecondPhase runs
    /// after the explosion clip length returned by the controller plus sleepBeforeSecondPhase.
    /// </summary>
    private void EndFirstPhase()
    {
        _isInvicible = true;
        StopCoroutine(_grenadesRoutine);
        StopCoroutine(_firstPhaseLoop);
        phaseOneCollider.gameObject.SetActive(false);
        // startSize is the obsolete ParticleSystem property that warning 618, disabled at the top,
        // covers.
        smoke.startSize = 5f;
        Invoke("StartSecondPhase", animationController.PlayExplodeFirstState() + sleepBeforeSecondPhase);
        InstatiateCoints();
    }

    /// <summary>
    /// Reached through Invoke from EndFirstPhase or from the camera stop trigger. The spawned
    /// weapon pick-up is kept in _weapon so SwitchOffGO can destroy it.
    /// </summary>
    private void StartSecondPhase()
    {
        _isInvicible = false;
        mines.SetActive(true);
        var weapon = Instantiate(weaponForSecondPhase, collectables.transform.position, Quaternion.identity);
        weapon.GetComponent<FireballPickUp>().resetTime = 6;
        weapon.AddComponent<MagnitToCharacter>();
        _weapon = weapon;
        phaseTwoCollider.gameObject.SetActive(true);
        _secondPhaseLoop = SecondPhaseLoop();
        StartCoroutine(_secondPhaseLoop);
        ShootFlames();
    }

    /// <summary>
    /// Same move-and-wait cycle as the first phase, but measured from ironBossBody and with no
    /// attack started per point. Flames run in their own routine.
    /// </summary>
    private IEnumerator SecondPhaseLoop()
    {
        int i = 0;
        while (true)
        {
            float distance = Vector3.Distance(ironBossBody.position, secondPhasePoints[i].position);
            float wayTime = distance / firstPhaseMovemebtSpeed;
            ironBossBody.DOMove(secondPhasePoints[i].position, wayTime).SetEase(Ease.Linear);
            yield return new WaitForSeconds(pauseBeforeFlame + wayTime);

            // Matches the forward sweep plus one gap. Example: 5 mines with both cooldowns at 2
            // gives 12 s.
            yield return new WaitForSeconds(flamesBurstCoolDown * minesObjects.Count + flamesBetweenPatternsCoolDown);

            yield return new WaitForSeconds(pauseBeforeFlame);
            if (i + 1 >= secondPhasePoints.Count) i = 0;
            else i++;
        }
    }

    /// <summary>
    /// Returns the length of one sweep: one burst interval per mine.
    /// </summary>
    private float ShootFlames()
    {
        _flamesRoutine = ShootFlamesRoutine();
        StartCoroutine(_flamesRoutine);
        return flamesBurstCoolDown * minesObjects.Count;
    }

    /// <summary>
    /// After a 1.29 s delay it loops forever. A forward sweep lights mine i and mine i+2 (wrapped),
    /// and a reverse sweep lights i and i-2 (wrapped). Then even and odd mines fire in alternation,
    /// twice, with the order swapped. Example with 5 mines: forward pairs (0,2), (1,3), (2,4),
    /// (3,0), (4,1); reverse pairs (4,2), (3,1), (2,0), (1,4), (0,3). The wrapped index stays in
    /// range only with at least two mines.
    /// </summary>
    private IEnumerator ShootFlamesRoutine()
    {
        yield return new WaitForSeconds(1.29f);
        while (true)
        {
            for (int i = 0; i < minesObjects.Count; i++)
            {
                minesObjects[i].EnableFlame();

                if (i + 2 < minesObjects.Count)
                    minesObjects[i + 2].EnableFlame();
                else
                    minesObjects[i + 2 - minesObjects.Count].EnableFlame();

                yield return new WaitForSeconds(flamesBurstCoolDown);
            }

            yield return new WaitForSeconds(flamesBetweenPatternsCoolDown);

            for (int i = minesObjects.Count - 1; i >= 0; i--)
            {
                minesObjects[i].EnableFlame();

                if (i - 2 >= 0)
                    minesObjects[i - 2].EnableFlame();
                else
                    minesObjects[minesObjects.Count + i - 2].EnableFlame();

                yield return new WaitForSeconds(flamesBurstCoolDown);
            }

            yield return new WaitForSeconds(flamesBetweenPatternsCoolDown);

            for (int i = minesObjects.Count - 1; i >= 0; i--)
            {
                if (i % 2 == 0) minesObjects[i].EnableFlame();
            }
            yield return new WaitForSeconds(flamesBurstCoolDown);

            for (int i = minesObjects.Count - 1; i >= 0; i--)
            {
                if (i % 2 != 0) minesObjects[i].EnableFlame();
            }
            yield return new WaitForSeconds(flamesBetweenPatternsCoolDown + flamesBurstCoolDown);

            for (int i = minesObjects.Count - 1; i >= 0; i--)
            {
                if (i % 2 != 0) minesObjects[i].EnableFlame();
            }
            yield return new WaitForSeconds(flamesBurstCoolDown);

            for (int i = minesObjects.Count - 1; i >= 0; i--)
            {
                if (i % 2 == 0) minesObjects[i].EnableFlame();
            }

            yield return new WaitForSeconds(flamesBetweenPatternsCoolDown + flamesBurstCoolDown);
        }
    }

    /// <summary>
    /// Bullet hits during the flame stage. Example: from 100 hp at 6 per hit, the 17th hit leaves
    /// -2, which is below 1, so the stage ends and Death runs.
    /// </summary>
    private void PhaseTwoCollider_OnCollided()
    {
        if (_isInvicible) return;
        currentHp -= flameDamageTaken;
        ironBossHpBarObject.ChangeHpBarWithCurrentHp(currentHp);
        if (currentHp < 1) {
            EndSecondPhase();
            Death();
        }
        else animationController.PlayDamage();
    }

    /// <summary>
    /// The early return makes repeated calls do nothing once the boss is invulnerable.
    /// </summary>
    private void EndSecondPhase()
    {
        if (_isInvicible) return;
        _isInvicible = true;
        if (_flamesRoutine != null)
            StopCoroutine(_flamesRoutine);
        StopCoroutine(_secondPhaseLoop);
        mines.SetActive(false);
        phaseTwoCollider.gameObject.SetActive(false);
    }
    /// <summary>
    /// Deals contact damage to the player with no _isInvicible check, so it hurts even while the
    /// boss cannot be damaged. The Character is looked up anew on each hit.
    /// </summary>
    private void ThirdPhaseCollider_OnTriggered()
    {
        FindObjectOfType<Character>().ChangeHp(-thirdPhaseDamageDealingToPlayer);
    }

    /// <summary>
    /// Turns on both third-phase colliders and starts the dash loop.
    /// </summary>
    private void StartThirdPhase()
    {
        _isInvicible = false;
        thirdPhaseColliderDamager.gameObject.SetActive(true);
        thirdPhaseColliderDamagListener.gameObject.SetActive(true);
        _thirdPhaseLoop = ThirdPhaseLoop();
        StartCoroutine(_thirdPhaseLoop);
    }

    /// <summary>
    /// 1 switches to dashing and 2 switches to mines; any other value is ignored.
    /// </summary>
    public void ChangeState(int i)
    {
        switch (i)
        {
            case 1:
                ChangeStateToDash();
                break;
            case 2:
                ChangeStateToMines();
                break;
        }
    }

    /// <summary>
    /// Swaps the dash colliders for the bullet collider used with the mines. It neither restarts a
    /// loop nor changes invulnerability, and the clip length returned by PlayExplodeFirstState is
    /// discarded here.
    /// </summary>
    public void ChangeStateToMines()
    {
        thirdPhaseColliderDamager.gameObject.SetActive(false);
        thirdPhaseColliderDamagListener.gameObject.SetActive(false);
        smoke.startSize = 9f;
        animationController.PlayExplodeFirstState();
        phaseTwoCollider.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same cycle as the first phase, waiting out the whole dash sequence at each point. Each index
    /// must be valid in both thirdPhasePoints and thirdPhaseTargets.
    /// </summary>
    private IEnumerator ThirdPhaseLoop()
    {
        int i = 0;
        while (true)
        {
            float distance = Vector3.Distance(transform.position, thirdPhasePoints[i].position);
            float wayTime = distance / firstPhaseMovemebtSpeed;
            ironBossBody.DOMove(thirdPhasePoints[i].position, wayTime).SetEase(Ease.Linear);
            yield return new WaitForSeconds(pauseBeforeDash + wayTime);

            yield return new WaitForSeconds(MakeDashes(i));

            yield return new WaitForSeconds(pauseBeforeDash);
            if (i + 1 >= thirdPhasePoints.Count) i = 0;
            else i++;
        }
    }

    /// <summary>
    /// Each of the thirdPhaseTargets.Count dashes takes one cooldown plus two moves. Example: 3
    /// targets, cooldown 1 and dashTime 1.2 give 10.2 s.
    /// </summary>
    private float MakeDashes(int index)
    {
        _dashRoutine = DashRoutine(index);
        StartCoroutine(_dashRoutine);
        return thirdPhaseTargets.Count * (dashBurstCoolDown + (dashTime * 2));
    }

    /// <summary>
    /// Dashes first at the target with the matching index, then at every other target. Each dash
    /// returns to the same phase point.
    /// </summary>
    private IEnumerator DashRoutine(int index)
    {
        _singleDash = Dash(thirdPhaseTargets[index].position, thirdPhasePoints[index].position);
        StartCoroutine(_singleDash);
        yield return new WaitForSeconds(dashBurstCoolDown + (dashTime * 2));
        for (int i = 0; i < thirdPhaseTargets.Count; i++)
        {
            if (i != index)
            {
                _singleDash = Dash(thirdPhaseTargets[i].position, thirdPhasePoints[index].position);
                StartCoroutine(_singleDash);
                yield return new WaitForSeconds(dashBurstCoolDown + (dashTime * 2));
            }
        }
    }

    /// <summary>
    /// Moves out in dashTime, then back in dashTime, and ends the dash animation after the return.
    /// </summary>
    private IEnumerator Dash(Vector3 target, Vector3 start)
    {
        animationController.PlayStartDashThirdPhase();
        ironBossBody.DOMove(target, dashTime).SetEase(Ease.Linear);
        yield return new WaitForSeconds(dashTime);
        ironBossBody.DOMove(start, dashTime).SetEase(Ease.Linear);
        yield return new WaitForSeconds(dashTime);
        animationController.PlayStoptDashThirdPhase();
    }

    /// <summary>
    /// Bullet hits during dashing. Death triggers at &lt;= 0 here, unlike &lt; 1 in the flame
    /// stage, which differs only when hp is fractional.
    /// </summary>
    private void ThirdPhaseColliderDamagListener_OnTriggered()
    {
        if (_isInvicible) return;
        currentHp -= thirdPhaseDamageGetting;
        ironBossHpBarObject.ChangeHpBarWithCurrentHp(currentHp);
        if (currentHp <= 0) Death();
        else animationController.PlayDamage();
    }

    /// <summary>
    /// Hides the grenade collider and enables the dash colliders, but does not start
    /// ThirdPhaseLoop.
    /// </summary>
    public void ChangeStateToDash()
    {
        phaseOneCollider.gameObject.SetActive(false);
        smoke.startSize = 5f;
        animationController.PlayExplodeSecondState();
        thirdPhaseColliderDamager.gameObject.SetActive(true);
        thirdPhaseColliderDamagListener.gameObject.SetActive(true);
    }

    public void AttackToAPointTriggered(Transform point)
    {
        AttackToPoint(point);
    }

    private void AttackToPoint(Transform point)
    {
        StartCoroutine(DashAttack(point));
    }

    /// <summary>
    /// The return position is saved in local space, so the boss comes back to its spot relative to
    /// the moving camera parent. Example with dashTime 1.2: out in 1.2 s, back in 0.8 s, and the
    /// stop animation plays at 0.6 s, before the return tween ends.
    /// </summary>
    private IEnumerator DashAttack(Transform point)
    {
        Vector2 pos = ironBossBody.localPosition;
        animationController.PlayStartDashThirdPhase();
        ironBossBody.DOMove(point.position, dashTime).SetEase(Ease.Linear);
        yield return new WaitForSeconds(dashTime);
        ironBossBody.DOLocalMove(pos, dashTime / 1.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(dashTime / 2);
        animationController.PlayStoptDashThirdPhase();
    }
    /// <summary>
    /// Kills the body's tweens and stops every stored coroutine that was ever started; the null
    /// checks cover stages that never ran. SwitchOffGO runs once the explosion clip length has
    /// passed.
    /// </summary>
    private void Death()
    {
        _isInvicible = true;
        ironBossBody.DOKill();
        if (_flamesRoutine != null)
            StopCoroutine(_flamesRoutine);
        if (_secondPhaseLoop != null)
            StopCoroutine(_secondPhaseLoop);
        mines.SetActive(false);
        phaseTwoCollider.gameObject.SetActive(false);
        if (_singleDash != null)
            StopCoroutine(_singleDash);
        if (_dashRoutine != null)
            StopCoroutine(_dashRoutine);
        if (_thirdPhaseLoop != null)
            StopCoroutine(_thirdPhaseLoop);
        ironBossHpBarObject.gameObject.SetActive(false);
        Invoke("SwitchOffGO", animationController.PlayExplodeThirdState());
    }

    private GameObject _weapon;
    /// <summary>
    /// Removes the weapon pick-up, hides the boss, counts the kill and gives the camera back its
    /// saved speed.
    /// </summary>
    private void SwitchOffGO()
    {
        Destroy(_weapon);
        gameObject.SetActive(false);
        UserMissionManager.CountMonkeyKilled(AbilityManager.ActiveAbilities.None);
        mainCamera.CurrentCameraSpeed = _camPrevSpeed;
    }

    /// <summary>
    /// Draws distinct random spawn indices by rejection. The first coinsNumber spots get coins and
    /// the rest get hearts. coinsPoints must hold at least coinsNumber + n entries or the loop
    /// cannot finish. Example: 7 coins and 2 hearts need 9 points.
    /// </summary>
    private void InstatiateCoints()
    {
        List<int> hashSet = new List<int>();
        int n = 1;
        if (_lastPhaseNumber == 1)
            n = heartsNumberAfterFirstPhase;
        else if (_lastPhaseNumber == 2)
            n = heartsNumberAfterSecondPhase;
        for (int k = 0; k < coinsNumber + n;)
        {
            int r = UnityEngine.Random.Range(0, coinsPoints.Count);
            if (hashSet.Contains(r) == false)
            {
                hashSet.Add(r);
                k++;
            }
        }
        for (int i = 0; i < hashSet.Count; i++)
        {
            if (i < coinsNumber)
                Instantiate(coinPrefab, coinsPoints[hashSet[i]].position, Quaternion.identity);
            else
                Instantiate(heartPrefab, coinsPoints[hashSet[i]].position, Quaternion.identity);
        }
        _lastPhaseNumber++;
    }

    /// <summary>
    /// Unsubscribes itself so it fires only once, saves the real camera speed, then halts the
    /// camera before the flame stage.
    /// </summary>
    private void CameraStopTriggerObject_OnTriggered()
    {
        cameraStopTriggerObject.OnTriggered -= CameraStopTriggerObject_OnTriggered;
        _camPrevSpeed = mainCamera.GetTrueCameraSpeed();
        mainCamera.CurrentCameraSpeed = 0;
        Invoke("StartSecondPhase", sleepBeforeSecondPhase);
    }


    /// <summary>
    /// Right-edge x target for ComingOut, refreshed every frame.
    /// </summary>
    private float anchor;

    /// <summary>
    /// Each call schedules its own hide, so the first pending hide ends an earlier sign. Example:
    /// calls at 0 s and 0.6 s leave the sign hidden at 1.0 s.
    /// </summary>
    private void AttackSignOnTriggered()
    {
        attackSign.SetActive(true);
        Invoke("SwitchOffAttackSign", 1f);
    }
    private void SwitchOffAttackSign()
    {
        attackSign.SetActive(false);
    }

    private void PlaySound(AudioClip sound)
    {
    }
}
