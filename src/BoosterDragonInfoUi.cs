/*
 * Shows the buy count and price of a rope-hung booster dragon and reacts to events from its
 * animation. CounterChanged refreshes the number, and AnimationEnded hides the panel once nothing
 * is left to buy. It also plays the appear sound once per request, shared by every instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoosterDragonInfoUi : MonoBehaviour
{
	public Text boosterPrice;
	public Text numberLeft;
	public Animator animationObject;
	public BoosterPanelDragonRope animationEvents;
	public Button clickableButton;

	[HideInInspector]
	public int boostersNumberToBuyLeft;

	public UnityEvent OnHideBooster = new UnityEvent();

	public AudioAttributeClass onAnimationTriggeredSoundSound;
	public MixerGroupAttributeClass mixerGroup;

	public void InitBoostersNumberToBuyLeftNumber(int boostersNumber)
	{
		boostersNumberToBuyLeft = boostersNumber;
		// Hides the panel at zero without raising OnHideBooster.
		if (boostersNumber == 0)
		{
			gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		animationEvents.CounterChanged += AnimationEventsOnCounterChanged;
		animationEvents.AnimationEnded += AnimationEventsOnAnimationEnded;

		// PlayAppearSound is static, so the delegates from all instances are equal. Removing
		// before adding leaves at most one subscription however many panels are enabled.
		BoosterPanelDragonRope.DragonAppearSoundRequest -= PlayAppearSound;
		BoosterPanelDragonRope.DragonAppearSoundRequest += PlayAppearSound;
	}
	void OnDisable()
	{
		animationEvents.CounterChanged -= AnimationEventsOnCounterChanged;
		animationEvents.AnimationEnded -= AnimationEventsOnAnimationEnded;
		BoosterPanelDragonRope.DragonAppearSoundRequest -= PlayAppearSound;
	}

	private void AnimationEventsOnCounterChanged()
	{
		// Reads the field at the moment the animation event fires, so it must already hold the new
		// count.
		numberLeft.text = boostersNumberToBuyLeft.ToString();
	}

	private void AnimationEventsOnAnimationEnded()
	{
		// Hides only when the count is zero, raising OnHideBooster before deactivating.
		if (boostersNumberToBuyLeft == 0)
		{
			OnHideBooster.Invoke();
			gameObject.SetActive(false);
		}
	}

	public virtual void SetAnimationTrigger()
	{
		animationObject.SetTrigger("click");
	}

	public static void PlayAppearSound()
	{
		// Unsubscribes itself, so each enable plays the sound for one request at most.
		BoosterPanelDragonRope.DragonAppearSoundRequest -= PlayAppearSound;
		LevelCanvasSounds.Instance.PlayBoostersOnRopesDownSound();
	}
}
