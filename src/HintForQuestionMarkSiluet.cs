/*
 * Toggles a hint popup from a show button and an optional hide button, and closes the hint when
 * vertical scrolling begins.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HintForQuestionMarkSiluet : MonoBehaviour
{
    public HintOnTopOfDragonsInMountain hintBody;
    public Button showHintButton, hideHintButton;

    public void ShowHideHint(bool isToShow)
    {
        // The show button's non-interactable state doubles as the "hint open" flag checked in
        // OnScrollBegin.
        showHintButton.interactable = !isToShow;
        if (hideHintButton) {
            hideHintButton.gameObject.SetActive(isToShow);
            if (isToShow) {
                hideHintButton.onClick.AddListener(() => {
                    ShowHideHint (false);
                });
            } else {
                // Each show adds a listener, and hiding clears them all, so listeners do not pile
                // up across show/hide cycles.
                hideHintButton.onClick.RemoveAllListeners();
            }
        }
        hintBody.ShowHideHint(isToShow);
    }

    void OnEnable()
    {
        VerticalScrollRectSnap.OnBeginDragging -= OnScrollBegin;
        VerticalScrollRectSnap.OnBeginDragging += OnScrollBegin;
    }

    void OnDisable()
    {
        VerticalScrollRectSnap.OnBeginDragging -= OnScrollBegin;
    }

    void OnScrollBegin()
    {
        if (!showHintButton.interactable) {
            ShowHideHint(false);
        }
    }
}
