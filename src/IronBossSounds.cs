/*
 * Routes both audio sources to one mixer group on enable and plays them on request. The explosion
 * source's object is shown for a given duration and then hidden. The damage sound is a one-shot at
 * this object's position.
 */
using UnityEngine;

public class IronBossSounds : MonoBehaviour
{
    public AudioSource thrower;
    public AudioClip throwSound;
    public AudioSource explode;
    public AudioClip explodeClip;
    public MixerGroupAttributeClass audioGroupMixer;
    public AudioClip damagedSound;
    private void OnEnable()
    {
        thrower.clip = throwSound;
        thrower.outputAudioMixerGroup = audioGroupMixer.mixerGroup;
        explode.clip = explodeClip;
        explode.outputAudioMixerGroup = audioGroupMixer.mixerGroup;
    }

    public void PlayThrowSound()
    {
        thrower.Play();
    }

    /// <summary>
    /// The Invoke is by name, so StopExplode must keep its name. A second call before the first
    /// ends schedules a second hide.
    /// </summary>
    public void PlayExplode(float duration)
    {
        explode.gameObject.SetActive(true);
        explode.Play();
        Invoke("StopExplode", duration);
    }

    private void StopExplode()
    {
        explode.gameObject.SetActive(false);
    }
    public void PlayDamagedSound()
    {
        TTPlayClipAtPoint.playClipAtPoint(damagedSound, transform.position, audioGroupMixer.mixerGroup, true, true);
    }
}
