/*
 * The settings classes hold a portal's entry price and open duration, and PortalToLevel ties them
 * to the UI, the animator and a PortalTimer. Entry requests go out through WantToStartLevel with
 * the portal transform, level name, price and a success callback, and the subscriber decides
 * whether the level starts. Progress flags live in PlayerPrefs, mostly keyed by the object name,
 * so portals with distinct names keep separate state. When its window closes, the timer calls
 * OnPortalTimerDone, which marks the portal done and raises PortalTimerDone, either after the off
 * animation or at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PortalTimerSettings
{
    public Int32 startLevelPrice = 360;
    public Int32 timeForPortalInSeconds = 1800;
}

[Serializable]
public class PortalTimerSettingsWithCrystal : PortalTimerSettings
{
    public Int32 crystalCostTostartTimer = 20;
}

public class PortalToLevel : MonoBehaviour
{
    public PortalTimerSettings regularTimerSettings;
    public PortalTimerSettingsWithCrystal crystalTimerSettings;
    [SerializeField]
    private Boolean _isFreeToStart;

    public PortalCrystalPanel crystalPanel;
 
    public Animator animator;
    public PortalTimer timer;
    public GameObject startLevelButton;
    public Text[] startLevelPriceText;
    public GameObject startLevelForFreeButton;
    public Text targetKeysNumberText;
    public Text gatheredKeysNumberText;

    public event Action PortalTimerDone;

    public event Action<Transform, String,Int32, Action> WantToStartLevel;

    private Int32 _previousPortalWorkingTime;

    public Int32 PreviousPortalWorkingTime
    {
        get
        {
            return _previousPortalWorkingTime;
        }
        set
        {
            _previousPortalWorkingTime = value;
        }
    }

    public Int32 targetKeysNumber = 3;
    public String levelNameToLoad = "SurviveInferno";

    public Boolean IsDone
    {
        get
        {
            // The portal counts as done when flagged in PlayerPrefs or when the timer window isn't
            // running, so a portal whose countdown hasn't started yet also reads as done.
            return PlayerPrefs.GetInt("PortalIsDone" + gameObject.name, 0) == 1 || timer.CheckTimerIfNeeded() == false;
        }
        set
        {
            PlayerPrefs.SetInt("PortalIsDone" + gameObject.name, value ? 1 : 0);
        }
    }

    public Boolean IsCloseAnimationShown
    {
        get
        {
            return PlayerPrefs.GetInt("PortalCloseAnimationIsShown" + gameObject.name) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("PortalCloseAnimationIsShown" + gameObject.name, value ? 1 : 0);
        }
    }

    public Int32 GatheredKeysNumber
    {
        get
        {
            // Keys are counted per level name rather than per portal, so portals that load the
            // same level share one count.
            return PlayerPrefs.GetInt("KeysCollectedInLevel" + levelNameToLoad);
        }
    }

    public Boolean IsGatheredAllKeys
    {
        get
        {
            // This is an exact match, so a count above the target reads as not all gathered.
            return GatheredKeysNumber == targetKeysNumber;
        }
    }

    public Boolean IsGatheredAllKeysShownFirstTime
    {
        get
        {
            // The value is stored inverted: the default 0 means not yet shown, setting true writes
            // 0 and setting false writes 1.
            return PlayerPrefs.GetInt("PortalAllKeysGatheredIsShown" + gameObject.name) == 0;
        }
        set
        {
            PlayerPrefs.SetInt("PortalAllKeysGatheredIsShown" + gameObject.name, value?0:1);
        }
    }

    public Boolean IsFreeToStart
    {
        get
        {
            // Free entry needs the inspector flag plus a global key shared by all portals, so
            // spending one free entry anywhere turns free entry off everywhere.
            return PlayerPrefs.GetInt("FreePortalEnterWaisted") == 0 && _isFreeToStart;
        }
        set
        {
            PlayerPrefs.SetInt("FreePortalEnterWaisted", value ? 0 : 1);
        }
    }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        targetKeysNumberText.text = targetKeysNumber.ToString();
        gatheredKeysNumberText.text = GatheredKeysNumber.ToString();
        for (int i = 0; i < startLevelPriceText.Length; i++)
        {
            startLevelPriceText[i].text = regularTimerSettings.startLevelPrice.ToString();
        }
        startLevelButton.SetActive(false);
        timer.ShowTimer(false);
        crystalPanel.Init(crystalTimerSettings);

    }

    public void InitTimers()
    {
        timer.InitTimer();
    }

    public void ActivatePortalForEnter()
    {
        // Free entry takes priority: it shows the free button and skips the done check, the timer
        // and the close-animation flag.
        if (IsFreeToStart)
        {
            startLevelForFreeButton.SetActive(true);
            //attract scale anim
            startLevelForFreeButton.GetComponent<Animator>().SetTrigger("attractScale");
            ActivateAnimation();
            return;
        }

        if (IsDone)
        {
            return;
        }

        ActivateAnimation();
        timer.StartTimer();

        if (IsGatheredAllKeys == false)
        {
            startLevelButton.SetActive(true);
        }

        IsCloseAnimationShown = false;
    }

    public void TryShowCrystalsPanel()
    {
        // The crystal panel is offered only once the regular window has closed and some keys are
        // still missing.
        if (IsGatheredAllKeys || IsDone == false)
        {
            return;
        }
        crystalPanel.ShowCrystalPanel();
    }

    private void ActivateAnimation()
    {
        animator.SetTrigger("on");
    }

    private void DisactivateAnimation()
    {
        animator.SetTrigger("off");
    }

    public void IdleAnimation()
    {
        animator.SetTrigger("idle");
    }

    public void OnPortalTimerDone(Boolean isToShowOffAnimation = true)
    {
        IsDone = true;
        IsCloseAnimationShown = true;
        startLevelButton.SetActive(false);
        timer.ShowTimer(false);
        if (isToShowOffAnimation)
        {
            // If the animator has an exit behaviour, completion waits for that behaviour's
            // StateFinished. Otherwise it runs at once, resetting the triggers before the off
            // trigger below is set, so "off" still fires.
            if (animator.GetBehaviours<AnimatorOnStateExitSendMessage>() != null && animator.GetBehaviours<AnimatorOnStateExitSendMessage>().Length > 0)
            {
                var stateMachines = animator.GetBehaviours<AnimatorOnStateExitSendMessage>();
                stateMachines[0].StateFinished -= OnDisactivateAnimationDone;
                stateMachines[0].StateFinished += OnDisactivateAnimationDone;
            }
            else
            {
                OnDisactivateAnimationDone();
            }
        }
        else
        {
            OnDisactivateAnimationDone();
        }
        DisactivateAnimation();
    }

    private void OnDisactivateAnimationDone()
    {
        animator.ResetTrigger("on");
        animator.ResetTrigger("off");
        animator.ResetTrigger("idle");
        SendTimerDoneMessage();
    }

    private void SendTimerDoneMessage()
    {
        if (PortalTimerDone != null)
        {
            PortalTimerDone.Invoke();
        }
    }

    public void ResetTimer(DateTime newDate)
    {
        timer.ResetTimer(newDate);
    }

    public void ResetPortal()
    {
        IsDone = false;
    }

    public void StartLevel()
    {
        StartLevelWithPrice(regularTimerSettings.startLevelPrice,OnSuccededLevelStart);
    }

    public void StartLevelForFree()
    {
        if (IsFreeToStart)
        {
            // The free entry is spent before the request goes out, so it is used up even if the
            // subscriber never starts the level.
            IsFreeToStart = false;
        }

        StartLevelWithPrice(0, OnSuccededLevelStart);
    }

    public void StartLevelWithPrice(Int32 price, Action callBack)
    {
        if (WantToStartLevel != null)
        {
            // Without a subscriber, nothing happens and the callback is never called.
            WantToStartLevel.Invoke(transform, levelNameToLoad, price, callBack);
        }
    }

    private void OnSuccededLevelStart()
    {
        startLevelButton.SetActive(false);
        timer.ShowTimer(false);
    }
}
