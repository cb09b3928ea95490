/*
 * After each enable, pulls the object toward Character.Instance once per physics step for flyTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class MagnitToCharacter : MonoBehaviour
{
    public float flyTime = 8f;

    void OnEnable()
    {
        StartCoroutine(Magnit());
    }

    IEnumerator Magnit()
    {
        float counter = 0;
        while (counter < flyTime)
        {
            // Each step lerps from the current position by counter / flyTime, closing that share
            // of the remaining gap. For example, at 4 of 8 seconds it closes half.
            transform.position = Vector3.Lerp(transform.position, Character.Instance.transform.position, counter / flyTime);
            yield return new WaitForFixedUpdate();
            counter += Time.fixedDeltaTime;
        }
    }

}
