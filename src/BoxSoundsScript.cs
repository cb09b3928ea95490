/*
 * Plays the collision sound on the object's AudioSource whenever it collides in 2D.
 */
using UnityEngine;

public class BoxSoundsScript : MonoBehaviour
{

    public AudioAttributeClass collisionSound;
    public MixerGroupAttributeClass audioGroupMixer;

    //audio
    private AudioSource _audioSource;

    private void Start ()
    {
        _audioSource = GetComponent<AudioSource>();
    }
    
    private void PlayCollisionSound()
    {
        // Skipped while the collision clip is already playing, so rapid repeated contacts don't
        // restart it from the beginning.
        if (_audioSource.isPlaying && _audioSource.clip == collisionSound.clip)
            return;
        else
        {
            _audioSource.clip = collisionSound.clip;
            _audioSource.Play();
        }

    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        PlayCollisionSound();
    }
}
