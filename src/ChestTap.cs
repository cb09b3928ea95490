/*
 * Counts down taps on each click; once the count reaches zero, tapping stops and the chest stops
 * counting.
 */
using UnityEngine;

public class ChestTap : MonoBehaviour
{
	public EndlessChest chest;
	public int countTap = 10;
	bool enableToTap = true;

	void Start()
	{

	}

	void Update()
	{
		if (countTap <= 0){
			enableToTap = false;
			chest.enableToCount = false;
		}
	}

	public void OnClick()
	{
		if (enableToTap){
		countTap--;
		}
	}
}
