/*
 * Shows Collectable.CoinsColleceted in this object's Text, refreshed on each coin-collected event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCoinsCounter : MonoBehaviour
{
    Text _thisText;

    private void OnEnable()
    {
        _thisText = GetComponent<Text>();
        Collectable.OnCoinCollected += Player_OnCollect;
    }

    private void OnDisable()
    {
        Collectable.OnCoinCollected -= Player_OnCollect;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after OnEnable, so _thisText is already set for this first refresh.
        Player_OnCollect();
    }

    void Player_OnCollect()
    {
        _thisText.text = Collectable.CoinsColleceted.ToString();
    }
}
