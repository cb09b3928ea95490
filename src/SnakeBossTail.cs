/*
 * Keeps the boss's tail as a row of segment children spaced one gap apart along local x, and grows
 * or shrinks it one segment at a time. Growing slides the whole tail left by one gap and puts the
 * new segment at the right end. Shrinking removes the rightmost segment and slides the tail right.
 * Both play a sound and a plus or minus marker, then raise SegementAdded or SegementDestroyed when
 * the slide ends; the boss listens for these to resume moving.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SnakeBossTail : MonoBehaviour
{
	//parts of snake 
	public SnakeBossPartAddRemoveAnimationUnit animationPlusMinusPrefab;
	public SnakeBossSegment segmentPrefab;
	public List<SnakeBossSegment> tailSegments;

	private int _segmentsNumber;
	/// <summary>
	/// Every assignment raises an event, even when the value is unchanged: a nonzero value raises
	/// the static SegmentsNumberChanged, and zero raises SegementsEnded instead.
	/// </summary>
	public int SegmentsNumber
	{
		get { return _segmentsNumber; }
		set
		{
			_segmentsNumber = value;

			if (_segmentsNumber != 0)
			{
				if (SegmentsNumberChanged != null) SegmentsNumberChanged(_segmentsNumber);
			}
			else
			{
				if (SegementsEnded != null)
					SegementsEnded();
			}
		}
	}

	private AudioSource _audioSource;
	public AudioClip addSegmentSound;
	public AudioClip removeSegmentSound;

	public float disatnceGap = 16;
	//animations
	public float destoryAnimationPause = 0.7f;
	public int startSegmentsNumber = 4;
	public int maxSegmentsNumber = 9;

	public event Action SegementDestroyed;
	public event Action SegementAdded;
	public event Action SegementsEnded;
	public static event Action<int> SegmentsNumberChanged;

	private void Awake()
	{
		tailSegments = new List<SnakeBossSegment>();
		_audioSource = GetComponent<AudioSource>();
	}

	// Use this for initialization
	void Start()
	{
		InitTail(startSegmentsNumber);
	}

	public void InitTail(int startSegmentsValue)
	{
		for (int i = 0; i < startSegmentsValue; i++)
			AddSegmentInstantly();
		SegmentsNumber = startSegmentsValue;
	}

	/// <summary>
	/// Shifts the tail left in world space before placing the new segment, so the newest one always
	/// lands on the tail's original x. With gap 16 and a start at X, the first segment sits at X.
	/// The second moves the tail to X-16 and sits at X. The third moves it to X-32, leaving
	/// segments at and X.
	/// </summary>
	public void AddSegmentInstantly()
	{
		GameObject newPart = Instantiate<GameObject>(this.segmentPrefab.gameObject);
		if (tailSegments.Count != 0)
			transform.position = new Vector3(transform.position.x - disatnceGap,
				transform.position.y, transform.position.z);
		newPart.transform.position = new Vector3(transform.position.x + disatnceGap * tailSegments.Count,
			transform.position.y, transform.position.z);
		newPart.transform.SetParent(this.transform);
		SnakeBossSegment enemy = newPart.GetComponent<SnakeBossSegment>();
		tailSegments.Add(enemy);
	}

	public void DestroySegment()
	{
		// The target is taken before the count changes. When the decrement reaches zero, the
		// setter raises SegementsEnded and the method returns at once, so the last segment stays
		// and SegementDestroyed is never raised.
		var targetPositionAfterDestroy =
			new Vector3(transform.localPosition.x + disatnceGap, transform.localPosition.y, transform.localPosition.z);

		// check if tail is empty than stop make anything
		if (--SegmentsNumber == 0)
		{
			return;
		}

		PlayRemoveSegmentSound();
		// The marker is spawned at the last segment's position before that segment is destroyed
		// and dropped from the list.
		MakeNewPlusMinusAnimation(tailSegments[tailSegments.Count - 1].transform, false);
		tailSegments[tailSegments.Count - 1].DestroySegment();
		tailSegments.Remove(tailSegments[tailSegments.Count - 1]);
		transform.DOLocalMove(targetPositionAfterDestroy, destoryAnimationPause).OnComplete(SegementDestroyComplete);
	}

	void SegementDestroyComplete()
	{
		if (SegementDestroyed != null)
			SegementDestroyed();
	}

	public void AddSegment()
	{
		// if tail full that nothing to add, just quiclky return 
		if (SegmentsNumber == maxSegmentsNumber)
		{
			// At the limit SegementAdded still fires at once, so a listener that paused for the
			// growth resumes without waiting.
			SegementAddComplete();
			return;
		}

		PlayAddSegmentSound();
		if (tailSegments.Count != 0)
		{
			this.transform.DOLocalMove(new Vector3(transform.localPosition.x - disatnceGap,
				transform.localPosition.y, transform.localPosition.z), destoryAnimationPause)
				.OnComplete(SegementAddComplete);
			MakeNewPlusMinusAnimation(tailSegments[tailSegments.Count - 1].transform, true);
		}
		else
		{
			// With no segments there is nothing to slide, so completion is delayed by the same
			// pause through a name-based Invoke.
			Invoke("SegementAddComplete", destoryAnimationPause);
			MakeNewPlusMinusAnimation(this.transform, true);
		}

		GameObject newPart = Instantiate<GameObject>(this.segmentPrefab.gameObject);
		newPart.transform.SetParent(this.transform);
		newPart.transform.localPosition = Vector3.zero;
		// The new segment sits at local x equal to the gap times the previous count, e.g. the
		// fourth at 48 with gap 16, which is the right end of the row.
		newPart.transform.localPosition = new Vector3(newPart.transform.localPosition.x + disatnceGap * tailSegments.Count,
			newPart.transform.localPosition.y, newPart.transform.localPosition.z);
		newPart.transform.rotation = this.transform.rotation;
		SnakeBossSegment enemy = newPart.GetComponent<SnakeBossSegment>();
		tailSegments.Add(enemy);

		SegmentsNumber += 1;
	}

	void SegementAddComplete()
	{
		if (SegementAdded != null)
			SegementAdded();
	}

	private void MakeNewPlusMinusAnimation(Transform segment, bool isPlus)
	{
		GameObject animation =
			Instantiate(
				this.animationPlusMinusPrefab.gameObject,
				segment.position, Quaternion.identity);
		SnakeBossPartAddRemoveAnimationUnit addRemoveUnit =
			animation.GetComponent<SnakeBossPartAddRemoveAnimationUnit>();
		addRemoveUnit.SetPlusOrMinus(isPlus);
	}

	private void PlayAddSegmentSound()
	{
		PlaySound(addSegmentSound);
	}

	private void PlayRemoveSegmentSound()
	{
		PlaySound(removeSegmentSound);
	}

	/// <summary>
	/// A single shared source, so a new clip replaces and restarts whatever was playing.
	/// </summary>
	private void PlaySound(AudioClip sound)
	{
		_audioSource.clip = sound;
		_audioSource.Play();
	}
}
