/*
 * Spawns a single MonkeyPlacer at a time, passes it the path and fireball points, and hands the
 * player iceball pickups, one at once and then repeatedly. Pickups stop when the monkey is shot
 * down or eaten. A new spawn is allowed only after the fireball or the monkey is eaten.
 */
using System.Collections;
using UnityEngine;

public class PlacersSpawner : MonoBehaviour
{
    public MonkeyPlacer placerPrefab;
    public Transform[] monkeyPathPoints;
    public Transform[] monkeyFireballPoints;
    public float coolDownAfetrShootingEnd = 0.6f;
    public IceBallPickUp weapon;
    public IceballShooterUpgrades weaponUpgrades;
    private IEnumerator _weaponGiving;
    private bool _isMonkeyExists;

    public void SpawnMonkey()
    {
        if(_isMonkeyExists)
            return;
        
        _isMonkeyExists = true;
        var placer = Instantiate(placerPrefab.gameObject);
        placer.transform.position = transform.position;
        var p = placer.GetComponent<MonkeyPlacer>();
        p.Died += OnMonkeyShotDown;
        p.SetPathPoints(monkeyPathPoints);
        p.SetFireBallPoints(monkeyFireballPoints);
        
        GiveWeapon();
        // The enumerator is created in OnEnable and reused, so a later start resumes it rather
        // than restarting it.
        StartCoroutine(_weaponGiving);
    }

    private void OnEnable()
    {
        _weaponGiving = WeaponGiving();
        // Removing before adding keeps these static subscriptions single across repeated enable
        // cycles.
        MonkeyPlacer.FireBallEatten -= Reset;
        MonkeyPlacer.FireBallEatten += Reset;
        
        MonkeyPlacer.MonkeyEaten -= OnMonkeyEatten;
        MonkeyPlacer.MonkeyEaten += OnMonkeyEatten;
    }

    private void OnDisable()
    {
        MonkeyPlacer.FireBallEatten -= Reset;
        MonkeyPlacer.MonkeyEaten -= OnMonkeyEatten;
    }

    private void GiveWeapon()
    {
        var pickup = Instantiate(weapon.gameObject, transform.position, Quaternion.identity);
        pickup.AddComponent<MagnitToCharacter>();
    }

    private IEnumerator WeaponGiving()
    {
        while (true)
        {
            // Example: a 0.6 s cooldown plus a current duration of 3 s gives a pickup every 3.6 s.
            yield return new WaitForSeconds(coolDownAfetrShootingEnd + weaponUpgrades.GetCurrentDuration());
            GiveWeapon();
        }
    }

    private void OnMonkeyShotDown()
    {
        // Only the pickups stop here; _isMonkeyExists stays true until the fireball is eaten.
        StopCoroutine(_weaponGiving);
    }

    private void Reset()
    {
        _isMonkeyExists = false;
    }

    private void OnMonkeyEatten()
    {
        StopCoroutine(_weaponGiving);
        Reset();
    }
}
