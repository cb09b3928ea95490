/*
 * Checkbox reminder: completing shows the check mark before the base completion runs, and instant
 * success is the same completion.
 */
using UnityEngine;

public abstract class MissionReminderModalWithCheckBox : MissionReminderModal 
{
    [SerializeField]
    private GameObject _checker;

    protected override void ModalDone() 
    {
        _checker.SetActive(true);
        base.ModalDone();
    }

    public override void InstantlySuccessModal() 
    {
        ModalDone();
    }
}
