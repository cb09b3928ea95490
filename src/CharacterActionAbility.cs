/*
 * Turns a UI image into the ability button: pointer down and up set the shared isPressed flag and
 * raise static events, and the images show the current ability. Enabling subscribes to character,
 * ability-manager and eat-state events, and disabling removes the same handlers. Reload progress
 * is drawn as the circle's fill by one coroutine at a time, held in _reloadEnumerator. A mutation
 * start or a reload greys the button and blocks taps; a mutation end restores it. The images stay
 * hidden until the first mutation ends, which _buttonChangedForFirstTime tracks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using System.Collections;

public class CharacterActionAbility : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

    public float tapTolerance = 0.1f;
	/// <summary>
	/// Static, so one value is shared by every instance; it is cleared on enable and on pointer up.
	/// </summary>
	public static bool isPressed = false;
	public Image sourceImage, circleImage, buttonProtect;
	public AbilitySprites[] abilitySprites;

	private float _endTimeTap;
	private int _currentAbility;
	private IEnumerator _reloadEnumerator;
	private Animator _buttonAnimator;
	/// <summary>
	/// Stays true until the first OnMutEndedEvent. Until then an ability change does not re-enable
	/// hidden images.
	/// </summary>
	private bool _buttonChangedForFirstTime = true;

	public int CurrentAbility {
		get{
			return _currentAbility;
		}
		set{
			// Values at or past the sprite array's length, and repeats of the current value, are
			// ignored. -1 is stored without touching the sprites.
			if (abilitySprites.Length > value && _currentAbility != value) {
				_currentAbility = value;
				if(_currentAbility != -1){
					sourceImage.sprite = abilitySprites[_currentAbility].sourceSprite;
					circleImage.sprite = abilitySprites[_currentAbility].circleSprite;
				}
			}
		}
	}

	//event to notify others there was a tap
	public static event System.Action OnButtonDown;
	//event to notify others from when pointer went up
	public static event System.Action OnButtonUp;

	void OnEnable () {
		isPressed = false;
		Character.OnAbilityChanged += Character_OnAbilityChanged;
		AbilityManager.OnAbilityReoadCallback += OnAbilityReoadCallback;
		AbilityManager.OnAbilityUsedCallback += OnAbilityUsedCallback;
		AbilityManager.OnAbilityInstantReloadedCallback += OnAbilityInstantReloadedCallback;
		EatStateController.OnMutStartedEvent += OnMutStartedEvent;
		EatStateController.OnMutEndedEvent += onFirstMutationEnded;
		EatStateController.OnMutEndedEvent += OnMutEndedEvent;
		Character.OnCharacterDead += Character_OnCharacterDead;
		AbilityManager.OnAbilityFiredCallback += UpdateButton;
		Character_OnAbilityChanged (Character.Instance.currentActiveAbility);
	}

	void Start () {
		_buttonAnimator = GetComponent<Animator> ();
	}

	void OnDisable () {
		Character.OnAbilityChanged -= Character_OnAbilityChanged;
		AbilityManager.OnAbilityReoadCallback -= OnAbilityReoadCallback;
		AbilityManager.OnAbilityUsedCallback -= OnAbilityUsedCallback;
		AbilityManager.OnAbilityInstantReloadedCallback -= OnAbilityInstantReloadedCallback;
		EatStateController.OnMutStartedEvent -= OnMutStartedEvent;
		EatStateController.OnMutEndedEvent -= onFirstMutationEnded;
		EatStateController.OnMutEndedEvent -= OnMutEndedEvent;
		Character.OnCharacterDead -= Character_OnCharacterDead;
		AbilityManager.OnAbilityFiredCallback -= UpdateButton;
	}

	private void UpdateButton() {
		// Stops taps after a fire. Only ChangeButtonState(false) turns raycasting back on, through
		// reload end, mutation end or instant reload.
		sourceImage.raycastTarget = false;
	}
    //method that is used when finger touches the screen
    public void OnPointerDown(PointerEventData eventData) {
		if(_buttonAnimator.GetBool("HighlightButton"))
			_buttonAnimator.SetBool ("HighlightButton", false);
		if (OnButtonDown != null) {
			OnButtonDown ();
		}
		isPressed = true;
    }

    //method that is used when finger leaves the screen
    public void OnPointerUp(PointerEventData eventData) {
		isPressed = false;
		if (OnButtonUp != null) {
			OnButtonUp ();
		}
    }

	void Character_OnAbilityChanged (AbilityManager.ActiveAbilities newAbility) {
		// The enum's numeric value is used as the sprite index. Any negative value hides all three
		// images.
		int abilityIndex = System.Convert.ToInt16 (newAbility);
		if (abilityIndex > -1) {
			// Re-shows the images only when both are hidden and the first mutation has already
			// ended. Before that, onFirstMutationEnded does the first reveal.
			if (!sourceImage.enabled && !circleImage.enabled && !_buttonChangedForFirstTime) {
				buttonProtect.enabled = circleImage.enabled = sourceImage.enabled = true;
			}
			CurrentAbility = abilityIndex;
		} else {
			buttonProtect.enabled = circleImage.enabled = sourceImage.enabled = false;
		}
	}

	void OnAbilityReoadCallback (float reloadTime) {
		// Only one reload runs at a time. Reload callbacks that arrive while one is running are
		// ignored.
		if (_reloadEnumerator == null) {
			_reloadEnumerator = ShowReload (reloadTime);
			StartCoroutine (_reloadEnumerator);
		}
	}

	void OnAbilityUsedCallback (float usedValue) {
		// A used value of 0.25 leaves the circle 0.75 full.
		circleImage.fillAmount = 1f - usedValue;
	}

	IEnumerator ShowReload(float reloadTime) {
		ChangeButtonState (true);
		// ChangeButtonState(true) has set the fill to 0, and each frame adds deltaTime/reloadTime.
		// With reloadTime 2 at 60 fps that is about 0.0083 per frame, so about 120 frames. The
		// first yield delays the first step by one frame.
		while (circleImage.fillAmount < 1f) {
			yield return null;
			circleImage.fillAmount += Time.deltaTime / reloadTime;
		}
		ChangeButtonState (false);
		// Clearing the handle lets the next reload callback start a new coroutine.
		_reloadEnumerator = null;
	}

	void ChangeButtonState(bool reload) {
		sourceImage.raycastTarget = !reload;
        // Indexes abilitySprites with CurrentAbility, so it needs a valid index, not -1.
        sourceImage.sprite = reload ? abilitySprites[CurrentAbility].disableSprite : abilitySprites[CurrentAbility].sourceSprite;
		circleImage.fillAmount = reload ? 0 : 1;
	}

	void OnMutStartedEvent () {
		ChangeButtonState (true);
	}

	void OnMutEndedEvent () {
		ChangeButtonState (false);
		_buttonAnimator.SetBool ("HighlightButton", true);
	}

	void onFirstMutationEnded () {
		// Unsubscribes itself so the reveal happens once per enable. The event being raised still
		// reaches OnMutEndedEvent, because a delegate's invocation list is fixed when it is
		// raised.
		EatStateController.OnMutEndedEvent -= onFirstMutationEnded;
		if (_buttonChangedForFirstTime) {
			buttonProtect.enabled = circleImage.enabled = sourceImage.enabled = true;
			_buttonChangedForFirstTime = false;
		}
    }

	void OnAbilityInstantReloadedCallback () {
		ChangeButtonState (false);
		// Stops a running reload and clears the handle so a later reload can start. The button is
		// already restored by the line above.
		if (_reloadEnumerator != null) StopCoroutine (_reloadEnumerator);
		_reloadEnumerator = null;
	}

	void Character_OnCharacterDead () {
		// The event data is unused, so null is passed. This clears isPressed and raises
		// OnButtonUp, then ends any reload.
		OnPointerUp (null);
		OnAbilityInstantReloadedCallback ();
	}
}
