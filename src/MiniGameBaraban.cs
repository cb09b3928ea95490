/*
 * Plays the wheel's spin sound on start, restarting it from the beginning each time, and on stop
 * halts it only if it is playing.
 */
using UnityEngine;

public class MiniGameBaraban : MonoBehaviour
{
    public AudioSource audioSource;

    public void StartStopRotationSound(bool isStart)
    {

        if (!isStart)
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();    
            }
            
        }
        else
        {
            audioSource.Play();    
        }

    }
}
