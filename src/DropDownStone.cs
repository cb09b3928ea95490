/*
 * Spawns a random prefab from the list at this object's position at a fixed interval, pushing each
 * one along this object's up axis. Firing starts when the linked trigger fires, or in Start when
 * there is no trigger or its object is inactive. The sprite renderer is hidden at start, so the
 * spawner itself is not visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

 
public class DropDownStone : MonoBehaviour
{
    public List<GameObject> shotPrefabs;
    public float BulletSpeed = 300f;
    public float shotTimeInterval = 2;
    
    private GameObject bullet;
    private AudioSource audioSource;

    public TriggerObject triggerObject;

    void OnEnable()
    {
        if (triggerObject)
            triggerObject.OnTriggered += TriggerObject_OnTriggered;
    }

    void OnDisable()
    {
        if (triggerObject)
            triggerObject.OnTriggered -= TriggerObject_OnTriggered;
    }

    void TriggerObject_OnTriggered()
    {
        StartCoroutine(Shooting());
    }

    void Start()
    {
        if( !(triggerObject && triggerObject.gameObject.activeInHierarchy) )
        {
            StartCoroutine(Shooting());
        }

        audioSource = GetComponent<AudioSource>();
        
        if(GetComponent<SpriteRenderer>() != null)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    IEnumerator Shooting()
    {
        for(; ; )
        {
		    // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
		    // Count - 1; an empty list throws here.
		    bullet = Instantiate<GameObject>(shotPrefabs[Random.Range(0,shotPrefabs.Count)], 
                    gameObject.transform.position, 
                    Quaternion.Euler(new Vector3(0,0,0))
                    );
		    bullet.GetComponent<Rigidbody2D>().AddForce(gameObject.transform.up * BulletSpeed);
            yield return new WaitForSeconds(shotTimeInterval);
        }
    }
}
