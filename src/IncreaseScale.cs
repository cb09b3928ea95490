/*
 * Eases the linked object's scale toward (1, 1, 1) every frame, and destroys this object when it
 * collides with an object named Pers.
 */
using UnityEngine;

public class IncreaseScale : MonoBehaviour
{
    public GameObject go;
    Vector3 scale;
    Vector3 newscale;
    float timer = 10;

    void Start ()
    {
        scale = new Vector3(go.transform.localScale.x, go.transform.localScale.y, go.transform.localScale.z);
        newscale = new Vector3(1, 1, 1);
    }

    void Update ()
    {
        // Each frame moves the scale a deltaTime fraction of the remaining gap, so it nears 1 ever
        // more slowly.
        go.transform.localScale = Vector3.Lerp(go.transform.localScale, newscale, Time.deltaTime);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if( other.gameObject.name == "Pers")
        {
            Destroy(gameObject);
        }
    }
}
