using UnityEngine;
using Random = UnityEngine.Random;

public class CharacterSoundController : MonoBehaviour {

	//attributes of sources
	public AudioAttributeClass fireballUsageSound, shieldUsageSound, iceballUsageSound, electroUsageSound, levelEndHappySound, levelEndJumpingSound, abilitySwopSound, damagedSound, deathSound;
	//mixer groups
	public MixerGroupAttributeClass charAnimationsSoundMixerGroup;
	//private components
	private AudioSource _audioSource;

	void Start () {
		//creating an aduio source to play sounds of character + set up its mixer group
		_audioSource = gameObject.AddComponent<AudioSource>(); 
		_audioSource.outputAudioMixerGroup = charAnimationsSoundMixerGroup.mixerGroup;
	}

	void OnEnable () {
		Character.OnCharacterHitted += Character_OnCharacterHitted;
		Character.OnCharacterDead += Character_OnCharacterDead;
	}

	void OnDisable () {
		Character.OnCharacterHitted -= Character_OnCharacterHitted;
		Character.OnCharacterDead -= Character_OnCharacterDead;
	}
	//---------------------------------PUBLICS------------------------------------------
	//resolving what sound shuld be played for current ActiveAbility()
	public void PlayAbilityFireSound (int abilityIndex) {
		if(abilityIndex == (int)AbilityManager.ActiveAbilities.FireBall)
			PlaySound(fireballUsageSound);
		if(abilityIndex == (int)AbilityManager.ActiveAbilities.Iceball)
			PlaySound(iceballUsageSound);
		if(abilityIndex == (int)AbilityManager.ActiveAbilities.Electro)
			PlaySound(electroUsageSound);
	}
	//--------------------------------PRIVATE---------------------------------------
	private void PlayShieldUsageSound () {
		PlaySound(shieldUsageSound);
	}
	//---------------------------------REFACTORING------------------------------------------
	//play given sound, refactored stuff, alos used to invoke level end happy sound -> sourceSounds -> *custom inspector sound view
	private void PlaySound (AudioAttributeClass sound) {
		_audioSource.clip = sound.clip;
		_audioSource.Play();
	}
	//play happy sound when coin picked up before animation
	public void PlayLevelEndPickupHappySound () {
		PlaySound(levelEndHappySound);
	}

	public void PlayAbilitySwopSound () {
		PlaySound (abilitySwopSound);
	}

	public void PayDamagedSound () {
		PlaySound (damagedSound);
	}
	//refactored method for invoking sound of character Damage
	void Character_OnCharacterHitted ()
	{
		PlaySound (damagedSound);
	}
	public void PayDeathSound () {
		PlaySound (deathSound);
	}
	void Character_OnCharacterDead ()
	{
		PayDeathSound ();
	}
	public void OnAnimationJump () {
		PlaySound (levelEndJumpingSound);
	}
}
