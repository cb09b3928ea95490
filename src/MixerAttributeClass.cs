/*
 * Serializable reference to an AudioMixer by name. The mixer property resolves fieldName lazily
 * against the audioMixers list of the MusicManager published by MusicManagerAssetLoader, then
 * caches the mixer in _mixer. An unset name or an unknown name logs an error and returns null
 * without caching.
 */
using System;
using UnityEngine.Audio;

[Serializable]
public class MixerAttributeClass
{
	public string fieldName = "none";
	
	[UnityEngine.SerializeField]
	protected AudioMixer _mixer = null;

	public AudioMixer mixer
	{
		get
		{
			// A mixer already serialized in _mixer is returned as is, and fieldName is not checked
			// against it.
			if(_mixer == null) 
			{
				MusicManagerAssetLoader.init();

				if(fieldName == "none") 
				{
					UnityEngine.Debug.LogError("Error! mixer value Miss! --> ");
					return null;
				}
				
				var index = MusicManagerAssetLoader.musicManager.audioMixers.FindIndex(x => 
				{
					if(string.Compare(fieldName, x.name) == 0)
						return true;
					else
						return false;
				});

				if(index == -1) 
				{
					UnityEngine.Debug.LogError("Error! mixer error key! --> " + fieldName);
					return null;
				}


				_mixer = MusicManagerAssetLoader.musicManager.audioMixers[index].mixer;
			}
			return _mixer;
		}
	}
}
