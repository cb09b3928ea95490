/*
 * Shows Collectable.GemsCollected in this object's Text, refreshed on each gem-collected event.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiGemsCounter : MonoBehaviour 
{
    Text _thisText;
    private void OnEnable()
    {
        _thisText = GetComponent<Text>();
        Collectable.OnGemCollected += Player_OnCollect;
    }

    private void OnDisable()
    {
        Collectable.OnGemCollected -= Player_OnCollect;
    }

    // Use this for initialization
    void Start()
    {
        // Start follows OnEnable, so _thisText exists when the count is first shown.
        Player_OnCollect();
    }

    void Player_OnCollect()
    {
        _thisText.text = Collectable.GemsCollected.ToString();
    }
}
