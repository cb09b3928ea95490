/*
 * Drives a monkey tower's animation and audio from its ShotObstacle and seated monkey.
 * ShotObstacle's wake and shot events become animator parameters, and the monkey's damage, death
 * and iced events become blinking, teardown and the iced animation. A snoring loop plays while the
 * sleeping head exists and is visible, and waking stops it. OnEnable caches the AudioSource before
 * starting the loop, because every sound plays through it.
 */
using System.Collections;
using UnityEngine;

public class MonkeyTower : MonoBehaviour
{
    public Animator animator;
    public ShotObstacle shotObstacle;
    public MonkeyThatSitsOnTower monkey;
    
    public Renderer sleepHeadRenderer;
    public float damagedBlinkingTime = 0.5f;
    
    public AudioAttributeClass sleepSound;
    public AudioAttributeClass awakeSound;
    public AudioAttributeClass destroySound;

    public MixerGroupAttributeClass snoringAudioGroupMixer;
    public MixerGroupAttributeClass audioGroupMixer;
    
    /// <summary>
    /// Parameter and state names are hashed once, so the animator calls avoid string lookups.
    /// </summary>
    private int _wakeUp = Animator.StringToHash("WakeUp");
    private int _shoot = Animator.StringToHash("Shoot");
    private int _damage = Animator.StringToHash("Damage");
    private int _iced = Animator.StringToHash("Iced");
    private int _monkeyIdle = Animator.StringToHash("monkey_idle");

    private AudioSource _audioSource;

    private void OnEnable()
    {
        shotObstacle.OnWakeUp += ShotObstacleOnWakeUp;
        shotObstacle.OnShot += ShotObstacleOnShot;
        monkey.Damaged += MonkeyOnDamaged;
        monkey.Death += MonkeyOnDeath;
        monkey.OnIcedState += OnIceState;
        _audioSource = GetComponent<AudioSource>();
        PlaySleepSound();
    }

    private void OnDisable()
    {
        shotObstacle.OnShot -= ShotObstacleOnShot;
        shotObstacle.OnWakeUp -= ShotObstacleOnWakeUp;
        monkey.Damaged -= MonkeyOnDamaged;
        monkey.Death -= MonkeyOnDeath;
        monkey.OnIcedState -= OnIceState;
    }

    private void ShotObstacleOnShot()
    {
        Shoot();
    }

    private void ShotObstacleOnWakeUp()
    {
        WakeUp();
    }

    private void MonkeyOnDamaged()
    {
        StartCoroutine(DamagedCounter());
    }

    private void OnIceState(bool value)
    {
        // On either iced value the animator and its collider are switched off and the iced
        // animation starts, with DieAfterDeath as its completion callback.
        if(animator)
            animator.SetBool(_iced, value);
        if (animator)
        {
            animator.enabled = false;
            animator.GetComponent<Collider2D>().enabled = false;
            var icedAnimation = animator.GetComponent<IcedDeathAnimation>();
            if(icedAnimation)
                icedAnimation.StartIcedAnimations(DieAfterDeath);
        }
    }

    private void DieAfterDeath()
    {
        // 100 damage exceeds the default monkey health of 10, so the monkey dies and raises Death,
        // which reaches MonkeyOnDeath.
        monkey.ChangeHealth(100);
    }
    
    private void MonkeyOnDeath()
    {
        // Unsubscribes first, then stops shooting before the ShotObstacle object is destroyed.
        monkey.Death -= MonkeyOnDeath;
        shotObstacle.StopShooting();
        _audioSource.Stop();
        PlayDestroySound();
        Destroy(shotObstacle.gameObject);
    }

    public void WakeUp()
    {
        if(animator)
            animator.SetBool(_wakeUp, true);
        
        PlayAwakeSound();
    }

    private void Shoot()
    {
        if (animator)
        {
            // A shot is triggered only while the base layer is in the idle state, so it never
            // interrupts another animation.
            if(animator.GetCurrentAnimatorStateInfo(0).shortNameHash == _monkeyIdle)
                animator.SetTrigger(_shoot);
        }
    }

    private void Damaeged(bool isDamaged)
    {
        if(animator)
            animator.SetBool(_damage, isDamaged);
    }

    private IEnumerator DamagedCounter()
    {
        Damaeged(true);
        // The Damage flag stays on for damagedBlinkingTime seconds; overlapping hits start
        // separate coroutines, and each one clears the flag when it ends.
        yield return new WaitForSeconds(damagedBlinkingTime);
        Damaeged(false);
    }

    private void PlaySound(AudioAttributeClass sound, MixerGroupAttributeClass groupMixer)
    {
        _audioSource.outputAudioMixerGroup = groupMixer.mixerGroup;
        _audioSource.clip = sound.clip;
        _audioSource.Play();
    }

    /// <summary>
    /// The enumerator is kept so PlayAwakeSound can stop this exact coroutine.
    /// </summary>
    private IEnumerator _sleepping;
    private void PlaySleepSound()
    {
        _sleepping = SleepSoundLoop();
        StartCoroutine(_sleepping);
    }

    private IEnumerator SleepSoundLoop()
    {
        // The loop ends once the renderer is destroyed; it waits one clip length per pass even
        // when the head is off screen and nothing plays.
        while (sleepHeadRenderer)
        {
            if(sleepHeadRenderer && sleepHeadRenderer.isVisible)
                PlaySound(sleepSound, snoringAudioGroupMixer);
            yield return new WaitForSeconds(sleepSound.clip.length);
        }
    }
    
    private void PlayAwakeSound()
    {
        if(_sleepping != null)
            StopCoroutine(_sleepping);
        PlaySound(awakeSound, audioGroupMixer);
    }

    private void PlayDestroySound()
    {
    }

    public void StartShoting(Transform newTarget = null)
    {
        if (shotObstacle)
        {
            shotObstacle.StartShooting(newTarget);
        }
    }

    public void TurnVoumeOnOff(bool isOn)
    {
        // Volume is all or nothing, either 1 or 0.
        _audioSource.volume = isOn ? 1 : 0;
    }
}
