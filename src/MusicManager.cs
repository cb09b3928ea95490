/*
 * Asset holding the named clip, mixer group and mixer lists that the attribute classes search by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager: ScriptableObject
{	
	public List<AudioWrapper> audioClips = new List<AudioWrapper>(); 
	public List<MixerGroupWrapper> audioMixerGroups = new List<MixerGroupWrapper>(); 
	public List<MixerWrapper> audioMixers = new List<MixerWrapper>(); 

	void Update()
	{

	}
}
