/*
 * Drives the character's Animator through cached parameter and tag hashes. Position deltas become
 * fly-direction bools, and calls and events become triggers for fire, eat, pickup, damage, death
 * and revive. Firing also swaps mouth objects for a time: a fixed 0.17 s, or for Electro a
 * refreshable countdown. A damage start sets the stars flag for 0.666 s and raises
 * StrsAnimationWorking. On enable, each EatStateController on the animator gets the parent
 * Character, so it can read the active ability.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Playables;

public class CharacterAnimationController : MonoBehaviour {

	private Animator _animator;
    private EatStateController[] _eatStateController;
    public CharacterSoundController characterSoundController;
	public GameObject[] closedMouths, firingMouths;
	public GameObject closedElectroMouths, firingElectroMouths;
	/// <summary>
	/// _pickUpHash and _pickUpStateHash hash the same string and are equal. The first is used as a
	/// trigger parameter, the second is compared with the current state's short name.
	/// </summary>
	private int _flyUpHash = Animator.StringToHash ("FlyUpBool"),
	            _flyDownHash = Animator.StringToHash ("FlyDownBool"),
	            _flyBackHash = Animator.StringToHash ("FlyBackBool"),
	            _flyForwardHash = Animator.StringToHash ("FlyForwardBool"),
	            _abilityHash = Animator.StringToHash ("Ability"),
	            _eatHash = Animator.StringToHash ("Eat"),
	            _justEatHash = Animator.StringToHash ("JustEat"),
	            _pickUpHash = Animator.StringToHash ("PickUp"),
	            _damageHash = Animator.StringToHash ("Damage"),
	            _fireHash = Animator.StringToHash ("Fire"),
	            _fireEndHash = Animator.StringToHash ("FireEnd"),
	            _deathHash = Animator.StringToHash ("Death"),
	            _sadHash = Animator.StringToHash ("Sad"),
				_happyHash = Animator.StringToHash ("Happy"),
				_levelEndHash = Animator.StringToHash ("LevelEnd"),
		        _pickUpStateHash = Animator.StringToHash("PickUp"),
				_standIdleStateHash = Animator.StringToHash("Dragon_stand_idle");
	/// <summary>
	/// _makeShotTagHash, _makeStarsDamagedTagHash, _dieTagHash and _reviveTagHash are used as
	/// trigger parameters. The others are compared with the current state's tag.
	/// </summary>
	private int _longFireTagHash = Animator.StringToHash ("LongFire"),
				_mutOutTagHash = Animator.StringToHash ("MutOut"),
				_makeShotTagHash = Animator.StringToHash ("MakeShot"),
				_makeStarsDamagedTagHash = Animator.StringToHash ("MakeDamagedStarsAnimation"),
				_dieTagHash = Animator.StringToHash ("Die"),
				_reviveTagHash = Animator.StringToHash ("Revive");

	private bool _starsAnimationCore;

	//some GetHash variables are used in properties
	public int AbilityHash {
		get{
			return _abilityHash;
		}
	}

    //event used to call targeting when character is using animation of damaging stars in its head
    public event System.Action<bool> StrsAnimationWorking;
	/// <summary>
	/// Every assignment raises StrsAnimationWorking with the new value, even when it has not
	/// changed.
	/// </summary>
	private bool _isDamageStarsAnimationPlaying {
		get{ return _starsAnimationCore;}
		set{
			_starsAnimationCore = value;
			if(StrsAnimationWorking != null)
				StrsAnimationWorking(value);
		}
	}
	//public override for _isDamageStarsAnimation value
	public bool isDamageStarsAnimationPlaying {
		get { return _isDamageStarsAnimationPlaying; }
	}

	private float _fireTimeCounter;
	private IEnumerator _fireCounting;

	//some minimal values used in fly direction animation check
	public float minimalXTransition = 0.5f, minimalYTransition = 0.5f;
	
	void OnEnable()
	{
		_animator = GetComponent<Animator> (); //Get animator component
		// Gets every EatStateController on the animator's controller. Each one needs player before
		// its state callbacks can read the ability.
		_eatStateController = _animator.GetBehaviours<EatStateController>();
		Character aChar = GetComponentInParent<Character> ();
		for (int i = 0; i < _eatStateController.Length; i++) {
			_eatStateController [i].player = aChar;
		}
		GameMissionPanelUI.OnBadKillAllCallback += PlaySadAnimation;
		GameMissionPanelUI.OnBadSaveAllCallback += PlaySadAnimation;
		GameMissionPanelUI.OnBadShieldCallback += PlaySadAnimation;
		PositiveLevelEndUI.OnBonusCoinsAdded += PlaySadAnimation;
		MiniGame.HappySadReactionOnHit += PlaySadAnimation;
    }

	void OnDisable () {
		GameMissionPanelUI.OnBadKillAllCallback -= PlaySadAnimation;
		GameMissionPanelUI.OnBadSaveAllCallback -= PlaySadAnimation;
		GameMissionPanelUI.OnBadShieldCallback -= PlaySadAnimation;
		PositiveLevelEndUI.OnBonusCoinsAdded -= PlaySadAnimation;
		MiniGame.HappySadReactionOnHit -= PlaySadAnimation;
	}

	//method to compare position of character and decide what directin animation player
	public void CheckFlyDirectionAnimation (Vector2 prevPosition, Vector2 curPosition) {
		// An axis under its threshold clears its pair of bools, then the larger axis sets one bool
		// if it passes its threshold. Delta (0.8, 0.2) with 0.5 thresholds clears up and down,
		// then sets forward. Delta (0.3, 0.3) only clears all four. Equal magnitudes go to the
		// vertical branch.
		Vector2 deltaPosition = new Vector2 (curPosition.x - prevPosition.x, curPosition.y - prevPosition.y);
		if (Mathf.Abs(deltaPosition.x) < minimalXTransition) {
			_animator.SetBool (_flyForwardHash, false);
			_animator.SetBool (_flyBackHash, false);
		}
		if (Mathf.Abs(deltaPosition.y) < minimalYTransition) {
			_animator.SetBool (_flyUpHash, false);
			_animator.SetBool (_flyDownHash, false);
		}
		if (Mathf.Abs (deltaPosition.x) > Mathf.Abs (deltaPosition.y)) {
			if (Mathf.Abs(deltaPosition.x) > minimalXTransition) {
				_animator.SetBool (_flyUpHash, false);
				_animator.SetBool (_flyDownHash, false);
				if (deltaPosition.x < 0) {
					_animator.SetBool (_flyForwardHash, false);
					_animator.SetBool (_flyBackHash, true);
				} else {
					_animator.SetBool (_flyForwardHash, true);
					_animator.SetBool (_flyBackHash, false);
				}
			}
		} else if (Mathf.Abs(deltaPosition.y) > minimalYTransition) {
			_animator.SetBool (_flyForwardHash, false);
			_animator.SetBool (_flyBackHash, false);
			if (deltaPosition.y < 0) {
				_animator.SetBool (_flyUpHash, false);
				_animator.SetBool (_flyDownHash, true);
			} else {
				_animator.SetBool (_flyDownHash, false);
				_animator.SetBool (_flyUpHash, true);
			}
		}
	}

	public void Fire () {
		// No shot while in a MutOut-tagged state or while the Eat parameter is still set.
		if (_animator.GetCurrentAnimatorStateInfo(0).tagHash != _mutOutTagHash && !_animator.GetBool(_eatHash)) {
			_animator.SetTrigger (_makeShotTagHash);
			FireAnimation ();
			characterSoundController.PlayAbilityFireSound(_animator.GetInteger (_abilityHash));	
		}
	}

	public void EndFire () {

	}
	//mathod to set new value for ability in animator and notify Eat about it
	public void SetAbilityInAnimator(int ability, bool justEat) {
		// The Ability integer is always updated. With justEat during a LongFire-tagged state, the
		// Eat trigger and the JustEat bool are left alone.
		_animator.SetInteger (_abilityHash, ability);
		if (justEat) {
			if(_animator.GetCurrentAnimatorStateInfo(0).tagHash == _longFireTagHash)
				return;
		}
		_animator.SetTrigger (_eatHash);
		_animator.SetBool (_justEatHash, justEat);


	}

	//pick-up animation for coin pickup
	public void CoinCollected () {
		// The pickup trigger is skipped while already in the pickup state, in stand idle, or in
		// long fire.
		if (_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == _pickUpStateHash || _animator.GetCurrentAnimatorStateInfo(0).shortNameHash == _standIdleStateHash ||_animator.GetCurrentAnimatorStateInfo(0).tagHash == _longFireTagHash)
			return;	
		_animator.SetTrigger (_pickUpHash);
	}
	
	public void StartFly () {
		_animator.SetTrigger ("StartFly");
	}
	
	public void TakingDamage (bool value, bool isToMakeStarsAnimation = true) {
		// Only a damage start with the stars flag runs the countdown. Passing false just clears
		// the Damage bool.
		if(value && isToMakeStarsAnimation)
			StartCoroutine (StarsAnimatorCoundown ());
		_animator.SetBool (_damageHash, value);
	}
    //corutine to watch out for sterms ending in 'take damaged animtion layer'
	IEnumerator StarsAnimatorCoundown () {
		_isDamageStarsAnimationPlaying = true;
		_animator.SetTrigger (_makeStarsDamagedTagHash);
		// The flag stays true for 0.666 s. Then the trigger is reset so an unconsumed trigger
		// cannot fire later.
		yield return new WaitForSeconds(0.666f);
		_animator.ResetTrigger (_makeStarsDamagedTagHash);
		_isDamageStarsAnimationPlaying = false;
	}

	public void LevelEndFly () {
		_animator.SetTrigger (_levelEndHash);
	}

	public void PlaySadAnimation () {
	}

	public void PlaySadAnimation (bool bad, bool value) {
		// bad false sets the Sad bool. bad true sets the Happy bool and plays the happy sound when
		// value is true.
		if (!bad) {
			_animator.SetBool (_sadHash, value);
		} else {
			_animator.SetBool (_happyHash, value);
			if(value)
				characterSoundController.PlayLevelEndPickupHappySound();
		}
	}

	public void PlaySadInsideCage () {
		_animator.SetTrigger ("SadInsideCgae");
	}

    public void PlayOnBoosterGivemAmimation () {
        _animator.SetTrigger("BoosterGiven");
    }

	public void PlayOmgAnimation () {
        _animator.Play("OMFG");
	}

	public void PlayNormalOutfitAnimation () {
        _animator.Play("DefDragon_Idle");
	}

	private void FireAnimation () {
		// For Electro the countdown is reset to flameLive on each fire, and a running coroutine
		// just keeps going. With flameLive 0.5, shots at 0 s and 0.3 s keep the mouth open until
		// about 0.8 s.
		if (_animator.GetInteger (_abilityHash) == (int)AbilityManager.ActiveAbilities.Electro) {
			_fireTimeCounter = Character.Instance.electroShooter.flameLive;
			if(_fireCounting == null) {
				_fireCounting = FireElectroAnimationCounting ();
				StartCoroutine (_fireCounting);
			}
		} else {
			StartCoroutine (SimpleFireCounter ());
		}
	}
	private IEnumerator FireElectroAnimationCounting () {
		closedElectroMouths.SetActive (false);
		firingElectroMouths.SetActive (true);
		while (_fireTimeCounter >= 0) {
			yield return null;
			_fireTimeCounter -= Time.deltaTime;
			// The firing mouth is hidden while the damage-stars flag is true.
			firingElectroMouths.SetActive (!_starsAnimationCore);
		}
		closedElectroMouths.SetActive (true);
		firingElectroMouths.SetActive (false);
		_fireCounting = null;
	}

	private IEnumerator SimpleFireCounter () {
		// firingMouths is read with closedMouths' indices, so the two arrays must pair up. Each
		// mouth shows its firing version for 0.17 s.
		for (int i = 0; i < closedMouths.Length; i++) {
			closedMouths[i].SetActive (false);
			firingMouths[i].SetActive (true);
		}
		yield return new WaitForSeconds (0.17f);
		for (int i = 0; i < closedMouths.Length; i++) {
			closedMouths[i].SetActive (true);
			firingMouths[i].SetActive (false);
		}
	}

	public void DeathAnimation () {
		_animator.SetTrigger (_dieTagHash);
	}

	public void RevivehAnimation () {
		_animator.SetTrigger (_reviveTagHash);
	}
}
