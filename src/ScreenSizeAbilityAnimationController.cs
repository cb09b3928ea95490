/*
 * Plays a full-screen animation object for each ability picked up while this component is enabled.
 * It hides every object, shows the one at the ability's index for its clip's length, then hides
 * it. _lastAbilIndex holds the index being played, so a repeat pickup of the same ability is
 * ignored. The value -666 marks that nothing is playing.
 */
using System.Collections;
using UnityEngine;

public class ScreenSizeAbilityAnimationController : MonoBehaviour
{
    public GameObject[] abilitiesObjects;
    public AnimationClip[] abilitiesAnimationClips;
    private int _newAbilIndex;
    private int _lastAbilIndex = -666;

    private void OnEnable()
    {
        // Removing first keeps repeated enables from subscribing the handler twice.
        Character.AbilityPickedUp -= OnCharacterAbilityChanged;
        Character.AbilityPickedUp += OnCharacterAbilityChanged;
    }

    private void OnDisable()
    {
        Character.AbilityPickedUp -= OnCharacterAbilityChanged;
    }

    private void OnCharacterAbilityChanged(AbilityManager.ActiveAbilities ability)
    {
        _newAbilIndex = (int)ability;
        // Indices outside the array and empty slots are ignored.
        if (_newAbilIndex >= 0 && _newAbilIndex < abilitiesObjects.Length && abilitiesObjects[_newAbilIndex] && _newAbilIndex != _lastAbilIndex)
        {
            _lastAbilIndex = _newAbilIndex;
            StartCoroutine(AbilityAnimationCoroutine(_lastAbilIndex));
        }
    }

    private IEnumerator AbilityAnimationCoroutine(int abilityIndex)
    {
        for (var i = 0; i < abilitiesObjects.Length; i++)
        {
            if (abilitiesObjects[i])
                abilitiesObjects[i].SetActive(false);
        }
        abilitiesObjects[abilityIndex].SetActive(true);
        // abilitiesAnimationClips must have a clip at the same index as abilitiesObjects.
        yield return new WaitForSeconds(abilitiesAnimationClips[abilityIndex].length);
        abilitiesObjects[abilityIndex].SetActive(false);
        _lastAbilIndex = -666;
    }
}
