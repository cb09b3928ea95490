/*
 * Fills the info panel for a cage: fireball warrior cages show a tutorial object instead of the
 * mission text, and disabling the panel puts the text back.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelUI : MonoBehaviour
{
    public Text missionInfo;
    public GameObject fireWaveTutorialObject;

    private void OnDisable()
    {
        // Hides the tutorial and re-enables the text, so the next cage starts from the default
        // view.
        if (fireWaveTutorialObject)
        {
            fireWaveTutorialObject.SetActive(false);
        }

        missionInfo.enabled = true;
    }

    public void SetText(DraggableCage cage)
    {
        if (cage.cageInfo.cageType == CageType.WARRIOR_FIREBALL)
        {
            fireWaveTutorialObject.SetActive(true);
            missionInfo.enabled = false;
        }
        else
        {
            missionInfo.text = cage.dragonInfoHelp;
        }
    }
}
