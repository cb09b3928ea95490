/*
 * Moves the object to the end of its siblings on each enable, so a UI element draws in front of
 * them.
 */
using UnityEngine;

public class MoveObjectToFronInHierarchy : MonoBehaviour {

    private void OnEnable()
    {
        transform.SetSiblingIndex(transform.parent.childCount);
    }
}
