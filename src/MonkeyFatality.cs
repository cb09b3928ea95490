/*
 * Plays the slow-motion sound at this object's position each time it is enabled and exposes its
 * fatality presentation settings.
 */
using UnityEngine;

public class MonkeyFatality : MonoBehaviour {

    public AudioClip sloMoSound;

    [SerializeField]
    FatalityPresentation _presentation;

    void OnEnable()
    {
        TTPlayClipAtPoint.playClipAtPoint(sloMoSound, transform.position, null, true, true);
    }

    public FatalityPresentation GetFatalityPresentation()
    {
        return _presentation;
    }
}
