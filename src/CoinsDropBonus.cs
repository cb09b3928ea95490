/*
 * Every time this object is enabled, it makes one coin per entry in flyingObjectsForCoins. Each
 * coin is parented to that transform and placed at its origin, so it moves with the object.
 */
using UnityEngine;

public class CoinsDropBonus : MonoBehaviour
{
    public Transform[] flyingObjectsForCoins;

    public GameObject coinPrefab;
   
    void Start()
    {
    }

    void Update()
    {

    }

    void OnEnable() {
        MakeCoins();
    }

    void OnDisable()
    {

    }

    void MakeCoins() {
        for (int i = 0; i < flyingObjectsForCoins.Length; i++)
        {
            MakeCoin(flyingObjectsForCoins[i]);
        }
    }

    void MakeCoin(Transform targetPoint) {
        // Without a prefab, every point is skipped and no coin is made.
        if (!coinPrefab)
            return;

        GameObject coin = Instantiate(coinPrefab);

        coin.transform.SetParent(targetPoint);
        // Zeroing the local position after SetParent puts the coin exactly on the target point.
        coin.transform.localPosition = Vector3.zero;
    }
}
