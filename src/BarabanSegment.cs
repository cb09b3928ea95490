/*
 * Turns a trigger hit on one wheel segment into a prize report. The prize component logs its
 * analytics event, then ArrowHit carries this segment, the prize type, a freshly rolled value and
 * the position, and the hit animation starts.
 */
using System;
using UnityEngine;

/// <summary>
/// Segment of baraban wheel. Contains info about its animation and prize.
/// </summary>
public class BarabanSegment : MonoBehaviour
{
	public enum SegmentType
	{
		COINS,
		GEMS,
		CAGE,
		NOTHING
	}

	public TriggerObject trigger;
	public Animator onHitAnimation;

	private SegmentPrize _prize;

	public event Action<BarabanSegment, SegmentType, int, Vector2> ArrowHit;

	void OnEnable()
	{
		// The prize component must sit on the same object; it is fetched on every enable.
		_prize = GetComponent<SegmentPrize>();
		trigger.OnTriggered += TriggerOnTriggered;
	}

	void OnDisable()
	{
		trigger.OnTriggered -= TriggerOnTriggered;
	}

	private void TriggerOnTriggered()
	{
		_prize.OnArrowHit();
		SendOnHitEvent();

		onHitAnimation.SetTrigger("go");
	}

	public void AttachArrow(Transform arrow)
	{
		arrow.SetParent(this.transform);
	}

	private void SendOnHitEvent()
	{
		if (ArrowHit != null)
		{
			ArrowHit(this, _prize.GetPrizeType(), _prize.GetPrizeValue(), transform.position);
		}
	}
}
