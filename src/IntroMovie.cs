/*
 * Intro scene controller: loads the next build-index scene when the intro animation ends, when the
 * skip button is clicked, or on a double tap after a previous start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroMovie : MonoBehaviour, IPointerDownHandler
{
    public Button skipButton;

    /// <summary>
    /// Guards LoadNextScene so the three triggers together cause only one scene load.
    /// </summary>
    bool _isLoadding;

    void OnEnable()
    {
        IntroMovieAnimationListener.AnimationEnded -= IntroMovieAnimationListenerOnAnimationEnded;
        IntroMovieAnimationListener.AnimationEnded += IntroMovieAnimationListenerOnAnimationEnded;

        StartCoroutine(ShowButton());
    }

    void OnDisable()
    {
        IntroMovieAnimationListener.AnimationEnded -= IntroMovieAnimationListenerOnAnimationEnded;
    }

    void IntroMovieAnimationListenerOnAnimationEnded()
    {
        LoadNextScene();
    }

    void LoadNextScene()
    {
        if (_isLoadding) return;

        _isLoadding = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // GetInt returns 0 when the key is missing, so double-tap skipping is ignored until the
        // start flag has been stored as non-zero.
        if (PlayerPrefs.GetInt("GameStartedNotFirstTime") == 0)
            return;

        if (eventData.clickCount == 2) {
            // The click count is reset, and the animation-end handler is removed before loading so
            // it cannot fire again.
            eventData.clickCount = 0;
            IntroMovieAnimationListener.AnimationEnded -= IntroMovieAnimationListenerOnAnimationEnded;
            LoadNextScene();
        }
    }

    IEnumerator ShowButton()
    {
        // The skip button appears one second after enabling.
        yield return new WaitForSeconds(1f);
        skipButton.gameObject.SetActive(true);
    }

    public void OnButtonClick()
    {
        LoadNextScene();
    }
}
