/*
 * Shows a warrior dragon's tutorial the first time that dragon sits down in its cage, and on
 * demand through ShowTutorial. A PlayerPrefs value of 1 under the cage type's name marks the
 * tutorial as seen. The tutorial is either a video state on the TutorialScetch or localized text
 * in the info panel, chosen by showVideo.
 */
using UnityEngine;

public class WarriorInfoUI : MonoBehaviour
{
    public InfoPanelUI infoPanel;
    public DragonHillInfoUI dragon;
    public TutorialScetch tutorial;
    public GameObject buttonInfo;
    public string warriorInfoLocalizationKey;
    [TextArea(1, 3)]
    public string warriorInfo;
    public bool showVideo = true;

    public bool IsTutorShown
    {
        get { return PlayerPrefs.GetInt(dragon.cageType.ToString(), 0) == 1; }
    }

    void OnEnable()
    {
        DraggableCage.OnDragonSittedDownCallback += OnDragonSittedDownCallback;
    }


	private void Start ()
    {
        // The info button appears only for a dragon that is present in the scene.
        buttonInfo.SetActive(dragon.dragonObject.activeSelf);
	}
	

    void OnDisable()
    {
        DraggableCage.OnDragonSittedDownCallback -= OnDragonSittedDownCallback;
    }


    void Closed()
    {
        tutorial.gameObject.SetActive(false);
        // Removing the handler here pairs each close with the subscription made in ShowTutorVideo.
        tutorial.Closed -= Closed;
    }


    private void OnDragonSittedDownCallback(DragonHillInfoUI dragonInfo)
    {
        if (IsTutorShown) return;

        if (dragonInfo.Equals(dragon))
        {
            ShowTutorial();
            
            PlayerPrefs.SetInt(dragon.cageType.ToString(), 1);
            PlayerPrefs.Save();
        }
    }

    public void ShowTutorial()
    {
        if (showVideo)
        {
            ShowTutorVideo();
        }
        else
        {
            ShowHelpPanel();
        }
    }

    public void ShowTutorVideo()
    {
        tutorial.gameObject.SetActive(true);
        // The ice warrior uses state 8, and the stone, fireball and electro warriors use state 7;
        // other cage types keep the tutorial's current state.
        switch (dragon.cageType)
        {
            case CageType.WARRIOR_ICE:
                tutorial.ChangeState(8);
                break;
            case CageType.WARRIOR_STONE:
            case CageType.WARRIOR_FIREBALL:
            case CageType.WARRIOR_ELECTRO:
                tutorial.ChangeState(7);
                break;

            default:
                break;
        }
        tutorial.Closed += Closed;
    }


    void ShowHelpPanel()
    {
        if(infoPanel == null) return;
        infoPanel.gameObject.SetActive(true);
        infoPanel.missionInfo.text = TextLocalization.Get(warriorInfoLocalizationKey);
    }
}
