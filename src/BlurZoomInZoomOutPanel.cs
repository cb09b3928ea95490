/*
 * Toggles the interactable flag or the active state of a group of buttons together.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlurZoomInZoomOutPanel : MonoBehaviour 
{
	public Button[] buttons;

	public bool interactable
	{
		// Reads only the first button and needs at least one entry; the setter writes all of them.
		get { return buttons[0].interactable; }
		set
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].interactable = value;
			}
		}
	}

	public void SetActive(bool val)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(val);
		}
	}
}
