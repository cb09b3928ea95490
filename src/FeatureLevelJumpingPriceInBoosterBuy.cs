/*
 * On enable, copies the price text once from sourceText into thisCoinText and hides the original
 * coin panel. Disabling shows the panel again. Each reference is null-checked on its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeatureLevelJumpingPriceInBoosterBuy : MonoBehaviour
{
    public Text sourceText;
    public Text thisCoinText;
    public GameObject originalCoinPanel;

    private void OnEnable()
    {
        if (thisCoinText && sourceText)
        {
            thisCoinText.text = sourceText.text;
        }

        if(originalCoinPanel)
            originalCoinPanel.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        if (originalCoinPanel)
            originalCoinPanel.gameObject.SetActive(true);
    }
}
