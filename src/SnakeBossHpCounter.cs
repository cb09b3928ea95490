/*
 * Shows the snake boss's current segment count in a text field, updating whenever SnakeBossTail
 * raises its static change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnakeBossHpCounter : MonoBehaviour
{
    public Text textField;

    private void OnEnable()
    {
        // Removing before adding keeps the static subscription single across repeated enable
        // cycles.
        SnakeBossTail.SegmentsNumberChanged -= SnakeBossTailOnSegmentsNumberChanged;
        SnakeBossTail.SegmentsNumberChanged += SnakeBossTailOnSegmentsNumberChanged;
    }

    private void OnDisable()
    {
        SnakeBossTail.SegmentsNumberChanged -= SnakeBossTailOnSegmentsNumberChanged;
    }

    public void SnakeBossTailOnSegmentsNumberChanged(int i)
    {
        textField.text = i.ToString();
    }
}
