/*
 * Public hooks that fire UnityEvents, play sounds, and show or close two speech bubbles during the
 * cut scene. All three sounds share one AudioSource, so each play replaces whatever clip was
 * playing.
 */
using UnityEngine;

public class FeatureLevelCutSceneAnimationEvents : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent dragonAfraid;
    public UnityEngine.Events.UnityEvent dragonToNormal;

    public AudioSource audioSource;
    public AudioClip cagesComeOutSound;
    public AudioClip characterScaredSound;
    public AudioClip trapDoorSound;

    public Transform bubble1;
    public Transform bubble2;
    public Transform bossFacePoint;

    public void MakeDragonAfraid()
    {
        if (dragonAfraid != null)
        {
            dragonAfraid.Invoke();
        }
        // The sound plays even when no listener is attached to dragonAfraid.
        audioSource.clip = characterScaredSound;
        audioSource.Play();
    }

    public void MakeDragonNormal()
    {
        if (dragonToNormal != null)
        {
            dragonToNormal.Invoke();
        }
    }

    public void PlayCagesComeOutSound()
    {
        audioSource.clip = cagesComeOutSound;
        audioSource.Play();
    }

    public void ActivateFirstBubble()
    {
        Vector3 newPosition = Character.Instance.transform.position;
        // The bubble takes the character's x and y but keeps its own z.
        newPosition = new Vector3(newPosition.x, newPosition.y, bubble1.position.z);
        bubble1.position = newPosition;
        bubble1.gameObject.SetActive(true);
    }

    public void CloseFirstBubble()
    {
        // Closing only plays the bubble's modal_out state; this method does not deactivate the
        // bubble.
        bubble1.GetComponent<Animator>().Play("modal_out");
    }

    public void ActivateSecondBubble()
    {
        // Works like the first bubble, but the bubble is placed at bossFacePoint instead of at the
        // character.
        Vector3 newPosition = bossFacePoint.position;
        newPosition = new Vector3(newPosition.x, newPosition.y, bubble2.position.z);
        bubble2.position = newPosition;
        bubble2.gameObject.SetActive(true);
    }

    public void CloseSecondBubble()
    {
        bubble2.GetComponent<Animator>().Play("modal_out");
    }

    public void PlayTrapDoorSound()
    {
        audioSource.clip = trapDoorSound;
        audioSource.Play();
    }
}
