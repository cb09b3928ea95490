/*
 * Hides the object's mesh at start if it has a MeshRenderer, and otherwise does nothing.
 */
using UnityEngine;

public class ArtifactDisable : MonoBehaviour
{
    void Start()
    {
        if (GetComponent<MeshRenderer>() != null)
        {
            GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            return;
        }
    }
}
