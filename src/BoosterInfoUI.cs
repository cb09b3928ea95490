/*
 * Holds the UI references for a booster and tracks its charge count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterInfoUI : MonoBehaviour
{
	public Text boosterCostText;
	public Button boosterBuyButton;
	public Image boughtStatsImage;
	public Image[] chargesImage;
	public string boosterDescription;

	private int _charges;

	public int Charges
	{
		get { return _charges; }
		set
		{
			// Acts only on a change of value. Reaching 3 disables the buy button, and nothing here
			// enables it again.
			if (_charges != value)
			{
				_charges = value;

				if (_charges == 3)
				{
					boosterBuyButton.interactable = false;
				}
			}
		}
	}
}
