/*
 * In Awake, sends this object's AudioSource to the configured mixer group and plays one clip
 * picked at random from explodeSound. The list needs at least one entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dash_explode_sound : MonoBehaviour {
	public List<AudioAttributeClass> explodeSound;
	public MixerGroupAttributeClass maskAnimationsSoundMixerGroup;
	private AudioSource audioSorce;
	// Use this for initialization
	void Awake () {
		audioSorce = GetComponent<AudioSource>();
		audioSorce.outputAudioMixerGroup = maskAnimationsSoundMixerGroup.mixerGroup;
		audioSorce.clip = explodeSound[Random.Range(0, explodeSound.Count)].clip;
		audioSorce.Play();
	}
}
