/*
 * Marks a dash position and lists the points that precede it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DashPoint : MonoBehaviour {

    public List<DashPoint> previousPoints = new List<DashPoint>();
}
