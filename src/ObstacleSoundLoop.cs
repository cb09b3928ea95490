/*
 * Plays the configured clip once at start on this object's AudioSource through the given mixer
 * group; whether it loops depends on the AudioSource settings.
 */
using UnityEngine;

 

public class ObstacleSoundLoop : MonoBehaviour {
    public AudioAttributeClass loopSound;
    public MixerGroupAttributeClass audioGroupMixer;

    private AudioSource _audioSource;

    private void Start () {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.outputAudioMixerGroup = audioGroupMixer.mixerGroup;
        _audioSource.clip = loopSound.clip;
        _audioSource.Play();
    }
	
}
