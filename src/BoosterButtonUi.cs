/*
 * Shows a booster button as enabled or disabled and lights one indicator per remaining charge.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterButtonUi : MonoBehaviour
{
	public Image buttonImage;
	public Image buttonImageBack;
	public Sprite enabledStateSprite;
	public Sprite disabledStateSprite;
	public Sprite enabledStateBackSprite;
	public Sprite disabledStateBackSprite;
	public GameObject[] chargesIndicatorObjects;

	public void UpdateView(int chargesLeft)
	{
		// Only exactly zero disables the button. Any other value, negatives included, takes the
		// enabled branch.
		if (chargesLeft == 0)
		{
			buttonImageBack.GetComponent<Button>().interactable = false;
			buttonImageBack.sprite = disabledStateBackSprite;
			buttonImage.sprite = disabledStateSprite;
		}
		else
		{
			buttonImageBack.GetComponent<Button>().interactable = true;
			buttonImageBack.sprite = enabledStateBackSprite;
			buttonImage.sprite = enabledStateSprite;
		}

		// With three indicators and chargesLeft 2, indicators 0 and 1 are on and 2 is off. Values
		// above the array length light every indicator.
		for (int i = 0; i < chargesIndicatorObjects.Length; i++)
		{
			chargesIndicatorObjects[i].SetActive(false);
			if (i < chargesLeft)
			{
				chargesIndicatorObjects[i].SetActive(true);
			}
		}
	}
}
