/*
 * Declares a MonoBehaviour component that has no members of its own.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {

}
