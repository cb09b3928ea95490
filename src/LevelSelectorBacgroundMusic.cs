/*
 * Plays the level selector's general music through the configured mixer group, using the
 * AudioSource on this object.
 */
using UnityEngine;

public class LevelSelectorBacgroundMusic : MonoBehaviour {

    public AudioAttributeClass levelGeneralMusic;
    public MixerGroupAttributeClass levelGeneralMixerGroup;
    /// <summary>
    /// Static, so it is shared by all instances and overwritten by the latest Start.
    /// </summary>
    static AudioSource _audioSource;

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.outputAudioMixerGroup = levelGeneralMixerGroup.mixerGroup;
        _audioSource.clip = levelGeneralMusic.clip;
        _audioSource.Play();
    }
}
