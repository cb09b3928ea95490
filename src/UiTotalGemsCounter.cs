/*
 * Shows CollectedResourcesManager's total gem count in this object's Text and updates it with each
 * change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTotalGemsCounter : MonoBehaviour
{
    private Text _thisText;

    private void OnEnable()
    {
        _thisText = GetComponent<Text>();
        // Shows the current total as soon as it is enabled instead of waiting for the next change.
        UpdateNumber(CollectedResourcesManager.Instance.GemsCount);
        // Removing before adding keeps at most one handler from this instance.
        CollectedResourcesManager.OnGemsCountChanged -= CollectedResourcesManagerOnOnGemsCountChanged;
        CollectedResourcesManager.OnGemsCountChanged +=  CollectedResourcesManagerOnOnGemsCountChanged;
    }

    private void OnDisable()
    {
        CollectedResourcesManager.OnGemsCountChanged -= CollectedResourcesManagerOnOnGemsCountChanged;
    }

    private void CollectedResourcesManagerOnOnGemsCountChanged(int newNum)
    {
        UpdateNumber(newNum);
    }

    private void UpdateNumber(int newNum)
    {
        _thisText.text = newNum.ToString();
    }
}
