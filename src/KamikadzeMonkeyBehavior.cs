/*
 * A monkey that is given 100 damage when it touches the player. When destroyed, it damages every
 * collider tagged Enemy, Player or StaticTrap within radiusDamage and plays an explosion sound.
 */
using System;
using UnityEngine;

#pragma warning disable 618

[ExecuteInEditMode]
public class KamikadzeMonkeyBehavior : MonkeyBehaviour
{
    public AudioAttributeClass explodeSound;
    public MixerGroupAttributeClass audioGroupMixer;
    [Range(3, 10f)]
    public float radiusDamage = 3f;
    public int boomDamage = 1;
    public override void Start()
    {
        base.Start();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.CompareTag("Player"))
        {
            ChangeHealth(100, AbilityManager.ActiveAbilities.None);
        }
    }
    public override void OnDestroyMonkey()
    {
        base.OnDestroyMonkey();
        CheckOtherColliders();
        TTPlayClipAtPoint.playClipAtPoint(explodeSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
    }

    private void CheckOtherColliders()
    {
        // A target with several colliders inside the circle is hit once per collider. Monkeys
        // receive a positive amount, while Character.ChangeHp is given a negative one.
        var boomColliders = UnityEngine.Physics2D.OverlapCircleAll(transform.position, radiusDamage);
        for (int i = 0; i < boomColliders.Length; i++)
        {
            if (boomColliders[i].CompareTag("Enemy"))
            {
                boomColliders[i].GetComponent<MonkeyBehaviour>().ChangeHealth(boomDamage, AbilityManager.ActiveAbilities.None);
            }
            else if (boomColliders[i].CompareTag("Player"))
            {
                boomColliders[i].GetComponent<Character>().ChangeHp(-boomDamage);
            }
            else if (boomColliders[i].CompareTag("StaticTrap"))
            {
                boomColliders[i].GetComponent<DropableObject>().CurrentHealth -= boomDamage;
            }
        }
    }
    /// <summary>
    /// Draws the blast radius in the scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radiusDamage);
    }
}
