/*
 * On enable, plays the rotation sound through the given mixer group, unless the ObjectMove on this
 * object has zero speed, in which case the propeller stays silent.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PropellerObstacle : MonoBehaviour
{
    public AudioAttributeClass rotationSound;
    public MixerGroupAttributeClass mixerGroup;
    public AudioSource audioSource;

    void OnEnable()
    {
        if(GetComponent<ObjectMove>().speed == 0)
        {
            return;
        }
        audioSource.clip = rotationSound.clip;
        audioSource.outputAudioMixerGroup = mixerGroup.mixerGroup;
        audioSource.Play();
    }
}
