/*
 * Sets the first tutorial level to restart on death and shows its end panel, with the happy end
 * sound, when the level ends.
 */
using UnityEngine;

public class FirstTutorLevelController : MonoBehaviour
{
    [SerializeField] private GameMenuBehavior gameMenu;
    [SerializeField] private RectTransform tutorialLevelEndPanel;

    private void Start()
    {
        gameMenu.RestartOnCharaterDie = true;
    }

    public void FirstTutorialLevelEnd()
    {
        if (tutorialLevelEndPanel == null)
        {
            return;
        }

        // The panel is shown without pausing the game, and the happy sound replaces the default
        // modal sound.
        gameMenu.ShowPanel(tutorialLevelEndPanel.gameObject, false, LevelCanvasSounds.Instance.PlayHappyLevelEndSound);
    }
}
