/*
 * Plays the "prisoner_modal_fly" clip after a random delay of 0 to 2 seconds instead of starting
 * it automatically.
 */
using UnityEngine;

public class AnimationEnabler : MonoBehaviour
{
    private Animation _animation;

    private void Start()
    {
        _animation = GetComponent<Animation>();
        _animation.playAutomatically = false;
        Invoke("Play", Random.value * 2);
    }

    void Play()
    {
        _animation.Play("prisoner_modal_fly");
    }
}
