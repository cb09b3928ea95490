/*
 * Shows the help line of the cage currently selected in the horizontal cage scroller, and falls
 * back to a localized default line when there is no cage or the caption is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class CornerInfoDragonReplics : MonoBehaviour
{
    public Text textField;
    string _defaultText;
    void Awake()
    {
        _defaultText = TextLocalization.Get("GoSaveDragonsText");
        textField.text = _defaultText;
    }

    void OnEnable()
    {
        // Removing the handler before adding it keeps a single subscription even if OnEnable runs
        // twice without OnDisable.
        HorizontalScrollRectSnap.UpdateCageViewFinished -= UpdateText;
        HorizontalScrollRectSnap.UpdateCageViewFinished += UpdateText;

        HorizontalScrollRectSnap.UpdateCaptionWithEmptyLine -= UpdateText;
        HorizontalScrollRectSnap.UpdateCaptionWithEmptyLine += UpdateText;
    }

    void OnDisable()
    {
        HorizontalScrollRectSnap.UpdateCageViewFinished -= UpdateText;
        HorizontalScrollRectSnap.UpdateCaptionWithEmptyLine -= UpdateText;
    }

    void UpdateText(DraggableCage cage)
    {
        // Unity's bool conversion is false for null and for destroyed cages, so both show the
        // default text.
        if (cage) {
            textField.text = cage.dragonInfoHelp;
        } else {
            textField.text = _defaultText;
        }
    }

    void UpdateText()
    {
        UpdateText(null);
    }
}
