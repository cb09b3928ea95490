/*
 * Drives a dragon tutorial dialog that steps through four texts on timers and button presses, then
 * hands off to the rescue start. OnEnable marks the tutorial as done in PlayerPrefs and shows the
 * first text. After firstModalWaitTime, ShowHappy swaps the text, moves this object under the cage
 * inventory UI and scrolls the map to level 6. When that scroll ends, StartLevel runs after
 * secondModalWaitTime. Two external static events are each handled once per enable: one flies the
 * dragon away with a tween, the other plays a scare animation.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AdsDragomTutorialBehaviour : MonoBehaviour
{
    public Vector2 pointToFlyAway = new Vector2(1000.0f, 100.0f);
    public float flyAwayTime = 2.5f;

    public float firstModalWaitTime = 4.0f;
    public float secondModalWaitTime = 1.5f;

    public Animator animator;

    public Text defaultText;
    /// <summary>
    /// The Show methods index this array from 0 to 3, so it needs at least four entries.
    /// </summary>
    public Text[] texts;

    public static event Action ResqueStarted;

    public GameObject defaultButton;

    public GameObject firstContinueButton;
    public GameObject secondContinueButton;
    public GameObject startGameButton;

    public Animator replicaAnimator;

    private VerticalScrollRectSnap _verticalScrollRectSnap;
    private int _index;

    private void OnEnable()
    {
        PlayerPrefs.SetInt("TutorFullMountainDraggingComplete", 1);

        _verticalScrollRectSnap = FindObjectOfType<VerticalScrollRectSnap>();
        defaultText.gameObject.SetActive(false);
        defaultButton.SetActive(false);
        StartFlyDialog();

        // Removing before adding keeps a single subscription if OnEnable runs again while still
        // subscribed; the next pair works the same way.
        TutorialFullMountain.LastScrollStarted -= TutorialFullMountainOnLastScrollStarted;
        TutorialFullMountain.LastScrollStarted += TutorialFullMountainOnLastScrollStarted;

        PrincessKidnapAnimationsController.ScareAdsDragon -= ScareFromKidnap;
        PrincessKidnapAnimationsController.ScareAdsDragon += ScareFromKidnap;
    }

    private void OnDisable()
    {
        TutorialFullMountain.LastScrollStarted -= TutorialFullMountainOnLastScrollStarted;

        PrincessKidnapAnimationsController.ScareAdsDragon -= ScareFromKidnap;
    }

    public void HideTexts()
    {
        for (int i = 0; i < texts.Length; i++)
            texts[i].gameObject.SetActive(false);
    }

    public void ShowThanks()
    {
        texts[0].gameObject.SetActive(true);
    }

    public void ShowHappy()
    {
        LevelSelectorSounds.Instance.PlayButtonSound();

        HideTexts();
        texts[1].gameObject.SetActive(true);
        // The first continue button is hidden here because this step is reached by timer, not by
        // pressing it.
        firstContinueButton.SetActive(false);

        transform.SetParent(CageInventoryUIFirstMountain.Instance.transform);
        _verticalScrollRectSnap.ScrollToLevel(6, OnUpScrollFinished);
    }

    private void OnUpScrollFinished()
    {
        StartCoroutine(CallFunctionAfterWaitTime(secondModalWaitTime, StartLevel));
    }

    public void ShowWhereIsPrincesse()
    {
        secondContinueButton.SetActive(false);
        HideTexts();
        texts[2].gameObject.SetActive(true);
    }

    public void ShowResque()
    {
        HideTexts();
        texts[3].gameObject.SetActive(true);
        secondContinueButton.SetActive(false);
        startGameButton.SetActive(true);
    }

    public void StartLevel()
    {
        LevelSelectorSounds.Instance.PlayButtonSound();

        // The null check skips the call when nothing listens to ResqueStarted.
        if (ResqueStarted != null)
        {
            ResqueStarted();
        }

        replicaAnimator.Play("modal_out");
    }

    public void ContinueDialog()
    {
        LevelSelectorSounds.Instance.PlayButtonSound();

        ShowResque();
    }

    public void StartFlyDialog()
    {
        ShowThanks();
        StartCoroutine(CallFunctionAfterWaitTime(firstModalWaitTime, ShowHappy));
    }

    private void TutorialFullMountainOnLastScrollStarted()
    {
        // Unsubscribes itself, so the fly-away runs at most once per enable.
        TutorialFullMountain.LastScrollStarted -= TutorialFullMountainOnLastScrollStarted;

        // The goal is an offset from the current local position: (1000,100) added to (20,-40)
        // gives (1020,60), and z becomes 0 through the Vector2-to-Vector3 conversion. The duration
        // varies by up to half a second either way, so 2.5 gives 2.0 to 3.0 seconds.
        transform.DOLocalMove(pointToFlyAway + new Vector2(transform.localPosition.x, transform.localPosition.y)
            , flyAwayTime + UnityEngine.Random.Range(-0.5f, 0.5f))
            .SetEase(Ease.InOutExpo);
    }

    private void ScareFromKidnap()
    {
        // Unsubscribes first, so the scare trigger fires only once per enable.
        PrincessKidnapAnimationsController.ScareAdsDragon -= ScareFromKidnap;

        animator.SetTrigger("scare");
    }

    /// <summary>
    /// Waits waitTime seconds of scaled time, then runs callback if it is non-null; both timed
    /// dialog steps use it.
    /// </summary>
    private IEnumerator CallFunctionAfterWaitTime(float waitTime, Action callback)
    {
        yield return new WaitForSeconds(waitTime);
        if (callback != null)
            callback();
    }
}
