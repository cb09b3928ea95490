/*
 * Plays level-selector sounds through a static Instance. PlaySound either reuses a given
 * AudioSource or calls TTPlayClipAtPoint. The looping wheel sound is tracked in _wheelAudioSource
 * and locked for 0.6 seconds after it starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;

public class LevelSelectorSounds : MonoBehaviour
{
    public static LevelSelectorSounds Instance;

    public AudioAttributeClass modalSound;
    public AudioAttributeClass modalCloseSound;
    public AudioAttributeClass buttonSound;
    public AudioAttributeClass closeButtonSound;
    public AudioAttributeClass questionButtonSound;
    public AudioAttributeClass levelButtonSound;
    public AudioAttributeClass gateZoomSound;
    public AudioAttributeClass buyButtonSound;
    public AudioAttributeClass wheelSound;
    public AudioAttributeClass gateOpenSound;
    public AudioAttributeClass magicGlowSound;
    public AudioAttributeClass windSound;
    public AudioAttributeClass lootAppearSoundSound;
    public AudioAttributeClass smithCgaHitSound;
    public AudioAttributeClass smithCageBreakSound;

    public MixerGroupAttributeClass audioGroupMixer;
    
    private AudioSource _wheelAudioSource;
    private bool wheelSoundLocked;
    
    
    private void Awake()
    {
        Instance = GetComponent<LevelSelectorSounds>();
    }

    public void PlayModalSound()
    {
        PlaySound(modalSound);
    }

    public void PlayButtonSound()
    {
        PlaySound(buttonSound);
    }

    public void PlayCloseButtonSound()
    {
        PlaySound(closeButtonSound);
    }
    
    public void PlayQuestionButtonSound()
    {
        PlaySound(questionButtonSound);
    }
    
    public void PlayModalCloseSound()
    {
        PlaySound(modalCloseSound);
    }

    public void PlayLevelButtonSound()
    {
        PlaySound(levelButtonSound);
    }
    
    public void PlayGateZoomSound()
    {
        PlaySound(gateZoomSound);
    }

    public void PlayBuyButtonSound()
    {
        PlaySound(buyButtonSound);
    }

    public void PlayWheelSound(bool startPlay)
    {
        // While locked, both start and stop calls are ignored.
        if (wheelSoundLocked)
        {
            return;   
        }
        
        // A call made while a source is still held takes the else branch, even with startPlay
        // true. It only stops and clears the source, so starting again needs another call.
        if (startPlay && !_wheelAudioSource)
        {
            _wheelAudioSource = PlaySound(wheelSound);
            StartCoroutine(WheelSoundCounter());
        }
        else if(_wheelAudioSource)
        {
            _wheelAudioSource.Stop();
            _wheelAudioSource = null;
        }       
    }

    private IEnumerator WheelSoundCounter()
    {
        wheelSoundLocked = true;
        
        // After 0.6 seconds the lock lifts and the sound is stopped, but the reference is kept
        // until the next call clears it.
        yield return new WaitForSeconds(0.6f);

        wheelSoundLocked = false;
        
        if (_wheelAudioSource)
        {
            _wheelAudioSource.Stop();
        }
    }

    public void PlayGateOpenSound()
    {
        PlaySound(gateOpenSound);
        PlaySound(windSound);
        
        // Invoke finds the method by its name, so renaming PlayGlowSound breaks this without a
        // compile error.
        Invoke("PlayGlowSound", 0.7f);
    }

    public void PlayGlowSound()
    {
        PlaySound(magicGlowSound);
    }
    
    public void PlayLootAppearSound()
    {
        PlaySound(lootAppearSoundSound);
    }

    public void PlaySmithCageHitSound(AudioSource audioSourceToPlay = null)
    {
        PlaySound(smithCgaHitSound, audioSourceToPlay);
    } 
    
    public void PlaySmithCageBreakSound(AudioSource audioSourceToPlay = null)
    {
        PlaySound(smithCageBreakSound, audioSourceToPlay);
    }
    
    

    private AudioSource PlaySound(AudioAttributeClass sound, AudioSource audioSourceToPlay = null)
    {
        if (audioSourceToPlay)
        {
            // A caller's source is routed to the shared mixer group, given the clip and played,
            // then returned so the caller can control it.
            audioSourceToPlay.outputAudioMixerGroup = audioGroupMixer.mixerGroup;
            audioSourceToPlay.clip = sound.clip;
            audioSourceToPlay.Play();
            
            return audioSourceToPlay;
        } 
        
        return TTPlayClipAtPoint.playClipAtPoint(sound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
    }
}
