/*
 * Counts the tower monkey's death toward user missions, listening only while this component is
 * enabled.
 */
using UnityEngine;

public class TutorialMonkeyOnTower : MonoBehaviour
{
	public MonkeyThatSitsOnTower monkey;

	void OnEnable()
	{
		monkey.Death += MonkeyDeath;
	}

	void OnDisable()
	{
		monkey.Death -= MonkeyDeath;
	}

	void MonkeyDeath()
	{
		UserMissionManager.CountMonkeyKilled(AbilityManager.ActiveAbilities.None);
	}

}
