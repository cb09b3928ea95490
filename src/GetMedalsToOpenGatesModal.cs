/*
 * Shows a modal that plays its sound each time it is enabled and closes itself by playing the
 * "modal_out" animator state when the main menu's gates scale out. StartModal only switches the
 * object on, which runs OnEnable to cache the Animator and subscribe to the static gates event.
 * OnDisable unsubscribes, so the static event keeps no handler for an inactive modal.
 */
using System.Collections;
using UnityEngine;

public class GetMedalsToOpenGatesModal : MonoBehaviour
{

    public AudioAttributeClass modalSound;
    public MixerGroupAttributeClass soundMixerGroup;
    public float waitTime = 3;

    
    private float _counter;
    private IEnumerator _waitAndCloseModal;
    private Animator _anim;
        

    private void OnEnable()
    {
        _anim = GetComponent<Animator>();
        _waitAndCloseModal = null;
        
        // Removing before adding leaves a single subscription even if OnEnable runs twice without
        // OnDisable in between.
        MainMenuBehavior.OnGatesScaleOut -= MainMenuBehavior_OnGatesScaleOut;
        MainMenuBehavior.OnGatesScaleOut += MainMenuBehavior_OnGatesScaleOut;
                
        PlaySound(modalSound);
    }

    private void OnDisable()
    {
        MainMenuBehavior.OnGatesScaleOut -= MainMenuBehavior_OnGatesScaleOut;
    }

    private void PlaySound(AudioAttributeClass sound)
    {
        TTPlayClipAtPoint.playClipAtPoint(sound.clip, transform.position, soundMixerGroup.mixerGroup, true, true);
    }
    
    IEnumerator WaitAndCloseModal()
    {
        yield return new WaitForSeconds(waitTime);
        _anim.Play("modal_out");
        _waitAndCloseModal = null;
    }

    /// <summary>
    /// Activating the object is the whole start: the sound and the event subscription come from
    /// OnEnable.
    /// </summary>
    public void StartModal() 
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void StopModal() 
    {
        _anim.Play("modal_out");
    }

    void MainMenuBehavior_OnGatesScaleOut() 
    {
        StopModal();
    }
}
