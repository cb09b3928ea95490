/*
 * When the main camera's collider enters, DOTween moves the boss body 100 units right and 500 up
 * over 3 seconds, starting from wherever the body is now.
 */
using UnityEngine;
using DG.Tweening;

public class IronBossGoAwayTrigger : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.CompareTag ("MainCamera")) {
            Transform iornBossTransform = FindObjectOfType<IronBossScript>().ironBossBody;
            Vector2 goToPos = new Vector2(iornBossTransform.position.x + 100, iornBossTransform.position.y + 500);
            iornBossTransform.DOMove(goToPos, 3);
		}
	}
}
