/*
 * When the camera's trigger collider enters, tweens the smasher root to the target point at a
 * constant speed and spins the wheel endlessly. The wheel sound plays if either motion is active.
 * On arrival the spin is killed, the sound stops and the object is deactivated three seconds
 * later.
 */
using DG.Tweening;
using UnityEngine;

public class Smasher : MonoBehaviour {
    public Transform targetPoint;
    public Transform smasherRoot;
    public Transform wheel;
    public AudioAttributeClass wheelSound;
    public MixerGroupAttributeClass audioGroupMixer;

    public AudioSource audioSource;

    public float speed = 5;
    public float rotationSpeed = 5;
    private RotateMode doTweenRotateType = RotateMode.FastBeyond360;

    void OnEnable()
    {
        audioSource.outputAudioMixerGroup = audioGroupMixer.mixerGroup;
        audioSource.clip = wheelSound.clip;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("MainCamera"))
        {
            if(speed > 0 || rotationSpeed > 0 )
            {
                audioSource.Play();
            }
            if (speed > 0)
            {
                smasherRoot.DOMove(targetPoint.position, speed).SetSpeedBased().OnComplete(OnEndPointReached);
            }
            if(rotationSpeed > 0)
            {
                Vector3 rotationVector = new Vector3(0, 0, rotationSpeed);
                // Each one-second loop adds rotationSpeed degrees, and Incremental builds on the
                // previous loop, so the wheel turns rotationSpeed degrees per second.
                wheel.DORotate(rotationVector, 1.0f, doTweenRotateType).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
            }
        }
    }

    void OnEndPointReached()
    {
        wheel.DOKill();
        audioSource.Stop();
        Invoke("DisableMe", 3.0f);
    }

    void DisableMe()
    {
        gameObject.SetActive(false);
    }
}
