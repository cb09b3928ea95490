/// <summary>
/// Counter reminder for the kill-all mission: it counts enemy kills up from zero and completes when
/// the count reaches the number of monkeys to kill.
/// </summary>
public class MissionReminderModalKillAll : MissionReminderModalWithCounter 
{
    public override bool GetIsMissionForModalDoneForThisLevel { get { return UserMissionManager.IsMonkeyKillingCompletedForThisLevel; } }

    protected override void OnEnable() 
    {
        base.OnEnable();

        UserMissionManager.EnemyKilled -= CounterIncrementer;
        UserMissionManager.EnemyKilled += CounterIncrementer;
        InitCounter(UserMissionManager.GetMonkeysToKillNumber(), 0);       
    }

    void OnDisable()
    {
         UserMissionManager.EnemyKilled -= CounterIncrementer;
    }
}
