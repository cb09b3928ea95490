/*
 * Fills the mission panel for the level picked on the map while this panel is enabled. It sets the
 * title and its localization key, shows only the mission rows that the level's missions count, and
 * marks each row completed from a saved flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPanelUI : MonoBehaviour
{
    public MissionObjectUI saveAllMission;
    public MissionObjectUI killAllMission;
    public MissionObjectUI stayUntouchedMission;


    public Text levelName;

	[HideInInspector]
	public string localizationKey;

    private bool _istarted;
    void OnEnable()
    {
        MainMenuBehavior.OnLevelSelected += UpdateView;
    }

    void OnDisable()
    {
        MainMenuBehavior.OnLevelSelected -= UpdateView;
    }

    void Start()
    {
    }
    void UpdateView(LevelUIButton lvl)
    {
        // A level with no missions leaves the previous view unchanged.
        if (lvl.missions == null)
        {
            return;
        }
        levelName.text = lvl.levelName;
		localizationKey = lvl.levelNameLocalizationKey;

		UiTextFieldLocalize tmpLocalization = levelName.gameObject.GetComponent<UiTextFieldLocalize>();
		if (tmpLocalization)
		{
			tmpLocalization.Key = localizationKey;
			tmpLocalization.UpdateText ();
		}


        saveAllMission.gameObject.SetActive(lvl.missions.countResques);
        killAllMission.gameObject.SetActive(lvl.missions.countMonkeyKills);
        stayUntouchedMission.gameObject.SetActive(lvl.missions.countUndamaged);

        // Completion flags are keyed by scene name plus a suffix, e.g. a levelNameToLoad of
        // "Level3" reads "Level3IsResqueDragonsCompleted"; a missing key counts as not completed.
        saveAllMission.missionCompleted.SetActive(PlayerPrefs.GetInt(lvl.levelNameToLoad + "IsResqueDragonsCompleted",0) == 1);
        // The info button is shown only for missions not yet completed.
        saveAllMission.infoButton.SetActive(!saveAllMission.missionCompleted.gameObject.activeSelf);

        killAllMission.missionCompleted.SetActive(PlayerPrefs.GetInt(lvl.levelNameToLoad + "IsMonkeyKillingCompleted", 0) == 1);
        killAllMission.infoButton.SetActive(!killAllMission.missionCompleted.gameObject.activeSelf);

        stayUntouchedMission.missionCompleted.gameObject.SetActive(PlayerPrefs.GetInt(lvl.levelNameToLoad + "IsUndamagedCompleted", 0) == 1);
        stayUntouchedMission.infoButton.SetActive(!stayUntouchedMission.missionCompleted.gameObject.activeSelf);
    }
}
