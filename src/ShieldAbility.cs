/*
 * Shield ability built on AbilityManager. OnShieldActivate starts a timed run that enables this
 * circle collider and the satellites' colliders for shieldLive seconds, reporting progress each
 * frame. At the end it disables them and signals time up and end of fire. Auto-fire, or enabling
 * while the action control is pressed, only calls OnAbilityFired, and only while no run is stored.
 * Character.OnAbilityReset stops all coroutines and starts a fresh run.
 */
using System.Collections;
using UnityEngine;

public class ShieldAbility : AbilityManager
{
    public ShieldUpgrades shieldUpgradesFile;

    public AdditionalSatellites additionalSatellites;

    private CircleCollider2D _shieldCollider;

    public float shieldLive = 3f;
    public float reloadTime = 2f;
    public float damage = 8f;

    /// <summary>
    /// EnableShield fires only while this is null. It is set when a run starts and cleared only in
    /// OnDisable.
    /// </summary>
    private IEnumerator _shieldActivate;

    private void OnEnable()
    {
        ActivateShieldAbility.OnShieldActivate += OnShieldActivate;

        _shieldCollider = GetComponent<CircleCollider2D>();
        SetCollidersEnabled(false);

        if (CharacterActionAbility.isPressed)
        {
            EnableShield();
        }

        StartAutoFire.OnFire += EnableShield;
        Character.OnAbilityReset += ResetAbility;
    }

    private void OnDisable()
    {
        ActivateShieldAbility.OnShieldActivate -= OnShieldActivate;

        if (_shieldActivate != null)
        {
            StopCoroutine(_shieldActivate);
            _shieldActivate = null;
        }

        StartAutoFire.OnFire -= EnableShield;
        Character.OnAbilityReset -= ResetAbility;
    }

    private void Start()
    {
        LoadUpgrades();
    }

    private void LoadUpgrades()
    {
        shieldLive = shieldUpgradesFile.GetCurrentDuration();
    }

    private void OnShieldActivate()
    {
       _shieldActivate = ActivateShield();
       StartCoroutine(_shieldActivate);
    }

    private void EnableShield()
    {
        if (_shieldActivate == null)
        {
            OnAbilityFired();
        }
    }

    IEnumerator ActivateShield()
    {
        SetCollidersEnabled(true);

        float timer = 0;

        while (timer < shieldLive)
        {
            // While paused under a modal, this subtraction cancels the addition below, so the
            // timer and the reported progress hold still.
            if (pausedWhileUnderModal)
            {
                timer -= Time.deltaTime;
            }

            timer += Time.deltaTime;

            if (timer >= shieldLive)
            {
                // Clamping keeps the last reported progress at exactly 1. For example, a timer of
                // 3.02 with shieldLive 3 is reported as 1.
                timer = shieldLive;
            }

            OnAbilityUsed(timer / shieldLive);

            yield return null;
        }

        SetCollidersEnabled(false);

        OnAbilityTimeIsUp();
        OnAbilityEndFire();
    }

    protected void ResetAbility()
    {
        StopAllCoroutines();
        _shieldActivate = ActivateShield();
        StartCoroutine(_shieldActivate);
    }

    private void SetCollidersEnabled(bool val)
    {
        _shieldCollider.enabled = val;
        additionalSatellites.SetCollidersEnabled(val);
    }
}
