/*
 * Explosion effect that, 0.15 seconds after each enable, plays its sound at its position and then
 * destroys itself.
 */
using UnityEngine;
public class FireballExplode: MonoBehaviour
{
	//attached sounds
	public AudioAttributeClass explodeeSound;
	public MixerGroupAttributeClass charAnimationsSoundMixerGroup;

	void OnEnable()
	{
		Invoke("DestroyMe", 0.15f);
	}

	void DestroyMe()
	{
		TTPlayClipAtPoint.playClipAtPoint(explodeeSound.clip, transform.position, charAnimationsSoundMixerGroup.mixerGroup, true, true);
		Destroy(gameObject);
	}
}
