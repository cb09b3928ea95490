/*
 * Rescue zone for a caged dragon. While the Player stays in the trigger, a radial UI image drains
 * over timeBeforeSaving seconds with a progress sound, and leaving the zone stops the countdown.
 * When the fill reaches zero, the escape animation and a random escape sound play, and the rescue
 * is counted and reported to DragonRescued subscribers and analytics. An optional drop spawns, and
 * after the escape clip the parent object is deactivated. The dragonSave field holds the running
 * coroutine so that re-entering can stop it and start again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class DragonSave : MonoBehaviour {
    public Image circleImage;
    public GameObject radius;
    public Animation dragonEscape;
    public GameObject flyingDragon;

    IEnumerator dragonSave;
    float time;
    public float timeBeforeSaving = 2f;

    public AudioAttributeClass progressBarSounds;
    public AudioAttributeClass[] escapeSounds;
    public MixerGroupAttributeClass audioGroupMixer;
    AudioSource _audioSource;

    public GameObject dropObject;
    public Transform bonusSpawnPoint;
    public DragonCageState dragonCageState;

    public event Action<DragonCageState> DragonRescued;

    // Use this for initialization
    void Start ()
    {
        time = timeBeforeSaving;
        _audioSource = GetComponent<AudioSource>();
        _audioSource.outputAudioMixerGroup = audioGroupMixer.mixerGroup;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (dragonSave != null)
                StopCoroutine(dragonSave);
            // Re-parents the circle under the object tagged IngameCanvas, so such an object must
            // exist when the Player enters.
            circleImage.transform.SetParent(GameObject.FindGameObjectWithTag("IngameCanvas").transform);
            // Resetting time starts the countdown from full again. fillAmount itself is only
            // recalculated after the coroutine's first yielded frame.
            time = timeBeforeSaving;
            dragonSave = StartSaving();
            StartCoroutine(dragonSave);
            circleImage.enabled = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            circleImage.enabled = false;
            StopCoroutine(dragonSave);

            StopProgressBarSound();
        }
    }

    IEnumerator StartSaving()
    {
        PlayProgressBarSound();
    
        // Image.fillAmount is clamped to 0..1, so the loop ends once time reaches zero. Example:
        // timeBeforeSaving 2 and frames of 0.5s give fills of 0.75, 0.5, 0.25 and 0, so the loop
        // exits after four frames.
        while (circleImage.fillAmount > 0)
        {
            yield return null;
            time -= Time.deltaTime;
            circleImage.fillAmount = time / timeBeforeSaving;
        }

        // Disabling the zone's collider means later Player entries can no longer restart the
        // rescue after it has completed.
        GetComponent<CircleCollider2D>().enabled = false;

        Destroy(flyingDragon, 2f);
        dragonEscape.Play("prisoner_escape");
        PlayEscapeSound();
        radius.SetActive(false);
        SendSavedMessage();

        if (dropObject && bonusSpawnPoint)
        {
            Instantiate(dropObject, bonusSpawnPoint.position, Quaternion.identity);
        }

        // Waits out the escape clip before hiding the whole cage hierarchy. The field is then
        // cleared so no finished coroutine is kept.
        yield return new WaitForSeconds(dragonEscape["prisoner_escape"].length);

        transform.parent.gameObject.SetActive(false);
        dragonSave = null;
    }
  
    private void PlayEscapeSound()
    {
        if (_audioSource.isPlaying)
        {
            _audioSource.Stop();
        }

        // Pitch is reset because PlayProgressBarSound changed it on this same AudioSource.
        _audioSource.pitch = 1;

        _audioSource.clip = escapeSounds[UnityEngine.Random.Range(0, escapeSounds.Length)].clip;
        _audioSource.Play();
    }

    private void PlayProgressBarSound()
    {
        if (_audioSource.isPlaying)
        {
            _audioSource.Stop();
        }

        // Scales the pitch so the clip lasts exactly as long as the countdown. Example: a 4-second
        // clip with timeBeforeSaving 2 plays at pitch 2.
        _audioSource.pitch = progressBarSounds.clip.length / timeBeforeSaving;

        _audioSource.clip = progressBarSounds.clip;
        _audioSource.Play();
    }
    private void StopProgressBarSound()
    {
        // The clip check stops only the progress sound, leaving an escape sound that is already
        // playing untouched.
        if (_audioSource.isPlaying && _audioSource.clip == progressBarSounds.clip)
        {
            _audioSource.Stop();
        }
    }

    public void SendSavedMessage()
    {
        UserMissionManager.CountResquedDragon();

        if (DragonRescued != null)
        {
            DragonRescued(dragonCageState);
        }

        // The analytics event is sent only when the cage type maps to a non-empty name, and that
        // name is prefixed with "D".
        if (AnalyticsKeysAndNames.GetNameForAnalytics(dragonCageState.cageState.cageType) != string.Empty)
        {
            Amplitude.Instance.logEvent("D" + AnalyticsKeysAndNames.GetNameForAnalytics(dragonCageState.cageState.cageType));
        }
    }
}
