/*
 * Ice ring ability. A RingOfIceBooster ButtonClick calls Activate, which starts a ring growing
 * from radius 0.1 toward maxRadius, plays the blast sound and logs an analytics event named after
 * the active scene. Each frame the ring freezes on-screen MonkeyBehaviour or MonkeyThatSitsOnTower
 * objects it overlaps. Each object is hit at most once per activation, and the frozen sound plays
 * at most once per activation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RingOfIceShooter : RingShootingAbilitiesBase
{
    public float maxRadius;
    public float time;
    public int damage = 3;
    private SpriteRenderer _sprite;
    public GameObject visualization;

     public AudioAttributeClass abilitySound;
     public AudioAttributeClass enemiesFrozenSound;
     public MixerGroupAttributeClass mixerGroup;

    private bool _isFrozenSoundPlayed;

	protected override void OnEnable ()
	{
        base.OnEnable();
        _sprite = GetComponent<SpriteRenderer>();

        RingOfIceBooster.ButtonClick += RingOfIceBoosterOnButtonClick;
	}

    private void OnDisable()
    {
        RingOfIceBooster.ButtonClick -= RingOfIceBoosterOnButtonClick;
    }

    private void RingOfIceBoosterOnButtonClick()
    {
        Activate();
    }

    public void Activate()
    {
        _isFrozenSoundPlayed = false;
        StartCoroutine(RingOfIce());

        PlayAbilityBlastSound();

        Amplitude.Instance.logEvent("BUseice(" + SceneManager.GetActiveScene().name + ")");
    }

    IEnumerator RingOfIce()
    {
        float curRadius = 0.1f;
        float timer = 0;
        // Objects already hit in this activation. The ring keeps overlapping them on later frames,
        // so listed objects are skipped.
        List<GameObject> damagedObjects =  new List<GameObject>();
        visualization.SetActive(true);

        while (curRadius < maxRadius)
        {
            // The visual scale is half the current radius. For example, a radius of 4 gives a
            // scale of 2.
            transform.localScale = new Vector3(curRadius / 2, curRadius / 2, 1f);

            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, curRadius);

            for (int i = 0; i < colliders.Length; i++)
            {
                // Objects outside the camera view plus a 5 percent margin are skipped.
                if (damagedObjects.Contains(colliders[i].gameObject) ||
                    !IsDamagingObjectOnScreen(colliders[i]))
                    continue;

                    if (colliders[i].GetComponent<MonkeyBehaviour>())
                    {
                        colliders[i].GetComponent<MonkeyBehaviour>().ChangeHealthFromRingOfIceShot(100);
                        damagedObjects.Add(colliders[i].gameObject);

                        PlayEnemiesFrozenSound();
                    }
                    else if (colliders[i].GetComponent<MonkeyThatSitsOnTower>())
                    {
                        colliders[i].GetComponent<MonkeyThatSitsOnTower>().TurnOnIcedState();
                        damagedObjects.Add(colliders[i].gameObject);
                        
                        PlayEnemiesFrozenSound();
                    }
            }

            timer += Time.deltaTime;
            // The lerp starts from the radius already reached, and its factor keeps growing, so
            // the ring speeds up. Once timer reaches time, the factor is 1 and the radius becomes
            // maxRadius, which ends the loop. If maxRadius is 0.1 or less, the loop never runs.
            curRadius = Mathf.Lerp(curRadius, maxRadius, timer / time);

            yield return new WaitForEndOfFrame();
        }

        transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        visualization.SetActive(false);
    }

    private void PlayAbilityBlastSound()
    {
        PlaySound(abilitySound.clip);
    }

    private void PlaySound(AudioClip clip)
    {
        AudioSource audioPlayer = TTPlayClipAtPoint.playClipAtPoint(clip, transform.position, mixerGroup.mixerGroup, true, true);
        audioPlayer.transform.SetParent(transform);
    }

    private void PlayEnemiesFrozenSound()
    {
        if (_isFrozenSoundPlayed) return;

        _isFrozenSoundPlayed = true;

        PlaySound(enemiesFrozenSound.clip);
    }
}
