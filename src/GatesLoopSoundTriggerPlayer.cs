/*
 * Plays the close-gate clip when an object tagged TriggeringObjects enters the trigger and the
 * open-gate clip when it leaves, using the AudioSource on the same object; without one it plays
 * nothing.
 */
using UnityEngine;

public class GatesLoopSoundTriggerPlayer : MonoBehaviour
{
		public AudioAttributeClass soundForOpenGate;
		public AudioAttributeClass soundForCloseGate;
		public MixerGroupAttributeClass audioGroupMixer;
		private AudioSource player;
		private bool enableToplay = true; 

		void Start ()
		{
				player = GetComponent<AudioSource> ();
		}
	
		void OnTriggerEnter2D (Collider2D collider)
		{
				if (collider.transform.tag == "TriggeringObjects") {
						if (!player)
								return;

						player.clip = soundForCloseGate.clip;
						if (!player.isPlaying) {
								enableToplay = true;
								player.Play ();
						}
				} 
		}

		void OnTriggerExit2D (Collider2D collider)
		{
				if (collider.transform.tag == "TriggeringObjects") {
						if (!player)
								return;

						player.clip = soundForOpenGate.clip;
						// The flag lets an exit play its clip only once after an enter that found
						// the source idle and started playback.
						if (enableToplay) {
								enableToplay = false;
								player.Play ();
						}
				}
		}
}
