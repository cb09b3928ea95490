/*
 * Marks the trajectory object an arrow sign refers to (ArrowDirection.trajectory). It holds no
 * logic of its own: its place in the scene is the trajectory.
 */
using UnityEngine;

public class VjikTrajektory : MonoBehaviour
{
}
