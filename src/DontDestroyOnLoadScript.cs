/*
 * Keeps this component's GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class DontDestroyOnLoadScript : MonoBehaviour
{
    void Awake () {
        Object.DontDestroyOnLoad(gameObject);
    }
}
