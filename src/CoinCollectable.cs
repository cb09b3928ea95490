/*
 * Coin pickup built on Collectable. When the base trigger handler calls OnCollect, it notifies any
 * ComboBonusElement on the same object and plays the next coin sound. It then adds coinCost to the
 * shared coin total and raises a per-instance event for group bonuses.
 */
using UnityEngine;

public class CoinCollectable : Collectable
{

    public int coinCost = 1;

    public AudioAttributeClass[] CoinsClips;
    public MixerGroupAttributeClass CoinsGroupMixer;

    /// <summary>
    /// This is static, so every coin shares one rotation through CoinsClips. Each played coin
    /// advances it by one, and it wraps to 0 at the array length.
    /// </summary>
    private static int soundIndexToPlay ;
   

    protected override void OnCollect()
    {
        if (GetComponent<ComboBonusElement>())
        {
            GetComponent<ComboBonusElement>().OnDestroyMonkey();
        }

        PlayCoinSounds();

        CoinCollected(coinCost);
        if (CoinCollectedInGroupForBonus != null)
            CoinCollectedInGroupForBonus(this, coinCost);
    }

    public event System.Action<CoinCollectable, int> CoinCollectedInGroupForBonus;

    private void PlayCoinSounds()
    {
        if (soundIndexToPlay >= CoinsClips.Length)
        {
            soundIndexToPlay = 0;
        }

        if (CoinsClips.Length != 0 && CoinsClips[0].clip != null && CoinsGroupMixer.mixerGroup != null)
        {
            AudioSource audioSource = TTPlayClipAtPoint.playClipAtPoint(CoinsClips[soundIndexToPlay].clip, transform.position, CoinsGroupMixer.mixerGroup, false, true);
            audioSource.outputAudioMixerGroup = CoinsGroupMixer.mixerGroup;
            audioSource.Play();

            soundIndexToPlay++;
        }


    }
}
