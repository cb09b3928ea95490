/*
 * Serializable list entry pairing a mixer group with a name and description.
 */
using System;
using UnityEngine.Audio;

[Serializable]
public class MixerGroupWrapper
{
	public AudioMixerGroup mixerGroup;

	public string name = string.Empty;
	public string description = string.Empty;
}
