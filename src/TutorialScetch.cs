/*
 * Plays a tutorial sketch popup on one of two Animators, chosen by a numeric state index. After
 * the matching clip lengths elapse it reveals text and the OK button, and after OK it raises
 * Closed once the close clip's time has passed. Indices 1, 2, 3, 6, 7 and 8 use canvasAnimator and
 * the rest use animator. The index is stored so OkButtonClick picks the same animator and delay.
 * Callers activate the object, call ChangeState and listen to Closed. Enabling plays a sound and
 * sets AbilityManager.pausedWhileUnderModal; disabling clears it and hides both animators.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class TutorialScetch : MonoBehaviour
{
    public event System.Action Closed;

    public Text movementText;
    public Text boxText;
    public Text shieldText;
    public Text fireballText;
    public Text gatesText;
	public Text boosterText;
    public Button okButton;

    public Animator animator;
    public Animator canvasAnimator;

    /// <summary>
    /// Hashes of the animator parameters "State" (integer) and "Exit" (trigger), computed once per
    /// instance.
    /// </summary>
    private int _stateHash = Animator.StringToHash("State");
    private int _exitHash = Animator.StringToHash("Exit");

    /// <summary>
    /// Last index passed to ChangeState; OkButtonClick branches on it.
    /// </summary>
    private int _stateIndex;

    public AnimationClip open;
    public AnimationClip moveIn;
    public AnimationClip moveLoop;
    public AnimationClip moveClose;

    public AnimationClip boxIn;
    public AnimationClip boxLoop;
    public AnimationClip boxClose;

    public AnimationClip shieldIn;
    public AnimationClip shieldLoop;
    public AnimationClip shieldClose;
      
    public AnimationClip fireballIn;
    public AnimationClip fireballLoop;
    public AnimationClip fireballClose;

    public AnimationClip gatesIn;
    public AnimationClip gatesLoop;
    public AnimationClip gatesClose;

    public AnimationClip boosterClose;
    
    public AnimationClip canvasOpen;
    public AnimationClip canvasBoosterAnim;
    public AnimationClip canvasIceWaveAnim;
    
    public AudioAttributeClass modalSound;
    public AudioAttributeClass buttonSound;
    public MixerGroupAttributeClass soundMixerGroup;

    public AudioClip alternativeModalSound;

    private void OnEnable()
    {
        // When alternativeModalSound is assigned, it replaces modalSound.
        if (alternativeModalSound)
            PlaySound(alternativeModalSound);
        else PlaySound(modalSound);

        AbilityManager.pausedWhileUnderModal = true;
    }

    private void OnDisable()
    {
        AbilityManager.pausedWhileUnderModal = false;
        
        animator.gameObject.SetActive(false);
        canvasAnimator.gameObject.SetActive(false);
    }

    public void ChangeState(int index)
    {
        _stateIndex = index;

        // Only one animator is active at a time; the other is switched off.
        if (index == 7 || index == 6 || index == 1 || index == 2 || index == 3 || index == 8)
        {
            animator.gameObject.SetActive(false);
            canvasAnimator.gameObject.SetActive(true);
            
            canvasAnimator.SetInteger(_stateHash, index);
        }
        else
        {
            animator.gameObject.SetActive(true);
            canvasAnimator.gameObject.SetActive(false);

            animator.SetInteger(_stateHash, index);
        }
        
        if(index == 1)
        {
            // The button delay is the canvas open clip plus the state's loop clip. For example,
            // canvasOpen 0.5 s and moveLoop 1.2 s show the OK button after 1.7 s.
            StartCoroutine(ShowButton(canvasOpen.length +  moveLoop.length));
        } else if (index == 2)
        {
            StartCoroutine(ShowButton(canvasOpen.length +  boxLoop.length));
        } else if (index == 3)
        {
            StartCoroutine(ShowButton(canvasOpen.length +  shieldLoop.length));
        } else if (index == 4)
        {
            // Main-animator states reveal their text after the open and "in" clips, and the button
            // after the loop clip as well.
            StartCoroutine(ShowText(open.length + fireballIn.length, fireballText));
            StartCoroutine(ShowButton(open.length + fireballIn.length + fireballLoop.length));
        }
        else if (index == 5)
        {
            StartCoroutine(ShowText(open.length + gatesIn.length, gatesText));
            StartCoroutine(ShowButton(open.length + gatesIn.length + gatesLoop.length));
        } else if (index == 6)
        {
            StartCoroutine(ShowButton(canvasOpen.length +  canvasBoosterAnim.length));
        } else if (index == 7)
        {
            // State 7 uses the same booster clip length as state 6.
            StartCoroutine(ShowButton(canvasOpen.length +  canvasBoosterAnim.length));
        } else if (index == 8)
        { 
            StartCoroutine(ShowButton(canvasOpen.length +  canvasIceWaveAnim.length));
        }
    }

    IEnumerator ShowText(float time, Text text)
    {
        yield return new WaitForSeconds(time);
        text.gameObject.SetActive(true);
    }

    IEnumerator ShowButton(float time)
    {
        yield return new WaitForSeconds(time);
        okButton.gameObject.SetActive(true);
    }

    public void OkButtonClick()
    {
        PlaySound(buttonSound);
        
        // The button is hidden at once, so no further click can fire during the close delay.
        okButton.gameObject.SetActive(false);

        if (_stateIndex == 7 || _stateIndex == 6 || _stateIndex == 1 || _stateIndex == 2 || _stateIndex == 3 || _stateIndex == 8)
        {
            canvasAnimator.SetTrigger(_exitHash);
        }
        else
        {
            animator.SetTrigger(_exitHash);
        }
        
        // Each known index waits a clip length before raising Closed. An index with no branch
        // here, such as 0 or anything above 8, still sets the Exit trigger but never raises
        // Closed.
        if(_stateIndex == 1)
        {
            StartCoroutine(Message(canvasOpen.length));
        } else if (_stateIndex == 2)
        {
            StartCoroutine(Message(canvasOpen.length));
        } else if (_stateIndex == 3)
        {
            StartCoroutine(Message(shieldClose.length));
        } else if (_stateIndex == 4)
        {
            StartCoroutine(Message(fireballClose.length));
            fireballText.gameObject.SetActive(false);
        }
        else if (_stateIndex == 5)
        {
            StartCoroutine(Message(gatesClose.length));
            gatesText.gameObject.SetActive(false);
        }else if (_stateIndex == 6)
        {
            StartCoroutine(Message(boosterClose.length));
            boosterText.gameObject.SetActive(false);
        }else if (_stateIndex == 7 || _stateIndex == 8)
        {
            StartCoroutine(Message(canvasOpen.length));
        }
    }

    /// <summary>
    /// The tutorial scripts respond to Closed by hiding this object or moving on to their next
    /// step.
    /// </summary>
    IEnumerator Message(float time)
    {
        yield return new WaitForSeconds(time);
        if (Closed != null)
            Closed();
    }

    private void PlaySound(AudioAttributeClass sound)
    {
        PlaySound(sound.clip);
    }

    private void PlaySound(AudioClip sound)
    {
        // Plays the clip at this object's position on the configured mixer group.
        TTPlayClipAtPoint.playClipAtPoint(sound, transform.position, soundMixerGroup.mixerGroup, true, true);
    }
}
