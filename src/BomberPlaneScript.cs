/*
 * The Goliath's bomber plane. In the first phase StartBombing flies it up out of its hiding place,
 * then it crosses the screen from side to side dropping its layers of bombs for the bombing time,
 * flies back down, hides and calls back. In the second phase StartShooting shows its hp bar and
 * fires at the dragon; from then on the dragon's bullets take its health, and when none is left
 * it raises Death and is destroyed.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Runs the bomber plane's two boss phases. In the bombing phase, StartBombing flies the plane up a
/// curved path. It then sways endlessly between two bombing points while a coroutine drops layers
/// of bombs. When the bombing time is over, the sway is killed and the plane flies down,
/// deactivates itself and calls the stored callback. In the shooting phase, StartShooting shows the
/// hp bar and fires at the dragon on a cooldown. Bullet hits only count while _isShooting is set,
/// so hits during bombing are ignored.
/// </summary>
public class BomberPlaneScript : MonoBehaviour
{
    public IronBossHpBar hpBar;
    public float health = 30f;

    [Header("Bombing")]
    public Transform flyUpPoint;
    public Transform flyDownPoint;
    public BombingSettingsWithSpeed bombingSettings;

    [Header("Shooting")]
    public Transform firePoint;
    public GameObject bulletPrefab;
    public float bulletPower = 500f;
    public float shotCooldown = 1f;

    public AudioClip flySound;
    public AudioClip shotSound;
    public AudioClip deathSound;
    public MixerGroupAttributeClass mixerGroup;

    public event Action Death;

    /// <summary>
    /// Invoked after the plane is deactivated, so the callback sees the plane already hidden.
    /// </summary>
    private Action _callBackAfterFlyDown;
    private Tweener _moving;
    private bool _isShooting;

    public void StartBombing(Action callback)
    {
        _callBackAfterFlyDown = callback;
        gameObject.SetActive(true);
        PlaySound(flySound);

        var path = new Vector3[]
        {
            CountNewPositionWithSameZ(flyUpPoint),
            CountNewPositionWithSameZ(bombingSettings.positionPoints[1])
        };
        // Speed-based, so flyUpSpeed is units per second and the flight time grows with path
        // length.
        transform.DOPath(path, bombingSettings.flyUpSpeed, PathType.CatmullRom).SetSpeedBased().SetEase(Ease.InSine).OnComplete(OnFlyUpFinished);
    }

    void OnFlyUpFinished()
    {
        // The plane starts at positionPoints[1], so the yoyo sways between points 1 and 0 with no
        // end until Bombing kills it.
        _moving = transform.DOMove(CountNewPositionWithSameZ(bombingSettings.positionPoints[0]), bombingSettings.flyBombingSpeed)
            .SetSpeedBased()
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Yoyo);
        StartCoroutine(Bombing());
    }

    IEnumerator Bombing()
    {
        var layerIndex = 0;
        var bombingEndTime = Time.time + bombingSettings.bombingTime;
        // The time is checked only before each layer. With bombingTime 3 and a cooldown of 1,
        // layers drop at about 0, 1 and 2 seconds, and the run ends near 3.
        while (Time.time < bombingEndTime)
        {
            MakeLayer(bombingSettings.layers[layerIndex]);
            // Layers cycle round-robin: with 3 layers the order is 0, 1, 2, 0, and so on.
            layerIndex = (layerIndex + 1) % bombingSettings.layers.Length;
            yield return new WaitForSeconds(bombingSettings.LayerBombCooldown);
        }

        // Without this kill, the endless yoyo would keep moving the transform against the fly-down
        // path.
        _moving.Kill();
        FlyDown();
    }

    void MakeLayer(BombsLayer layer)
    {
        for (int i = 0; i < layer.objectsInLayer.Length; i++)
        {
            // Index i picks both the prefab and the spawner, so each layer must not be longer than
            // bombSpawners.
            if (layer.objectsInLayer[i] != null)
                MakeBomb(layer.objectsInLayer[i], bombingSettings.bombSpawners[i]);
        }
    }

    void MakeBomb(GameObject prefab, Transform spawner)
    {
        var bomb = Instantiate(prefab, spawner.position, prefab.transform.rotation);
        // A viewport y of -1 lies one screen height below the bottom edge, so each bomb falls
        // fully off-screen.
        var destPointY = Camera.main.ViewportToWorldPoint(new Vector2(0, -1)).y;
        bomb.transform.DOMoveY(destPointY, bombingSettings.BombSpeed).SetSpeedBased().SetEase(Ease.Linear);
        if (bomb.CompareTag("AbilityPickup") && bomb.GetComponent<ShieldPickUp>())
            bomb.GetComponent<ShieldPickUp>().isResetable = false;
        if (bomb.GetComponent<Box>())
            bomb.transform.localScale *= 2f;
        Destroy(bomb, 5f);
    }

    void FlyDown()
    {
        PlaySound(flySound);
        var path = new Vector3[]
        {
            CountNewPositionWithSameZ(flyUpPoint),
            CountNewPositionWithSameZ(flyDownPoint)
        };
        // Uses flyUpSpeed as well, so the flights up and down share one speed.
        transform.DOPath(path, bombingSettings.flyUpSpeed, PathType.CatmullRom).SetSpeedBased().SetEase(Ease.InSine).OnComplete(OnFlyDownFinished);
    }

    void OnFlyDownFinished()
    {
        gameObject.SetActive(false);
        if (_callBackAfterFlyDown != null)
            _callBackAfterFlyDown();
    }

    public void StartShooting()
    {
        _isShooting = true;
        hpBar.InitiateHpBar(health);
        hpBar.gameObject.SetActive(true);
        StartCoroutine(Shooting());
    }

    IEnumerator Shooting()
    {
        while (true)
        {
            // The wait comes first, so the first shot is fired one shotCooldown after shooting
            // starts.
            yield return new WaitForSeconds(shotCooldown);
            Shoot();
        }
    }

    void Shoot()
    {
        PlaySound(shotSound);
        var bullet = Instantiate(bulletPrefab, firePoint.position, Quaternion.identity);
        var direction = (Character.Instance.transform.position - firePoint.position).normalized;
        // The direction is normalized, so the pushing force is bulletPower whatever the dragon's
        // distance.
        bullet.GetComponent<Rigidbody2D>().AddForce(direction * bulletPower);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bullet"))
            ChangeHealth(other.GetComponent<BulletBall>().damage);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Bullet"))
            ChangeHealth(other.gameObject.GetComponent<BulletBall>().damage);
    }

    void ChangeHealth(float damage)
    {
        // During bombing _isShooting is false, so hits take no health then.
        if (!_isShooting)
            return;

        health -= damage;
        hpBar.ChangeHpBarWithCurrentHp(health);

        if (health <= 0)
        {
            // Cleared before Destroy, which only takes effect at the end of the frame. This way
            // further hits in the same frame cannot raise Death again.
            _isShooting = false;
            StopAllCoroutines();
            hpBar.gameObject.SetActive(false);
            PlaySound(deathSound);
            if (Death != null)
                Death();
            Destroy(gameObject);
        }
    }

    void PlaySound(AudioClip sound)
    {
        TTPlayClipAtPoint.playClipAtPoint(sound, transform.position, mixerGroup.mixerGroup, randomPitch: true);
    }

    public Vector3 CountNewPositionWithSameZ(Transform newPosTransform)
    {
        // Keeps the plane's own z and takes only x and y from the target.
        return new Vector3(newPosTransform.position.x, newPosTransform.position.y, transform.position.z);
    }
}
