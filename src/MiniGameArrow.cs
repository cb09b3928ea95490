/*
 * Turns a fired arrow clone into a stuck arrow after a hit, and destroys it when the mini-game
 * closes, the ads timer shows, or the panel resets after an ad. The close and ads-timer handlers
 * are attached only in SwitchCrackOn, while the reset handler is attached on each enable.
 * OnDisable removes all three subscriptions, so only active arrows react.
 */
using UnityEngine;

public class MiniGameArrow : MonoBehaviour
{
    public GameObject crack;
    public Sprite arrowSpriteAfterHit;

    public void SwitchCrackOn()
    {
        GetComponent<SpriteRenderer>().sprite = arrowSpriteAfterHit;
        crack.SetActive(true);
        // Turning off the collider stops a stuck arrow from registering further hits.
        GetComponent<Collider2D>().enabled = false;
        
        //чтоб затереть если нажали закрыть миниигру
        MiniGameUiPanel.CloseButtonClicked -= MiniGameUiPanelOnCloseButtonClicked;
        MiniGameUiPanel.CloseButtonClicked += MiniGameUiPanelOnCloseButtonClicked;

        MiniGameUiPanel.AdsTimerShown -= MiniGameUiPanelOnAdsTimerShown;
        MiniGameUiPanel.AdsTimerShown += MiniGameUiPanelOnAdsTimerShown;

    }

   

    private void MiniGameUiPanelOnResetAfetrAds()
    {
        MiniGameBow.BowRefreshed -= MiniGameUiPanelOnResetAfetrAds;
        Destroy(gameObject);
    }

    private void OnEnable()
    {
        MiniGameUiPanel.ResetAfetrAds -= MiniGameUiPanelOnResetAfetrAds;
        MiniGameUiPanel.ResetAfetrAds += MiniGameUiPanelOnResetAfetrAds;
    }

    private void OnDisable()
    {
        MiniGameUiPanel.CloseButtonClicked -= MiniGameUiPanelOnCloseButtonClicked;
        MiniGameUiPanel.ResetAfetrAds -= MiniGameUiPanelOnResetAfetrAds;
        MiniGameUiPanel.AdsTimerShown -= MiniGameUiPanelOnAdsTimerShown;
    }

    private void MiniGameUiPanelOnCloseButtonClicked()
    {
        MiniGameUiPanel.CloseButtonClicked -= MiniGameUiPanelOnCloseButtonClicked;
        Destroy(gameObject);
    }

    private void MiniGameUiPanelOnAdsTimerShown()
    {
        MiniGameUiPanel.AdsTimerShown -= MiniGameUiPanelOnAdsTimerShown;
        Destroy(gameObject);
    }
}
