/*
 * Drives the chest's animator and lock objects. A PlayerPrefs flag makes the fall animation play
 * only once across sessions. InitChest hides the locks already opened, and AppearOnScreen plays
 * the fall or skips it before calling back. PlayLockOfAnimation removes a lock and opens the chest
 * when the counts from InitChest leave no keys.
 */
using UnityEngine;
using System;

public class ChestWithBonus : MonoBehaviour
{
    public Animator animator;
    public GameObject[] locks;

    private int _totalLocksNumber = 9;
    private int _keysFoundNumber = 0;

    private bool IsChestAnimationShown
    {
        get { return PlayerPrefs.GetInt("ChestFallAnimationIsShown") == 1; }
        set { PlayerPrefs.SetInt("ChestFallAnimationIsShown", value ? 1 : 0); }

    }

    private Action _callBackAfterAppear;

    public void AppearOnScreen(Action callBack = null)
    {
        _callBackAfterAppear = callBack;
        AppearAnimationIfNeeded();
    }

    private void AppearAnimationIfNeeded()
    {
        if (!IsChestAnimationShown)
        {
            // When behaviours exist, the callback waits for the first behaviour's state-exit
            // event. Otherwise it runs at once, before the fall trigger is set.
            if (animator.GetBehaviours<AnimatorOnStateExitSendMessage>().Length > 0)
            {
                AnimatorOnStateExitSendMessage[] behaviours = animator.GetBehaviours<AnimatorOnStateExitSendMessage>();

                AnimatorOnStateExitSendMessage toSubcribe = behaviours[0];
                toSubcribe.StateFinished += AfterAppearAnimation;                  
            }
            else
            {
                AfterAppearAnimation();
            }                       
                                         
            animator.SetTrigger("fall");
        }
        else
        {
            AfterAppearAnimation();
        }
    }

    private void AfterAppearAnimation()
    {
        IsChestAnimationShown = true;
        if(_callBackAfterAppear != null)
        {
            _callBackAfterAppear();
        }
    }

    public void InitChest(int totalKeys, int keysCollected)
    {
        _totalLocksNumber = totalKeys;
        _keysFoundNumber = keysCollected;

        // Hides as many locks as keys already opened. With 9 locks, 9 total and 4 collected, 9 -
        // (9 - 4) = 4 locks are hidden. All are hidden when collected equals total, and none when
        // the missing keys outnumber the locks.
        int locksNum = _totalLocksNumber - _keysFoundNumber;
        locksNum = locks.Length - locksNum;
        if (locksNum > 0 && locksNum <= locks.Length)
        {
            for (int i = 0; i < locksNum; i++)
            {
                locks[i].gameObject.SetActive(false);
            }
        }

    }

    public void PlayLockOfAnimation()
    {
        animator.SetTrigger("lockOff");
        // _keysFoundNumber only changes in InitChest, so "open" fires only when InitChest was
        // given no missing keys.
        int keysLeft = _totalLocksNumber - _keysFoundNumber;
        if (keysLeft <= 0)
        {
            animator.SetTrigger("open");
        }
    }

    private void Start()
    {
        // Start picks the animator's initial state from the same flag that AppearAnimationIfNeeded
        // checks.
        if (!IsChestAnimationShown)
        {
            animator.SetTrigger("beforeFall");
        }
        else
        {
            animator.SetTrigger("idle");
        }

    }
    
}
