/*
 * Gives the map's mini-game wheel a darkened look while the ads timer is shown, and restores it
 * when MapMiniGameTimer's countdown finishes. The dark state shows blackFon and the question
 * sprites and hides the segment icons; the normal state reverses all three.
 */
using UnityEngine;
public class MapMinigameBlackBaraban : MonoBehaviour
{
    public GameObject blackFon;
    public GameObject[] segmentsIcons;
    public SpriteRenderer[] segmentsQuestions;

    private void OnEnable()
    {
        // Removing before adding keeps a single subscription even if OnEnable runs again without
        // OnDisable in between.
        MiniGameUiPanel.AdsTimerShown -= MiniGameUiPanelOnAdsTimerShown;
        MiniGameUiPanel.AdsTimerShown += MiniGameUiPanelOnAdsTimerShown;

        MapMiniGameTimer.TimerCountDownFinished -= TimerCountDownFinished;
        MapMiniGameTimer.TimerCountDownFinished += TimerCountDownFinished;
    }

    private void OnDisable()
    {
        MiniGameUiPanel.AdsTimerShown -= MiniGameUiPanelOnAdsTimerShown;

        MapMiniGameTimer.TimerCountDownFinished -= TimerCountDownFinished;
    }

    private void MiniGameUiPanelOnAdsTimerShown()
    {
        SwitchBlack(true);
    }

    /// <summary>
    /// on = true - черный, on = false - обычный
    /// </summary>
    private void SwitchBlack(bool isOn)
    {
        blackFon.SetActive(isOn);

        for (int i = 0; i < segmentsIcons.Length; i++)
        {
            segmentsIcons[i].SetActive(!isOn);
        }

        for (int i = 0; i < segmentsQuestions.Length; i++)
        {
            segmentsQuestions[i].enabled = isOn;
        }

    }

    private void TimerCountDownFinished()
    {
        SwitchBlack(false);
    }
}
