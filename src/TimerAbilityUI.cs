/*
 * Shows the fireball panel when AbilityManager reports a firing, and drains fillImage as usage is
 * reported: a usedValue of 0.25 gives a fillAmount of 0.75. Disabling unsubscribes from both
 * events and resets the panel to hidden and full.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerAbilityUI : MonoBehaviour
{
    public GameObject fireballParent;
    public Image fillImage;

    private void OnEnable() {
        AbilityManager.OnAbilityFiredCallback += OnAbilityViewEnable;
        AbilityManager.OnAbilityUsedCallback += OnAbilityUsedCallback;
    }

    private void OnDisable() {
        AbilityManager.OnAbilityFiredCallback -= OnAbilityViewEnable;
        AbilityManager.OnAbilityUsedCallback -= OnAbilityUsedCallback;
        fillImage.fillAmount = 1f;
        fireballParent.SetActive(false);
    }

    private void OnAbilityUsedCallback(float usedValue) {
        fillImage.fillAmount = 1f - usedValue;
    }

    private void OnAbilityViewEnable() {
        if (!fireballParent.activeSelf) { fireballParent.SetActive(true); }
    }
}
