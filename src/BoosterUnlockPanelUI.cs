/*
 * Sells the fire-wave booster unlock. Start shows FireWaveCost. UnlockBooster plays a sound and
 * the bought effect, then a coroutine waits about the effect's length. After that wait it deducts
 * the coins if the balance allows, raises OnBoosterUnlocked and stores FireWaveUnlocked as 1 in
 * PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoosterUnlockPanelUI : MonoBehaviour
{
    public Animator boughtEffect;
    public Text boosterCost;

    public static event Action OnBoosterUnlocked;

    private int _boosterBoughtStateHash = Animator.StringToHash("boostersNew");

    private void Start()
    {
        LevelSelectorSounds.Instance.PlayModalSound();
        boosterCost.text = BoosterManager.Instance.FireWaveCost.ToString();
    }

    public void UnlockBooster()
    {
        LevelSelectorSounds.Instance.PlayBuyButtonSound();
        boughtEffect.Play(_boosterBoughtStateHash);
        StartCoroutine(WaitForEndOfAnimation());
    }

    private IEnumerator WaitForEndOfAnimation()
    {
        yield return new WaitForSeconds(boughtEffect.GetCurrentAnimatorStateInfo(0).length);
        // The balance is checked only after the animation. For a cost of 100, 100 coins pass and
        // leave 0, while 99 coins do nothing: no deduction, no event and no saved flag.
        if (CollectedResourcesManager.Instance.CoinsCount - BoosterManager.Instance.FireWaveCost >= 0)
        {
            CollectedResourcesManager.Instance.CoinsCount -= BoosterManager.Instance.FireWaveCost;
            if (OnBoosterUnlocked != null)
            {
                OnBoosterUnlocked();
            }
            PlayerPrefs.SetInt("FireWaveUnlocked", 1);
        }
    }
}
