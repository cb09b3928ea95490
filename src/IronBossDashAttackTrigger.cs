/*
 * One-shot zone: when the main camera's collider enters, it passes targetPoint to the boss's dash
 * attack and then deactivates itself.
 */
using UnityEngine;

public class IronBossDashAttackTrigger : MonoBehaviour {

    public Transform targetPoint;

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.CompareTag ("MainCamera")) {
			FindObjectOfType<IronBossScript>().AttackToAPointTriggered(targetPoint);
            this.gameObject.SetActive(false);
		}
	}
}
