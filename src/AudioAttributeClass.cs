/*
 * Serializable reference to an audio clip by name. The clip property returns the serialized clip
 * when one is set. Otherwise it looks fieldName up in the shared MusicManager's clip list, caches
 * the result and logs an error, returning null, when fieldName is "none" or has no match.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioAttributeClass
{
	public string fieldName = "none";
	
	[SerializeField]
	protected AudioClip _clip = null;

	public AudioClip clip
	{
		get
		{
			if(_clip == null) 
			{
				MusicManagerAssetLoader.init();

				if(fieldName == "none") 
				{
					Debug.LogError("Error! audio value Miss! --> " + " ");
					return null;
				}
				
				// The lookup is case-sensitive, and FindIndex stops at the first equal name, so
				// duplicate names resolve to the earliest entry.
				var index = MusicManagerAssetLoader.musicManager.audioClips.FindIndex(x => 
				{
					if(string.Compare(fieldName, x.name) == 0)
						return true;
					else
						return false;
				});

				if(index == -1) 
				{
					Debug.LogError("Error! audio error key! -->  " + fieldName);
					return null;
				}


				_clip = MusicManagerAssetLoader.musicManager.audioClips[index].clip;
			}
			return _clip;
		}
	}
}
