/*
 * A hearts upgrade view that shows the free-cost marker only when SetBuyCost receives 0.
 */
using UnityEngine;

public class UpgradeUIForHearts : UpgradeUI
{
    public GameObject freeCostObject;    


    public override void SetBuyCost(int newCost)
    {
        base.SetBuyCost(newCost);

        //Set FREE Cost:
        freeCostObject.SetActive(false);
        if (newCost == 0)
        {
            freeCostObject.SetActive(true);
        }
    }
}
