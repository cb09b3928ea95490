/*
 * Missile barrage. Launch is a coroutine, started by a caller with StartCoroutine, that loops
 * until stopped. Each round spawns a missile at a random point, then one 5 to 30 units to its left
 * and one 5 to 30 units to its right, with pauses of up to one second between them and 2 to 4
 * seconds between rounds.
 */
using UnityEngine;
using System.Collections;

public class LandMissalesBehav : MonoBehaviour {

    public GameObject misseles;
    Transform target;
    public Transform[] points = new Transform[5];
	void Start () {

	}

    void Update () {
	}

    void CreateMisseles(Vector2 pos ) {
       GameObject go = Instantiate(misseles);
        go.transform.position = pos; 
    }

    public IEnumerator Launch() {
        while (true)
        {
            // The integer Random.Range(0, 5) yields 0 to 4, so the first five entries of points
            // must be assigned.
            target = points[Random.Range(0, 5)];
            CreateMisseles(target.position);
            yield return new WaitForSeconds(Random.Range(0f, 1f));
            Vector2 leftPosition = new Vector2(target.position.x - Random.Range(5f, 30f), target.position.y);
            CreateMisseles(leftPosition);
            yield return new WaitForSeconds(Random.Range(0f, 1f));
            Vector2 rightPosition = new Vector2(target.position.x + Random.Range(5f, 30f), target.position.y);
            CreateMisseles(rightPosition);
            yield return new WaitForSeconds(Random.Range(2f, 4f));
        }
    }
}
