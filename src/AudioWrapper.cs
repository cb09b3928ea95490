/*
 * Serializable list entry pairing an audio clip with a name and description.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioWrapper
{
    public AudioClip clip;

    public string name = string.Empty;
    public string description = string.Empty;
}
