/*
 * Two resource kinds, where COINS is 0 and GEMS is 1.
 */
using UnityEngine;

public enum ResourceToAdd
{
    COINS,
    GEMS
}
