/*
 * Shows an arrow while a vertical snap scroll sits anywhere but position 0 and has children, and
 * raises a static event when the arrow is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ArrowSignBehavior : MonoBehaviour
{
	public GameObject arrowObject;
	public RectTransform content;

	void OnEnable()
	{
		VerticalScrollRectSnap.OnPosition += OnStartPosition;
	}

	void OnDisable()
	{
		VerticalScrollRectSnap.OnPosition -= OnStartPosition;
		arrowObject.SetActive(false);
	}

	void OnStartPosition(int value)
	{
		// With empty content the arrow keeps its current state.
		if (content.childCount > 0)
		{
			arrowObject.SetActive(!(value == 0));
		}
	}

	public void ScrollToStart()
	{
		if (OnScrollToStart != null)
		{
			OnScrollToStart.Invoke();
		}
		// Hidden at once, without waiting for the next position report.
		arrowObject.SetActive(false);
	}

	public static event Action OnScrollToStart;
}
