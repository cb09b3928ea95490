/*
 * Electro beam ability: a box collider and an animator that stay on for flameLive seconds. Awake
 * disables the collider, reads the duration and size from the upgrade asset, stretches the
 * animator's x scale and the collider's y offset and size by that size, and picks a sprite by
 * saved level. EnableFlame starts BeginFlame only when no run is recorded; the run reports
 * progress each frame and turns the collider off at its end. Stars-animation, death and revive
 * events show or hide the beam and collider without touching the timer.
 */
using UnityEngine;
using System.Collections;

public class FlameAbility : AbilityManager {

    public Animator electroAnimator;
    
    public ElectroshockShooterUpgrades  electroshockShooterUpgradesFile;
    public Sprite[]                     imagesForEachUpgradeLevel;
    public SpriteRenderer               targetSpriteRenderer;

    private BoxCollider2D       _flameCollider;
    private IEnumerator         _flameEnable;
    private bool                _isOnFlamePause;
    private bool                _isPressed;

    public float flameLive = 3f;
    public float reloadTime = 3f;

    public float flameSpeed = 5f;
    public float maxDistance = 5f;

    /// <summary>
    /// Trigger names are hashed once per instance rather than on every SetTrigger call.
    /// </summary>
    private int _beginElectroHash = Animator.StringToHash("BeginElectro");
    private int _endElectroHash   = Animator.StringToHash("EndElectro");

	void OnEnable()
    {
        if (CharacterActionAbility.isPressed)
        {
            EnableFlame();
        }
       
        StartAutoFire.OnFire       += EnableFlame;
        Character.OnAbilityReset   += ResetAbility;
        Character.Instance.animationController.StrsAnimationWorking += MakePauseForStarsAnimation;
		// Removing before adding keeps a handler from being registered twice.
		Character.OnCharacterDead -= OnCharacterDead;
		Character.OnCharacterDead += OnCharacterDead;
		Character.CharacterRevived -= OnCharacterRevived;
		Character.CharacterRevived += OnCharacterRevived;
    }

    void Awake()
    {
        // This has to run before LoadUpgrades, which resizes this collider.
        _flameCollider =   GetComponent<BoxCollider2D>();
		_flameCollider.enabled = false;
		
        LoadUpgrades();
        LoadShockWaveByLevel();
    }
    
    void OnDisable()
    {
        _isOnFlamePause = false;
        StartAutoFire.OnFire                  -= EnableFlame;
        Character.OnAbilityReset              -= ResetAbility;
        Character.Instance.animationController.StrsAnimationWorking -= MakePauseForStarsAnimation;
		Character.OnCharacterDead -= OnCharacterDead;
		Character.CharacterRevived -= OnCharacterRevived;
        StopCoroutines();
    }

    void LoadUpgrades()
    {
        flameLive = electroshockShooterUpgradesFile.GetCurrentDuration();
        maxDistance = electroshockShooterUpgradesFile.GetCurrentSize();
        
        // Values are multiplied, not set: with maxDistance 2, an x scale of 1 becomes 2 and a
        // collider y size of 1.5 becomes 3.
        electroAnimator.transform.localScale = new Vector3(electroAnimator.transform.localScale.x * maxDistance, electroAnimator.transform.localScale.y, electroAnimator.transform.localScale.z);
        _flameCollider.offset = new Vector2(_flameCollider.offset.x, _flameCollider.offset.y * maxDistance);
        _flameCollider.size = new Vector2(_flameCollider.size.x, _flameCollider.size.y * maxDistance);
    }

    private IEnumerator BeginFlame()
    {
        OnAbilityFired();

        _flameCollider.enabled = true;
		electroAnimator.SetTrigger(_beginElectroHash);

		float _flameDuration = 0f;
        Vector3 scale = transform.localScale;

        while(_flameDuration < flameLive)
        {
            _flameDuration += Time.deltaTime;

            if (_flameDuration >= flameLive)
            {
                _flameDuration = flameLive;
            }

            // Progress runs from near 0 to exactly 1 because of the clamp above.
            OnAbilityUsed(_flameDuration / flameLive);

            yield return null;
        }

		_flameCollider.enabled = false;
		electroAnimator.SetTrigger(_endElectroHash);
        OnAbilityTimeIsUp();
        OnAbilityEndFire();
    }

    private void EnableFlame()
    {
        // BeginFlame does not clear this field when it ends, so later calls do nothing until
        // StopCoroutines or ResetAbility replaces it.
        if (_flameEnable == null)
        {
            _flameEnable = BeginFlame();

            StartCoroutine(_flameEnable);
        }
    }

    /// <summary>
    /// Ends the beam visuals, reports the reload time and waits it out, then relights only if
    /// _isPressed is set.
    /// </summary>
    private IEnumerator FlameCoolDown()
    {
        _isOnFlamePause = true;

        electroAnimator.SetTrigger(_endElectroHash);
        OnAbilityEndFire();
        OnAbilityReload(reloadTime);
 
        yield return new WaitForSeconds(reloadTime);
        _isOnFlamePause = false;

        if (_isPressed)
        {
            EnableFlame();
        }
    }

    protected void ResetAbility()
    {
        StopAllCoroutines();
        _flameEnable = BeginFlame();
        StartCoroutine(_flameEnable);
		// Clears an end trigger left pending, so it cannot hide the beam that the restart has just
		// begun.
		electroAnimator.ResetTrigger(_endElectroHash);
    }

    private void StopCoroutines()
    {
        StopAllCoroutines();
        _flameEnable = null;
		electroAnimator.ResetTrigger(_endElectroHash);
    }
	/// <summary>
	/// Toggles the visuals and the collider together; the running timer and its progress reports
	/// are unaffected.
	/// </summary>
	private void ShowHideElectro(bool isShow)
	{
		if(isShow)
			electroAnimator.SetTrigger(_beginElectroHash);
		else
			electroAnimator.SetTrigger(_endElectroHash);
		
		_flameCollider.enabled = isShow;
	}
	
	private void MakePauseForStarsAnimation(bool isStarsWorking)
	{
		ShowHideElectro(!isStarsWorking);
	}
	
	private void OnCharacterDead()
	{
		ShowHideElectro(false);
	}
	private void OnCharacterRevived()
	{
		ShowHideElectro(true);
	}
	
	void LoadShockWaveByLevel()
    {
        int currentStateLevel = PlayerPrefs.GetInt(CageType.MASTER_ELECTRO_POWER.ToString(), 0);

        // A saved level past the end of the array leaves the current sprite in place.
        if (currentStateLevel < imagesForEachUpgradeLevel.Length)
        {
            targetSpriteRenderer.sprite = imagesForEachUpgradeLevel[currentStateLevel];
        }
    }
}
