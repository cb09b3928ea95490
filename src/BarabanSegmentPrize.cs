/*
 * Prize kinds for wheel segments, each giving its type, logging its own analytics event on a hit
 * and rolling a value on every GetPrizeValue call. Coins roll within a range and are then
 * multiplied, gems roll within a range, the cage always gives one, and fixed coins pick from a
 * list.
 */
using System;
using UnityEngine;
using MeltaRa.Utillities;

/// <summary>
/// Here is the list of segment prize classes for baraban. Each of them gives its prize type and value
/// and sends an event to analytics OnArrowHit.
/// </summary>

public class CoinsSegmentPrize : SegmentPrize
{
	public Range range;
	public int multiplier = 100;

	protected override void InitSegmentType()
	{
		_segmentType = BarabanSegment.SegmentType.COINS;
	}

	public override void OnArrowHit()
	{
		Amplitude.Instance.logEvent("wheelcoins");
	}

	public override int GetPrizeValue()
	{
		// The integer overload of Random.Range excludes its upper bound, so the added one makes
		// Max inclusive. A range of 2 to 5 with multiplier 100 gives 200, 300, 400 or 500.
		int val = UnityEngine.Random.Range((int)range.Min, (int)range.Max + 1);
		val *= multiplier;
		return val;
	}
}

public class GemsSegmentPrize : SegmentPrize
{
	public Range range;

	protected override void InitSegmentType()
	{
		_segmentType = BarabanSegment.SegmentType.GEMS;
	}

	public override void OnArrowHit()
	{
		Amplitude.Instance.logEvent("wheelcryst");
	}

	public override int GetPrizeValue()
	{
		return UnityEngine.Random.Range((int) range.Min, (int) range.Max + 1);
	}
}

public class CageSegmentPrize : SegmentPrize
{
	protected override void InitSegmentType()
	{
		_segmentType = BarabanSegment.SegmentType.CAGE;
	}

	public override void OnArrowHit()
	{
		Amplitude.Instance.logEvent("wheeldragon");
	}

	public override int GetPrizeValue()
	{
		return 1;
	}
}

public class CoinsSegmentPrizeWithFixedPrizes : SegmentPrize
{
	public int[] prizesList = new int[]
	{
		800,
		1000,
		1200,
	};

	protected override void InitSegmentType()
	{
		_segmentType = BarabanSegment.SegmentType.COINS;
	}

	public override void OnArrowHit()
	{
		Amplitude.Instance.logEvent("wheelcoins");
	}

	public override int GetPrizeValue()
	{
		// Each list entry is equally likely; with the default list, 800, 1000 and 1200 each come
		// up a third of the time.
		int index = UnityEngine.Random.Range(0, prizesList.Length);
		return prizesList[index];
	}
}
