/*
 * Holds two labels for a buy panel: the added amount and the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPanelUI : MonoBehaviour
{
    public Text howMuchAdd;
    public Text price;
}
