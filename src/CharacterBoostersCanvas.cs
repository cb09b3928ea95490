/*
 * Shows the booster buttons next to the character while time is slowed, and spends charges when
 * boosters fire. OnEnable looks up the button views and the booster components on the same object,
 * then subscribes to TouchTimeManager.TimeSlowed and each booster's Activated event; OnDisable
 * removes the same handlers. On each time-slow change, an unlocked booster's button is shown only
 * if it has charges. A coroutine started in Start keeps this canvas at the character's position,
 * clamped within part of the camera view. Each activation decrements that booster's charge in
 * BoosterManager, refreshes its button and raises BoosterActivated.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterBoostersCanvas : MonoBehaviour
{
    public GameObject furyBoostParent;
    public GameObject ringOfFireBoostParent;
    public GameObject ringOfIceBoostParent;
    public GameObject panelWithText;

    private FuryBooster _furyBooster;
    private RingOfFireBooster _ringOfFireBooster;
    private RingOfIceBooster _ringOfIceBooster;

    private BoosterButtonUi _furyButtonUi;
    private BoosterButtonUi _fireRingsButtonUi;
    private BoosterButtonUi _iceRingsButtonUi;

    private IEnumerator _positionUpdate;
    
    /// <summary>
    /// Static, so listeners hear activations from any instance; the argument is 0 for fury and 1
    /// for either ring.
    /// </summary>
    public static event Action<float> BoosterActivated; 

    void Start()
    {
        _positionUpdate = UpdatePosition();
        StartCoroutine(_positionUpdate);
    }

    void OnEnable()
    {
        _furyButtonUi = furyBoostParent.GetComponent<BoosterButtonUi>();
        _fireRingsButtonUi = ringOfFireBoostParent.GetComponent<BoosterButtonUi>();
        _iceRingsButtonUi = ringOfIceBoostParent.GetComponent<BoosterButtonUi>();

        TouchTimeManager.TimeSlowed += TouchTimeManagerOnTimeSlowed;

        _furyBooster = GetComponent<FuryBooster>();
        _furyBooster.Activated += OnFuryActivated;

        _ringOfFireBooster = GetComponent<RingOfFireBooster>();
        _ringOfFireBooster.Activated += OnFireRingActivated;

        _ringOfIceBooster = GetComponent<RingOfIceBooster>();
        _ringOfIceBooster.Activated += OnIceRingActivated;
    }

    void OnDisable()
    {
        TouchTimeManager.TimeSlowed -= TouchTimeManagerOnTimeSlowed;

        _furyBooster.Activated -= OnFuryActivated;
        _ringOfFireBooster.Activated -= OnFireRingActivated;
        _ringOfIceBooster.Activated -= OnIceRingActivated;
    }

    #region setters

    void ShowFuryBoost(bool isShown)
    {
        furyBoostParent.SetActive(isShown);
        // The view is refreshed even when hiding, so the count is current the next time it shows.
        _furyButtonUi.UpdateView(BoosterManager.Instance.FuryCharges);
    }

    void ShowRingOfFireBoost(bool isShown)
    {
        ringOfFireBoostParent.SetActive(isShown);
        _fireRingsButtonUi.UpdateView(BoosterManager.Instance.FireWaveCharges);
    }

    void ShowRingOfIceBoost(bool isShown)
    {
        ringOfIceBoostParent.SetActive(isShown);
        _iceRingsButtonUi.UpdateView(BoosterManager.Instance.IceWaveCharges);
    }

    void ShowPanelWithText(bool isShown)
    {
        panelWithText.SetActive(isShown);
    }
    #endregion

    IEnumerator UpdatePosition()
    {
        while (true)
        {
            Vector3 newPos = Character.Instance.transform.position;
            // Only the right, top and bottom are limited, to viewport x 0.77 and y between 0.27
            // and 0.73, so a character at viewport x 0.9 puts the buttons at 0.77.
            float rightBorder = Camera.main.ViewportToWorldPoint(new Vector3(0.77f, 0f, 0f)).x;
            float topBorder = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.73f, 0f)).y;
            float botBorder = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.27f, 0f)).y;

            if(newPos.x > rightBorder)
                newPos = new Vector3(rightBorder, newPos.y, newPos.z);

            if (newPos.y > topBorder)
                newPos = new Vector3(newPos.x, topBorder, newPos.z);

            if (newPos.y < botBorder)
                newPos = new Vector3(newPos.x, botBorder, newPos.z);

            transform.position = newPos;

            // Waiting for the end of the frame places the canvas after the frame's Update calls
            // have moved the character.
            yield return new WaitForEndOfFrame();
        }
    }

    void TouchTimeManagerOnTimeSlowed(bool isTimeSlowed)
    {
        // Locked boosters are skipped entirely, so their button keeps whatever active state it
        // had.
        if (BoosterManager.Instance.IsFuryUnlocked)
            ShowFuryBoost(isTimeSlowed && BoosterManager.Instance.FuryCharges > 0);

        if (BoosterManager.Instance.IsFireWaveUnlocked)
            ShowRingOfFireBoost(isTimeSlowed && BoosterManager.Instance.FireWaveCharges > 0);

        if (BoosterManager.Instance.IsIceWaveUnlocked)
            ShowRingOfIceBoost(isTimeSlowed && BoosterManager.Instance.IceWaveCharges > 0);

        // The unlocked and charged checks are separate: the panel shows if any booster is unlocked
        // and any booster has charges, even when these are different boosters.
        ShowPanelWithText(isTimeSlowed &&
            (BoosterManager.Instance.IsFuryUnlocked || BoosterManager.Instance.IsFireWaveUnlocked ||
            BoosterManager.Instance.IsIceWaveUnlocked) &&
            (BoosterManager.Instance.FuryCharges > 0 || BoosterManager.Instance.FireWaveCharges > 0 ||
            BoosterManager.Instance.IceWaveCharges > 0));
    }

    #region boosters event processing

    void OnFuryActivated()
    {
        // The pre-decrement stores the reduced charge in BoosterManager and shows the new count,
        // so 3 becomes 2.
        _furyButtonUi.UpdateView(--BoosterManager.Instance.FuryCharges);
        SendBoosterActivatedMessage(0f);
    }

    void OnFireRingActivated()
    {
        _fireRingsButtonUi.UpdateView(--BoosterManager.Instance.FireWaveCharges);
        SendBoosterActivatedMessage(1f);
    }

    void OnIceRingActivated()
    {
        _iceRingsButtonUi.UpdateView(--BoosterManager.Instance.IceWaveCharges);
        SendBoosterActivatedMessage(1f);
    }

    void SendBoosterActivatedMessage(float animationTime)
    {
        if (BoosterActivated != null)
            BoosterActivated(animationTime);
    }

    #endregion
}
