/*
 * Holds a serializable pair of dash points, editable as one Inspector entry.
 */
using System;
using UnityEngine;

[Serializable]
public class DashPointsPair{
    public DashPoint point1;
    public DashPoint point2;
}
