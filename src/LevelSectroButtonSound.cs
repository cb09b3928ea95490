/*
 * Plays a button sound from LevelSelectorSounds, chosen by soundType. It runs on pointer down, so
 * the sound plays when the button is pressed, not when it is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelSectroButtonSound : MonoBehaviour, IPointerDownHandler
{
    public enum SoundType
    {
        Normal,
        Close,
        Buy
    }

    public SoundType soundType;

    public void PlayClickSound()
    {
        switch (soundType)
        {
            case SoundType.Normal:
                LevelSelectorSounds.Instance.PlayButtonSound();
            break;
            
             case SoundType.Close:
                 LevelSelectorSounds.Instance.PlayCloseButtonSound();
             break;
             
             case SoundType.Buy:
                 LevelSelectorSounds.Instance.PlayBuyButtonSound();
             break;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PlayClickSound();
    }
}
