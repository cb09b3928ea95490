/*
 * Boss grenade that explodes on any collision and costs the player one HP on a direct hit. A
 * shield can send it back, either toward a random point or toward originPosition. In the second
 * case, originPosition and targetFlyTime must already be set when the shield is hit. Every path
 * ends in DestroyMe, which spawns the blast.
 */
using UnityEngine;

public class IronBossGrenade : MonoBehaviour {

    public GameObject explode;
    [HideInInspector]
    public Vector3 originPosition;
    [HideInInspector]
    public float targetFlyTime;

    [HideInInspector]
    public bool automaticRandomCollisionFlyAway;

	public AudioAttributeClass explodeSound;
	public MixerGroupAttributeClass audioGroupMixer;

	void OnEnable () {
		//не уверен, что этот скрипт будет сразу же уничтожаться. Поэтому выставляем 20 сек на всякий случай
		Destroy(this.gameObject, 20);
	}

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.collider.CompareTag("Player"))
        {
            coll.gameObject.GetComponent<Character>().ChangeHp(-1);
            DestroyMe();
        }
        else {
            DestroyMe();
        }
    }

	void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag ("Shield")) {
            if (automaticRandomCollisionFlyAway)
            {
                // Random.Range with integer arguments excludes its maximum, so the new target lies
                // 60 to 119 units right and 20 to 99 units up.
                originPosition = new Vector3(transform.position.x + Random.Range(60, 120), transform.position.y + Random.Range(20, 100));
                Vector3 throwSpeed = IronBossScript.CalculateBestThrowSpeed(transform.position, originPosition, 1.4f);
                // Velocity is cleared first so the new force does not stack on the incoming
                // motion.
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<Rigidbody2D>().AddForce(throwSpeed);
            }
            else {
                // The grenade is aimed back at originPosition in half of its original flight time,
                // with an extra push to the right.
                gameObject.layer = GameLayers.BOSSPROJECTILERETURNEDLayer;
                Vector3 throwSpeed = IronBossScript.CalculateBestThrowSpeed(transform.position, originPosition, targetFlyTime/2);
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<Rigidbody2D>().AddForce(throwSpeed + Vector3.right*20);
            }
		}
	}

    public void DestroyMe() {
        // The effect and sound are created only while some camera renders the grenade; the object
        // is destroyed either way.
        if (GetComponent<Renderer>().isVisible)
        {
            var explodeObj = Instantiate(explode, transform.position, Quaternion.identity);
            Destroy(explodeObj, explodeObj.GetComponent<Animation>().clip.length);
			TTPlayClipAtPoint.playClipAtPoint(explodeSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
        }
        Destroy(this.gameObject);
    }
}
