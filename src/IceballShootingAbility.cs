/*
 * Shoots ice balls to the right during a timed run and adds diagonal shots by upgrade. Awake reads
 * the duration and additional-shot settings and picks the additional prefab by saved level.
 * ConstantShooting counts toward iceShootingDuration, reports progress and starts CoolDownCounter
 * whenever none is pending; that coroutine calls MakeShoot and then waits singleCooldown.
 * MakeShoot always fires the main bullet. It uses _counter, _shotsNumber and _isUpShot, which
 * survive between runs, to emit bursts of extra shots that alternate up and down.
 */
using UnityEngine;
using System.Collections;

public class IceballShootingAbility : AbilityManager 
{
	public GameObject bullet;//for upgrade Direction
	public GameObject[] additionalBulletsForEachUpgradeLevel;
	private IcebalAditionalShotsUpgrade _additionalShotDirection; //for upgrade
	
	public IceballShooterUpgrades iceballShooterUpgradesFile;
    public float power = 500f;
	
    public float iceShootingDuration = 5f;
    public float singleCooldown = 0.3f;//for upgrade

    private bool _isReadyToshoot = true;
    private bool _isPressed = false;

	private IEnumerator _constantShooting;

    private IEnumerator _coolDownCounter;
	private BulletBall _bullet;
	
    private Transform _newParent;
	private GameObject _additionalBullet;
	private bool _isUpShot = false;
    private bool _isOnBurstPause = false;
    
	private int _counter = 0;
	private int _curShotsInBurstNumber = 0;
	private int _shotsNumber = 0;
	/// <summary>
	/// Both directions tilt about 11 degrees from horizontal, and their length of about 1.02 makes
	/// the extra shots' force slightly above power.
	/// </summary>
	private Vector2 _upDirection = new Vector2(1f, 0.2f);
    private Vector2 _downDirection = new Vector2(1f, -0.2f);
    
    void OnEnable()
    {
		_newParent = FindObjectOfType<LevelCamera>().transform;
		_bullet = bullet.GetComponent<BulletBall>();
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
		LoadAdditionalBullet();
	}

	void OnDisable()
    {
        _isOnBurstPause               = false;
        StartAutoFire.OnFire         -= CharacterActionAbility_OnButtonDown;
        Character.OnAbilityReset     -= ResetAbility;
        StopCoroutines();
    }

	void LoadUpgrades()
	{
		iceShootingDuration = iceballShooterUpgradesFile.GetCurrentDuration();
		_additionalShotDirection = iceballShooterUpgradesFile.GetCurrentAdditionalDirection();
	}
	
    private void CharacterActionAbility_OnButtonDown()
    {
        if (!_isPressed)
        {
            _isPressed = true;
            
            // A finished run keeps this field set, so a new press starts nothing until
            // StopCoroutines or ResetAbility runs.
            if (_constantShooting == null)
            {
                _constantShooting = ConstantShooting();
                StartCoroutine(_constantShooting);//fire first Bullet
            }
        }
    }

    private void CharacterActionAbility_OnButtonUp()
    {
        _isPressed = false;
        StopCoroutine(_constantShooting);
    }
    
	public void MakeShoot()
	{
		if(Character.Instance.animationController.isDamageStarsAnimationPlaying) return;
		
		OnAbilityFired();
		
		Vector2 bulletPosition = new Vector2(transform.position.x + 1.5f, transform.position.y);

		MakeBullet(bullet, bulletPosition, Vector2.right);

		// A negative cooldown, or a row count of zero or less, turns extra shots off.
		if(_additionalShotDirection.aditionalShotsCooldown < 0 || _additionalShotDirection.aditionalShotsInARowNumber <= 0)
			return;
		
		// With cooldown 2 and a row of 3: calls 1 and 2 only count up, calls 3 to 5 each add an up
		// shot, calls 6 and 7 count again, and call 8 starts a down burst. A cooldown of 0 starts
		// bursting on the first call.
		if(_counter == _additionalShotDirection.aditionalShotsCooldown)
		{
			_shotsNumber++;

			if(_shotsNumber == 1)
			{
				_isUpShot = !_isUpShot;
			}

			// The reset happens on the row's last shot, which still fires below.
			if(_shotsNumber == _additionalShotDirection.aditionalShotsInARowNumber)
			{
				_counter = 0;
				_shotsNumber = 0;
			}

			if(_isUpShot)
			{
				// Extra shots spawn 1.5 units above or below the main spawn point.
				Vector2 additionalBulletPosition = new Vector2(transform.position.x + 1.5f, transform.position.y + 1.5f);
				MakeBullet(_additionalBullet, additionalBulletPosition, _upDirection);
			}
			else
			{
				Vector2 additionalBulletPosition = new Vector2(transform.position.x + 1.5f, transform.position.y - 1.5f);
				MakeBullet(_additionalBullet, additionalBulletPosition, _downDirection);
			}
		}
		else
		{
			_counter++;
		}
	}

	private void MakeBullet(GameObject bulletPrefab, Vector2 position, Vector2 direction)
	{
		GameObject newBullet = Instantiate(bulletPrefab);
		newBullet.transform.position = position;

		newBullet.transform.SetParent(_newParent);
		// Turns the bullet to face its direction of travel.
		newBullet.transform.right = direction;
		newBullet.GetComponent<Rigidbody2D>().AddForce(direction * power);
	}

	private IEnumerator CoolDownCounter()
	{
        MakeShoot();

		yield return new WaitForSeconds(singleCooldown);

        _coolDownCounter = null;
		_isReadyToshoot  = true;
	}

	private	IEnumerator ConstantShooting()
    {
        float timer = 0f;
        
        while (timer < iceShootingDuration)
        {
            timer += Time.deltaTime;
            
            if (timer >= iceShootingDuration)
            {
                timer = iceShootingDuration;
            }

            OnAbilityUsed(timer / iceShootingDuration);
            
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


    protected void ResetAbility()
    {
        // _isPressed stays false after this, so the next OnFire only sets it, since a run is
        // already recorded.
        StopCoroutines();
        _constantShooting = ConstantShooting();
        StartCoroutine(_constantShooting);
    }

    private void StopCoroutines()
    {
        StopAllCoroutines();
        _constantShooting = null;
        _coolDownCounter = null;
        _isPressed = false;
    }
	
	private void LoadAdditionalBullet()
	{
		// The main bullet is the fallback when the saved level has no additional prefab.
		_additionalBullet = bullet;
		int upgradeLevel = PlayerPrefs.GetInt(CageType.MASTER_ICE_ADDITIONAL_DIRECTION.ToString(), 0);

		if(upgradeLevel < additionalBulletsForEachUpgradeLevel.Length)
			_additionalBullet = additionalBulletsForEachUpgradeLevel[upgradeLevel];
	}
}
