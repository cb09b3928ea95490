/*
 * Expanding ring attack fired by the booster button: Activate starts RingOfFire, plays a sound and
 * logs an analytics event with the scene name. Each frame the ring grows, scales itself and acts
 * on on-screen colliders in range: monkeys take damage, bullets, boxes and spike wood are
 * destroyed, and ring triggers fire. At the end it resets its scale and hides the visual.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class RingOfFireShooter : RingShootingAbilitiesBase
{
    public int damage = 3;
    
    public float maxRadius;
    public float time;
    
    private SpriteRenderer _sprite;
    public GameObject visualization;

    public AudioAttributeClass abilitySound;
    public MixerGroupAttributeClass mixerGroup;

    protected override void OnEnable()
    {
        base.OnEnable();
        _sprite = GetComponent<SpriteRenderer>();

        RingOfFireBooster.ButtonClick += RingOfFireBoosterOnButtonClick;
    }

    private void OnDisable()
    {
        RingOfFireBooster.ButtonClick -= RingOfFireBoosterOnButtonClick;
    }

    private void RingOfFireBoosterOnButtonClick()
    {
        Activate();
    }

    public void Activate()
    {
        StartCoroutine(RingOfFire());
        PlaySound();

        Amplitude.Instance.logEvent("BUsefire(" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ")");
    }

    private IEnumerator RingOfFire()
    {
        float curRadius = 0.1f;
        float timer = 0f;

        List<GameObject> damagedObjects = new List<GameObject>();

        visualization.SetActive(true);

        // A maxRadius of 0.1 or less skips the loop entirely.
        while (curRadius < maxRadius)
        {
            // Scale is half the radius, so a radius of 2 gives a scale of 1.
            transform.localScale = new Vector3(curRadius/2,curRadius/2,1);


            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, curRadius);


            for (int i = 0; i < colliders.Length; i++)
            {

                // Only monkeys are added to damagedObjects, so a TriggerOnRingOfFire object still
                // in range is triggered again on later frames. The first matching component wins.
                if (!damagedObjects.Contains(colliders[i].gameObject) && IsDamagingObjectOnScreen(colliders[i]))
                {

                    if (colliders[i].GetComponent<MonkeyBehaviour>())
                    {
                        colliders[i].GetComponent<MonkeyBehaviour>().ChangeHealthFromRingOfFireShot(damage);
                        damagedObjects.Add(colliders[i].gameObject);
                    }

                    else if (colliders[i].GetComponent<MonkeyThatSitsOnTower>())
                    {
                        colliders[i].GetComponent<MonkeyThatSitsOnTower>().ChangeHealth(damage);
                        damagedObjects.Add(colliders[i].gameObject);
                    }

                    else if (colliders[i].GetComponent<BulletBehaviour>())
                    {
                        Destroy(colliders[i].gameObject);
                    }
                    else if (colliders[i].GetComponent<Box>())
                    {
                        colliders[i].GetComponent<Box>().DestroyMe();
                    }

                    else if(colliders[i].GetComponent<SpikeWood>())
                    {
                        colliders[i].GetComponent<SpikeWood>().DestroyMe();
                    }
                    else if(colliders[i].GetComponent<TriggerOnRingOfFire>())
                    {
                        colliders[i].GetComponent<TriggerOnRingOfFire>().TringgerOnRing();
                    }
                }
            }


            timer += Time.deltaTime;
            // The Lerp factor grows with elapsed time and clamps at 1, so the radius reaches
            // maxRadius once timer reaches time. With time 1, maxRadius 4 and 60 frames per
            // second, the first step gives about 0.1 + 3.9 × 0.0167 ≈ 0.165.
            curRadius = Mathf.Lerp(curRadius, maxRadius, timer / time);
            yield return new WaitForEndOfFrame();
        }

        transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        visualization.SetActive(false);
    }

    private void PlaySound()
    {
        var audioPlayer =TTPlayClipAtPoint.playClipAtPoint(abilitySound.clip, transform.position, mixerGroup.mixerGroup, true, true);
        // The sound is parented to the ring so that it follows the ring.
        audioPlayer.transform.SetParent(transform);
    }
}
