/*
 * Rebroadcasts SkipClick calls as the static SkipMedalsClick event, doing nothing when nobody
 * subscribes.
 */
using UnityEngine;

public class ButtonToScipButtonToScipMedals : MonoBehaviour {

    public static event System.Action SkipMedalsClick;

    public void SkipClick ()
    {
        if(SkipMedalsClick != null)
        {
            SkipMedalsClick();
        }
    }
}
