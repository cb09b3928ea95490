/// <summary>
/// Counter reminder for the rescue mission: it starts from the rescues already made and adds one
/// per saved prisoner. If the target is already met, InitCounter completes it at once.
/// </summary>
public class MissionReminderModalSaveAll : MissionReminderModalWithCounter 
{
    public override bool GetIsMissionForModalDoneForThisLevel { get { return UserMissionManager.IsResqueDragonsCompletedForThisLevel; } }

    protected override void OnEnable() 
    {
        base.OnEnable();

        UserMissionManager.PrisonerSaved -= CounterIncrementer;
        UserMissionManager.PrisonerSaved += CounterIncrementer;
        InitCounter(UserMissionManager.GetResquesNumberToMake(), UserMissionManager.GetResquesNumberMade());
    }

    void OnDisable()
    {
         UserMissionManager.PrisonerSaved -= CounterIncrementer;
    }
}
