/*
 * Holds the parts of one mission row; missionInfo is the localization key for its info text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionObjectUI : MonoBehaviour
{
	public Text missionValues;
	public GameObject effect;
	public GameObject infoButton;
	public GameObject missionCompleted;
	public GameObject missionFailed;

	public string missionInfo = string.Empty;
}
