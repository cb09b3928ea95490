/// <summary>
/// Checkbox reminder for the no-damage mission: on a completion check it succeeds if the player is
/// still undamaged and closes otherwise.
/// </summary>
public class MissionReminderModalStayUntached : MissionReminderModalWithCheckBox 
{
    public override bool GetIsMissionForModalDoneForThisLevel { get { return UserMissionManager.IsUndamagedCompletedForThisLevel; } }

    public override void CheckIfMissionCompleted() 
    {
        base.CheckIfMissionCompleted();
        if (UserMissionManager.IsPlayerUndamaged)
        {
            ModalDone();
        }
        else
        {
            InstantlyCloseModal();
        }
    }
}
