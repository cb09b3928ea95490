/*
 * One second after it is enabled, stores number in CollectedResourcesManager.Instance.gemsToAdd,
 * raises GiveRewardAnimationsCallBack, and destroys its own GameObject.
 */
using UnityEngine;
using System;

public class DaylyRewardGiveSender : MonoBehaviour
{

    public static event Action GiveRewardAnimationsCallBack;

    public int number = 5;

    void OnEnable()
    {
        // Invoke finds the method by its name as a string, so renaming SendRewardCallBack silently
        // stops the reward.
        Invoke("SendRewardCallBack", 1f);
    }

    void SendRewardCallBack()
    {      
        CollectedResourcesManager.Instance.gemsToAdd = number;

        if (GiveRewardAnimationsCallBack != null)
        {
            GiveRewardAnimationsCallBack();
        }

        Destroy(gameObject);
    }
}
