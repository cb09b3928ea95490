/*
 * Asset listing dragon reminders; the array order is their priority, with lower indexes preferred
 * by the reminder system.
 */
using UnityEngine;

public class RemindersForDragonRemindSystemInPriorityOrder : ScriptableObject
{
    [SerializeField]
    DragonReminderUnit[] reminders;

    public DragonReminderUnit[] Reminders { get { return reminders; } }
}

[System.Serializable]
public class DragonReminderUnit
{
    public GameObject iconPrefab;
    public GameObject facePrefab;
    /// <summary>
    /// Localization key passed to TextLocalization.Get when the reminder is built.
    /// </summary>
    public string text;
    public CageType cageType;
    public ReminderType reminderType;
}
