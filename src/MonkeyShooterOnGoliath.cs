/*
 * Ties a monkey tower's monkey to its boss hp bar. On enable it fills the bar from the monkey's
 * health and forwards damage values to it; on the monkey's death it hides the bar and the listed
 * objects.
 */
using UnityEngine;

public class MonkeyShooterOnGoliath : MonoBehaviour
{
    public MonkeyTower monkeyTower;
    public IronBossHpBar hpBar;
    public GameObject[] objectsToDisableOnDeath;

    void OnEnable()
    {
        hpBar.InitiateHpBar(monkeyTower.monkey.health);
        monkeyTower.monkey.DamagedWithValue += hpBar.ChangeHpBarWithHpMinus;
        monkeyTower.monkey.Death += Monkey_Death;
        monkeyTower.monkey.isNoDamageFromShield = true;
    }

    void OnDisable()
    {
        monkeyTower.monkey.DamagedWithValue -= hpBar.ChangeHpBarWithHpMinus;
        monkeyTower.monkey.Death -= Monkey_Death;
    }

    void Monkey_Death()
    {
        // Unsubscribing here makes the later removal in OnDisable harmless, since removing a
        // handler that is not attached does nothing.
        monkeyTower.monkey.Death -= Monkey_Death;
        hpBar.gameObject.SetActive(false);

        if (objectsToDisableOnDeath != null && objectsToDisableOnDeath.Length > 0)
        {
            for (var i = 0; i < objectsToDisableOnDeath.Length; i++)
            {
                objectsToDisableOnDeath[i].SetActive(false);
            }
        }
    }
}
