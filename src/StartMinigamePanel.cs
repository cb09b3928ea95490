/*
 * Map minigame entry: hides the timer, lets the timer decide whether to show itself, and makes the
 * start button jump when it does not; starting logs an analytics event and loads the minigame
 * scene.
 */
using UnityEngine;

public class StartMinigamePanel : MonoBehaviour
{
    public MapMiniGameTimer timer;
    public MainMenuBehavior mainMenu;
    public Animator buttonAnimator;
    void Start()
    {
        timer.ShowTimer(false);
        if (!timer.CheckAndShowTimerIfNeeded()) {
            buttonAnimator.SetTrigger("jump");
        }
    }

    public void StartMinigameFromMap()
    {
        Amplitude.Instance.logEvent("minigamemap");
        mainMenu.LoadLevelByName("MinigameScene");
    }
}
