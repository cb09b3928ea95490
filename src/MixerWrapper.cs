/*
 * Serializable list entry pairing an audio mixer with a name and description.
 */
using System;
using UnityEngine.Audio;

[Serializable]
public class MixerWrapper
{
	public AudioMixer mixer;

	public string name = string.Empty;
	public string description = string.Empty;
}
