/*
 * Fires fireballs to the right during a timed run. Awake reads the duration and cooldown from the
 * upgrade asset and picks the bullet prefab by saved upgrade level. OnEnable subscribes to the
 * auto-fire and reset events, and starts at once if the action button is already held.
 * ConstantShooting counts toward fireDuration, reports progress each frame and starts
 * CoolDownCounter whenever none is pending, which gives one shot per cooldown interval.
 * _isPressed, _constantShooting and _coolDownCounter gate these coroutines, and StopCoroutines
 * clears them.
 */
using UnityEngine;
using System.Collections;

public class FireballShootingAbility : AbilityManager 
{
	public GameObject[] bulletsForEachUpgradeLevel;//for upgrade
	private GameObject _bullet;
	public FireballShooterUpgrades fireballShooterUpgradesFile;

    public float power = 500f;
    public float fireDuration = 5f;
    public float coolDown = 2f;//for upgrade

    private bool _isReadyToshoot = true;
    private bool _isPressed = false;

	private IEnumerator _constantShooting;
    private IEnumerator _coolDownCounter;
	
    private Transform _newParent;

    
	
    void OnEnable()
    {
		_newParent = FindObjectOfType<LevelCamera>().transform;
		// A new iterator is needed on each enable, since StopCoroutines sets this field to null on
		// disable.
		_constantShooting = ConstantShooting();
        _isReadyToshoot = true;
        
        if (CharacterActionAbility.isPressed)
        {
            CharacterActionAbility_OnButtonDown();
        }
        
        StartAutoFire.OnFire += CharacterActionAbility_OnButtonDown;
        Character.OnAbilityReset += ResetAbility;
    }

	void Awake()
	{
		LoadUpgrades();
		LoadBullet();
	}

	void OnDisable()
    {
        StartAutoFire.OnFire -= CharacterActionAbility_OnButtonDown;
        Character.OnAbilityReset -= ResetAbility;
        StopCoroutines();
    }

	void LoadUpgrades()
	{
		fireDuration   = fireballShooterUpgradesFile.GetCurrentDuration();
		coolDown	   = fireballShooterUpgradesFile.GetCurrentCooldown();
	}

	void LoadBullet()
	{
		_bullet = bulletsForEachUpgradeLevel[0];
		// The level 0 prefab is the fallback: with three prefabs, a saved level of 5 keeps index
		// 0.
		int upgradeLevel = PlayerPrefs.GetInt(CageType.MASTER_FIREBALL_QUICKFIRE.ToString(), 0);

		if(upgradeLevel < bulletsForEachUpgradeLevel.Length)
			_bullet = bulletsForEachUpgradeLevel[upgradeLevel];
	}

    private void CharacterActionAbility_OnButtonDown()
    {
        // The flag stops repeated OnFire events from starting the same run twice.
        if (!_isPressed)
        {
            _isPressed = true;
            StartCoroutine(_constantShooting);//fire first Bullet
        }
    }

    private void CharacterActionAbility_OnButtonUp()
    {
        _isPressed = false;
        StopCoroutine(_constantShooting);
    }
	
	public void TryMakeShoot() 
	{
		if ( _isReadyToshoot ) 
		{
			_isReadyToshoot = false;

			StartCoroutine(CoolDownCounter());
		}
	}

	public void MakeShoot()
	{
		// A skipped shot still uses up its cooldown slot, because CoolDownCounter waits either
		// way.
		if(Character.Instance.animationController.isDamageStarsAnimationPlaying) return;
		
		OnAbilityFired();

        GameObject newBullet = Instantiate(_bullet);

        Vector2 bulletPosition = new Vector2(transform.position.x + 1.5f, transform.position.y);
        newBullet.transform.position = bulletPosition;

        newBullet.transform.SetParent(_newParent);

        newBullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * power);
        Destroy(newBullet.gameObject, 3f);
	}
  
	/// <summary>
	/// Fires at once, then holds the slot for coolDown seconds; clearing _coolDownCounter lets
	/// ConstantShooting start the next shot. With coolDown 2 and fireDuration 5, shots come at
	/// about 0, 2 and 4 seconds.
	/// </summary>
	private IEnumerator CoolDownCounter()
	{
        MakeShoot();

		yield return new WaitForSeconds(coolDown);

        _coolDownCounter = null;
		_isReadyToshoot  = true;
	}

	private	IEnumerator ConstantShooting()
    {
        float timer = 0f;
        
        while (timer < fireDuration)
        {
            // While paused under a modal, this cancels the addition below, so the timer holds.
            if (pausedWhileUnderModal)
            {
                timer -= Time.deltaTime;
            }
    
            timer += Time.deltaTime;
            
            // Clamping keeps the reported progress at most 1.
            if (timer >= fireDuration)
            {
                timer = fireDuration;
            }

            OnAbilityUsed(timer / fireDuration);

            if (_coolDownCounter == null)
            {
                _coolDownCounter = CoolDownCounter();
                StartCoroutine(_coolDownCounter);
            }

            yield return null;
        }

        OnAbilityTimeIsUp();

        OnAbilityEndFire();
    }


    /// <summary>
    /// Restarts a full run from zero and marks the button as pressed, so later OnFire events start
    /// nothing extra.
    /// </summary>
    protected void ResetAbility()
    {
        StopCoroutines();
        _constantShooting = ConstantShooting();
        StartCoroutine(_constantShooting);
        _isPressed = true;
    }

    private void StopCoroutines()
    {
        StopAllCoroutines();
        _constantShooting = null;
        _coolDownCounter = null;
        _isPressed = false;
    }
}
