/*
 * Cage that holds the character at level start. The first Shield trigger contact opens it: the
 * open animation and sound play, the bounds are disabled, the LevelCamera speed is set, listed
 * tower monkeys are optionally killed, and the cage is removed after the open clip. A
 * GameMenuBehavior fly callback hides its animations object.
 */
using UnityEngine;

public class CageBehaviour : MonoBehaviour
{
    public Animation animationObject;
    public GameObject[] bounds;
    public bool isDestroyStartSleepingMonkeys;
    public MonkeyThatSitsOnTower[] monkeysToDestroyWhileUnleashAnimation;
    public GameObject animationsObject;
    public AudioSource audioSource;
    public float cameraSpeed = 16f;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Shield"))
        {
            animationObject.Play();
            audioSource.Play();
            for (int i = 0; i < bounds.Length; i++)
            {
                bounds[i].SetActive(false);
            }
            // FindObjectOfType needs a LevelCamera in the scene when the cage opens.
            FindObjectOfType<LevelCamera>().CurrentCameraSpeed = cameraSpeed;

            // Kill monkeys that are sitting on tower while cage open animation played
            if (isDestroyStartSleepingMonkeys)
            {
                for (int i = 0; i < monkeysToDestroyWhileUnleashAnimation.Length; i++)
                {
                    // Each monkey receives its own current health value as the ChangeHealth
                    // amount.
                    monkeysToDestroyWhileUnleashAnimation[i].ChangeHealth(monkeysToDestroyWhileUnleashAnimation[i].health);
                }
            }

            // The cage stays alive for the open clip's length so the animation can finish before
            // removal.
            Destroy(gameObject, animationObject.clip.length);
        }
    }

    void Start()
    {
        Character.Instance.animationController.PlaySadInsideCage();
    }

    private void OnEnable()
    {
        // Removing the handler before adding it keeps a single subscription even if OnEnable runs
        // twice with no OnDisable between the two calls.
        GameMenuBehavior.StartFlyCallback -= StartFlyCallback;
        GameMenuBehavior.StartFlyCallback += StartFlyCallback;
    }

    private void OnDisable()
    {
        GameMenuBehavior.StartFlyCallback -= StartFlyCallback;
    }

    private void StartFlyCallback()
    {
        animationsObject.SetActive(false);
    }
}
