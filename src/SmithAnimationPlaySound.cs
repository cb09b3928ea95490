/*
 * Forwards smith hit and break sounds to LevelSelectorSounds, using this object's AudioSource.
 */
using UnityEngine;

public class SmithAnimationPlaySound : MonoBehaviour
{
    public void PlayHitSound()
    {
        LevelSelectorSounds.Instance.PlaySmithCageHitSound(GetComponent<AudioSource>());
    }

    public void PlayBreakSound()
    {
        LevelSelectorSounds.Instance.PlaySmithCageBreakSound(GetComponent<AudioSource>());
    }
}
