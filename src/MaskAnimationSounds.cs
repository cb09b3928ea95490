/*
 * Plays mask sounds through one AudioSource that is added at Start and routed to the mixer group.
 * Each play method swaps the clip and restarts the source, cutting off whatever was playing,
 * except the throw sound, which waits for silence. Sounds kept in lists pick a random entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaskAnimationSounds : MonoBehaviour
{
    public AudioAttributeClass Song;
    
    public AudioAttributeClass maskBossFearSound;
    public List<AudioAttributeClass> maskGetQPSoundClip;
    public List<AudioAttributeClass> maskThrowSoundClip;
    public AudioAttributeClass maskLevelEndSound;
    public AudioAttributeClass maskDeathSound;
    
    
    
    public MixerGroupAttributeClass maskAnimationsSoundMixerGroup;
    
    private AudioSource audioSource;
    
    void Start()
    {
        // The play methods rely on this source, so they need Start to have run.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = maskAnimationsSoundMixerGroup.mixerGroup;
    }

    public void playBossFearSound()
    {
        audioSource.clip = maskBossFearSound.clip;
        audioSource.Play();
    }

    public void playGetQPSound()
    {
        // Random.Range with ints excludes the upper bound, so any index can be picked; an empty
        // list throws.
        audioSource.clip = maskGetQPSoundClip[Random.Range(0, maskGetQPSoundClip.Count)].clip;
        audioSource.Play();
    }

    public void playWhenThrow()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.clip = maskThrowSoundClip[Random.Range(0, maskThrowSoundClip.Count)].clip;
            audioSource.Play();
        }
    }

    public void playLevelEndSound()
    {
        audioSource.clip = maskLevelEndSound.clip;
        audioSource.Play();
    }

    public void playDeathSound()
    {
        audioSource.clip = maskDeathSound.clip;
        audioSource.Play();
    }
	
	public void PlaySongSound()
	{
		audioSource.clip = Song.clip;
        audioSource.Play();
	}
}
