/*
 * An enemy monkey that takes damage from electro and shield colliders and hurts the player on
 * contact. When its health drops to zero it disables its collider, triggers the "Die" animation,
 * counts the kill for missions, plays its death sound and calls OnDestroyMonkey. Start must run
 * before any damage, because it caches the collider used on death. Ring-of-fire kills set a flag
 * that makes MakeFatality skip its effect. Ring-of-ice hits route the final removal through the
 * base class's OnObjectPicked event to DieInIce.
 */
using System;
using UnityEngine;

public class MonkeyBehaviour : ComboBonusElement
{
    public Animator monkeyAnimator;
    public MonkeyFatality fatalityPrefab;
    
    public event Action OnIcedState;

    private DisableMonkey _disableMonkey;
    public float health = 1f;
    private BoxCollider2D _boxCollider;
    [HideInInspector]
    public bool isInvincible = false;
    public int monkeyDamage = 1;

    public AudioAttributeClass deathSound;
    public MixerGroupAttributeClass deathMixerGroup;
    
    private bool _isDead = false;
    private bool _isDeathFromRingOfFire = false;
    
    public virtual void Start()
    {
        _boxCollider = GetComponent<BoxCollider2D>();
        // Links the animator's DisableMonkey state behaviour back to this monkey; the controller
        // must contain one, or the next line throws.
        _disableMonkey = monkeyAnimator.GetBehaviour<DisableMonkey>();
        _disableMonkey.monkey = this;
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    { 
        if (other.CompareTag("Electro"))
        {
            // Electro deals a fixed 10 per contact and tags the kill with the Electro ability for
            // mission counting.
            ChangeHealth(10, AbilityManager.ActiveAbilities.Electro);
        }
        else if(other.CompareTag("Shield"))
        {
            // The two shield checks are independent, so a collider carrying both components
            // applies both damages, subject to the dead guard in ChangeHealth.
            if (other.GetComponent<ShieldAbility>())
            {
                ChangeHealth(other.GetComponent<ShieldAbility>().damage, AbilityManager.ActiveAbilities.Shield);
            }
            if (other.GetComponent<ShieldSattelite>())
            {
                ChangeHealth(other.GetComponent<ShieldSattelite>().damage, AbilityManager.ActiveAbilities.Shield);
            }
        }
        else if (other.CompareTag("Player"))
        {
            // Player contact only hurts the player; the monkey itself takes no damage here.
            other.GetComponent<Character>().ChangeHp(-monkeyDamage); 
        }
    }

    public void ChangeHealth(float demage, AbilityManager.ActiveAbilities ability = AbilityManager.ActiveAbilities.None)
    {
        // Once dead, further hits are ignored, so the death steps below run at most once.
        if (_isDead || isInvincible)
            return;
        
        health -= demage;
		
        // With the default health of 1, a single hit of 1 takes it to 0 and kills.
        if (health <= 0)
        {
            _isDead = true;
            _boxCollider.enabled = false;
            monkeyAnimator.SetTrigger("Die");
            UserMissionManager.CountMonkeyKilled(ability); 
            PlayDeathSound();
            OnDestroyMonkey();
        }
        else
        {
            monkeyAnimator.SetTrigger("Damage");
        }
    }

    public void ChangeHealthFromRingOfFireShot(float damage)
    {
        // The flag is set before the damage so a kill from this shot leaves it true for
        // MakeFatality; if the monkey survives it is cleared, so a later kill of another kind
        // still gets its fatality.
        _isDeathFromRingOfFire = true;
        ChangeHealth(damage);
        if (!_isDead) _isDeathFromRingOfFire = false;
    }

    private void PlayDeathSound()
    {           
        if(deathSound != null && deathMixerGroup != null)
            TTPlayClipAtPoint.playClipAtPoint(deathSound.clip, transform.position, deathMixerGroup.mixerGroup, true, true);       
    }

    public void InstantDeath()
    {
        ChangeHealth(9000f);
    }

    public void MakeFatality()
    {
        if (fatalityPrefab == null || _isDeathFromRingOfFire)
            return;
        var fatality = Instantiate(fatalityPrefab.gameObject);
        fatality.transform.position = transform.position;
        // Both the time slowdown and the camera framing use the prefab's presentation data, and
        // the scene must contain a LevelCamera.
        TimeManager.SlowTimeScaleForFatality(fatalityPrefab.GetFatalityPresentation());
        FindObjectOfType<LevelCamera>().SetCameraForFatality(fatalityPrefab.GetFatalityPresentation(), transform.position);
        Destroy(gameObject);
    }

    public void ChangeHealthFromRingOfIceShot(float damage)
    {
        // Subscribed before the damage is applied; if the shot does not kill, the handler stays
        // attached, so a later OnObjectPicked still ends in DieInIce.
        OnObjectPicked += DieInIceMedian;
        ChangeHealth(damage);
    }

    private void DieInIceMedian(ComboBonusElement obj)
    {
        // Unsubscribes first so that the handler runs only once per subscription.
        OnObjectPicked -= DieInIceMedian;
        DieInIce();
    }

    private void DieInIce()
    {
        // The animator is switched off so it cannot override the iced animation, which is started
        // with no completion callback.
        monkeyAnimator.enabled = false;
        if (monkeyAnimator.GetComponent<IcedDeathAnimation>())
        {
            monkeyAnimator.GetComponent<IcedDeathAnimation>().StartIcedAnimations(null);
        }
        Destroy(gameObject);
    }
}
