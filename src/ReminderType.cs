/*
 * Three reminder kinds, implicitly numbered 0, 1 and 2 in order.
 */
using UnityEngine;

public enum ReminderType
{
    OPEN_CAGE,
    MAKE_UPGRADE,
    SMITH_OPENED_CAGE
}
