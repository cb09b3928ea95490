/*
 * A monkey seated on a tower that loses health from electro, shield and bullet triggers and
 * damages the player on contact. A lethal hit raises Death, spawns an explosion that is removed
 * after its clip length, drops loot when dropInfo is set, counts the kill and destroys the object.
 * Damaged and DamagedWithValue are raised after every hit, the lethal one included. Listeners such
 * as MonkeyTower also follow the iced state through OnIcedState.
 */
using System;
using UnityEngine;

public class MonkeyThatSitsOnTower : MonoBehaviour
{
    public GameObject explodePrefab;
    public float health = 10;
    public int monkeyDamage = 1;
    public GameObject dropLootPrefab;
    public ObjectDropInfo dropInfo;
    public float icedDuration = 1;
    private bool _isIced = false;

    [HideInInspector]
    public bool isNoDamageFromShield = false;

    public bool IsIced
    {
        get { return _isIced; }
        set
        {
            // The event is raised only on an actual change, so setting true twice notifies once.
            if (_isIced != value)
            {
                _isIced = value;
                if (OnIcedState != null)
                    OnIcedState(_isIced);
            }
        }
    }

    public event Action<bool> OnIcedState;

    public event Action Damaged;
    public event Action<float> DamagedWithValue;
    public event Action Death;

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Electro"))
            ChangeHealth(10);
        else if (other.CompareTag("Shield") && !isNoDamageFromShield)
        {
            // Unlike the shield checks in MonkeyBehaviour, these are exclusive, so only one shield
            // component counts per contact.
            if (other.GetComponent<ShieldAbility>())
                ChangeHealth(other.GetComponent<ShieldAbility>().damage);
            else if (other.GetComponent<ShieldSattelite>())
                ChangeHealth(other.GetComponent<ShieldSattelite>().damage);
        }
        else if (other.CompareTag("Bullet"))
        {
            // The Bullet tag requires a BulletBall component on the collider.
            ChangeHealth(other.GetComponent<BulletBall>().damage);
        }
        else if (other.CompareTag("Player"))
        {
            other.GetComponent<Character>().ChangeHp(-monkeyDamage);
        }
    }

    public void ChangeHealth(float demage)
    {
        // Destroy takes effect only at the end of the frame, so this guard makes hits that arrive
        // after a lethal one do nothing.
        if (health <= 0)
            return;
        health -= demage;

        if (health <= 0)
        {
            DeadMessage();
            GameObject destroyEffect = Instantiate(explodePrefab, transform.position, Quaternion.identity);
            // The explosion prefab needs an Animation component with a clip; its length sets the
            // effect's lifetime.
            Destroy(destroyEffect, destroyEffect.GetComponent<Animation>().clip.length);
            if (dropInfo)
                dropInfo.DropObject(transform.position);
            UserMissionManager.CountMonkeyKilled(AbilityManager.ActiveAbilities.None);
            Destroy(gameObject);
        }
        
        DamagedMessage(demage);
    }

    private void DamagedMessage(float damage = 0)
    {
        if (Damaged != null)
            Damaged();
        // A zero-damage hit raises Damaged but not DamagedWithValue.
        if (DamagedWithValue != null && damage != 0)
            DamagedWithValue(damage);
    }

    private void DeadMessage()
    {
        if (Death != null)
            Death();
    }

    public void TurnOnIcedState()
    {
        IsIced = true;
    }
}
