/*
 * Serializable reference to an AudioMixerGroup by name. The mixerGroup property first forces the
 * loader to publish its MusicManager. It then finds the first audioMixerGroups entry whose name
 * equals fieldName and caches that group. A name left at "none" or a name with no match logs an
 * error and returns null.
 */
using System;
using UnityEngine.Audio;

[Serializable]
public class MixerGroupAttributeClass
{
	public string fieldName = "none";
	
	[UnityEngine.SerializeField]
	protected AudioMixerGroup _mixerGroup = null;

	public AudioMixerGroup mixerGroup
	{
		get
		{
			if(_mixerGroup == null) 
			{
				MusicManagerAssetLoader.init();

				if(fieldName == "none") 
				{
					UnityEngine.Debug.LogError("Error! mixerGroup value Miss! --> ");
					return null;
				}
				
				// The comparison is case-sensitive, so names must match the wrapper's name
				// exactly.
				var index = MusicManagerAssetLoader.musicManager.audioMixerGroups.FindIndex(x => 
				{
					if(string.Compare(fieldName, x.name) == 0)
					{
						return true;
					}
					return false;
				});

				if(index == -1) 
				{
					UnityEngine.Debug.LogError("Error! mixer error key! --> " + fieldName);
					return null;
				}


				_mixerGroup = MusicManagerAssetLoader.musicManager.audioMixerGroups[index].mixerGroup;
			}
			return _mixerGroup;
		}
	}
}
