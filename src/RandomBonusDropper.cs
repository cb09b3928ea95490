/*
 * On enable, spawns one bonus prefab picked at random (integer Range excludes the upper bound),
 * then deactivates itself; with an empty list it stays active.
 */
using UnityEngine;

public class RandomBonusDropper : MonoBehaviour {

    public GameObject[] bonuses;

    void OnEnable() {
        if (bonuses != null && bonuses.Length > 0) {
            var randomBonus = Random.Range(0, bonuses.Length);
            Instantiate(bonuses[randomBonus], transform.position, Quaternion.identity);
            gameObject.SetActive(false);
        }
    }
}
