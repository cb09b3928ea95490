/*
 * Turns a group of coins into a combo. On enable it gathers the CoinCollectable on this object and
 * its children and subscribes to each one's group event. Every collected coin leaves the list and
 * adds its cost to a running total. When the last coin is taken, the combo prefab appears at that
 * coin's position and carries the total as its coin value.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsCollectCombobonusListener : MonoBehaviour
{
    public GameObject comboBonusPrefab;

    List<CoinCollectable> _bonusElements;

    int _counter;

    void OnEnable()
    {
        _bonusElements = new List<CoinCollectable>(GetComponentsInChildren<CoinCollectable>());

        if (GetComponent<CoinCollectable>() && !_bonusElements.Contains(GetComponent<CoinCollectable>()))
            _bonusElements.Add(GetComponent<CoinCollectable>());

        for (int i = 0; i < _bonusElements.Count; i++)
        {
            _bonusElements[i].CoinCollectedInGroupForBonus += CheckObject;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < _bonusElements.Count; i++)
        {
            _bonusElements[i].CoinCollectedInGroupForBonus -= CheckObject;
        }
    }

    void CheckObject(CoinCollectable element, int cost)
    {
        // If the same coin reports twice, Remove finds nothing but its cost is still added.
        _bonusElements.Remove(element);

        _counter += cost;

        if(_bonusElements.Count == 0)
        {
            // Example: three coins worth 5 each give a bonus worth 15, spawned where the third
            // coin was picked up.
            GameObject bonus = Instantiate(comboBonusPrefab, element.transform.position, Quaternion.identity);
            if (bonus.GetComponent<BonusMove>())
            {
                bonus.GetComponent<BonusMove>().comboBonusCoinsValue = _counter;
            }
        }

        
    }
}
