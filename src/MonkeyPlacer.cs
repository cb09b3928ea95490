/*
 * A boss-fight monkey that glides to the first path point and then loops over the rest, taking
 * hits from the player through damageListener and showing its health on a bar. When the hits use
 * up its hp it stops, plays "die" and raises Died, and half a second later launches its fireball
 * toward the nearest fireball point. The fireball's trigger raises the static FireBallEatten and
 * destroys the monkey. The segment-adder trigger raises the static MonkeyEaten and plays "out".
 * SetFireBallPoints must be called before the monkey dies, because MoveFireball reads those
 * points.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Vector2 = UnityEngine.Vector2;

public class MonkeyPlacer : MonoBehaviour
{
    public event Action Died;
    public static event Action FireBallEatten;
    public static event Action MonkeyEaten;
    public Animator animator;
    public float hp = 20;
    public float damageTakenFromPlayer = 1;
    private float _maxHp;
    public TriggerObject damageListener;
    public SnakeBossBallDamager fireBall;
    public GameObject canvas;
    public Image healthBar;
    [HideInInspector]
    public Vector3[] pathPoints;
    [HideInInspector]
    public Vector3[] fireballPoints;
    public float movementSpeed = 50;
    public float fireballMovementSpeed = 100;
    public TriggerObject snakeSegmentAdderListener;

    private Tweener _goToPoint;
    private int _index;
    private Tweener _fireballMovement;

    private void OnEnable()
    {
        // The maximum is captured from the current hp on each enable, and the health bar fill is
        // the ratio to it.
        _maxHp = hp;
        damageListener.OnTriggered += DamageListenerOnTriggered;
        // The health bar and damage listener stay hidden, and the fireball collider stays off,
        // until the monkey reaches its first point or is shot down.
        SetHealthObjectActive(false);
        fireBall.EnableScript(false);
        fireBall.OnTriggered += FireballEatten;
        snakeSegmentAdderListener.OnTriggered += SnakeSegmentAdderListenerOnTriggered;
    }

    private void OnDisable()
    {
        damageListener.OnTriggered -= DamageListenerOnTriggered;
        fireBall.OnTriggered -= FireballEatten;
        snakeSegmentAdderListener.OnTriggered -= SnakeSegmentAdderListenerOnTriggered;
    }

    private void DamageListenerOnTriggered()
    {
        // The comparison is strict: with hp 20 and 1 damage per hit, hits 1 to 19 leave 19 down to
        // 1, and the 20th hit dies without the bar ever reaching zero.
        if (hp > damageTakenFromPlayer)
        {
            hp -= damageTakenFromPlayer;
            healthBar.fillAmount = hp / _maxHp;
            animator.SetTrigger("damage");
        }
        else
        {
            StopPointMove();
            SetHealthObjectActive(false);
            animator.SetTrigger("die");
            // Called by name, so the delay lets the "die" animation start before the fireball
            // moves.
            Invoke("MoveFireball", 0.5f);
            if (Died != null)
            {
                Died();
            }
            // Removing the adder listener means a dead monkey can no longer be eaten.
            Destroy(snakeSegmentAdderListener.gameObject);
        }
    }

    private void SetHealthObjectActive(bool isActive)
    {
        canvas.SetActive(isActive);
        damageListener.gameObject.SetActive(isActive);
    }

    public void SetPathPoints(Transform[] points)
    {
        pathPoints = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            pathPoints[i] = points[i].position;
        }

        // The entry move takes a fixed 0.7 seconds, unlike the speed-based loop.
        transform.DOMove(pathPoints[0], 0.7f).SetEase(Ease.Linear).OnComplete(OnAppear);
    }

    private void OnAppear()
    {
        SetHealthObjectActive(true);
        // _index moves from 0 to 1, so the loop's first target is pathPoints[1]; with a single
        // point it wraps straight back to 0.
        _index++;
        GoToNextPoint();
    }

    private void GoToNextPoint()
    {
        if (_index == pathPoints.Length)
        {
            _index = 0;
        }

        StopPointMove();
        
        // SetSpeedBased makes movementSpeed a speed in units per second, and OnComplete chains
        // each leg into the next, so the path repeats endlessly.
        _goToPoint = transform.DOMove(pathPoints[_index], movementSpeed)
            .SetEase(Ease.Linear).SetSpeedBased().OnComplete(GoToNextPoint);
        
        _index++;
    }

    private void StopPointMove()
    {
        if(_goToPoint != null && _goToPoint.IsPlaying())
            _goToPoint.Kill();
    }

    public void SetFireBallPoints(Transform[] points)
    {
        fireballPoints = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            fireballPoints[i] = points[i].position;
        }
    }

    
    private void MoveFireball()
    {
        fireBall.EnableScript(true);
        // The target is the fireballPoint nearest to the fireball's current position, reached at
        // fireballMovementSpeed units per second.
        _fireballMovement = fireBall.transform.DOMove(fireballPoints[ClosestFireballPointIndex()], fireballMovementSpeed)
            .SetEase(Ease.Linear).SetSpeedBased();
    }

    private int ClosestFireballPointIndex()
    {
        int closestDistanceIndex = 0;
        var minDistance = float.MaxValue;
        for (int i = 0; i < fireballPoints.Length; i++)
        {
                // Vector2.Distance ignores z, and the strict comparison keeps the first index on
                // ties.
                var distance = Vector2.Distance(fireBall.transform.position, fireballPoints[i]);
            if (minDistance > distance)
            {
                minDistance = distance;
                closestDistanceIndex = i;
            }
        }

        return closestDistanceIndex;
    }
    
    private void FireballEatten()
    {
        // Unsubscribes before raising the event, so a second trigger cannot raise it again.
        fireBall.OnTriggered -= FireballEatten;
        if (FireBallEatten != null)
        {
            FireBallEatten();
        }

        Object.Destroy(gameObject);
    }

    private void SnakeSegmentAdderListenerOnTriggered()
    {
        // One-shot: after being eaten the monkey hides its health UI and leaves through the "out"
        // animation.
        snakeSegmentAdderListener.OnTriggered -= SnakeSegmentAdderListenerOnTriggered;
        SetHealthObjectActive(false);
         if (MonkeyEaten != null)
        {
            MonkeyEaten();
        }

        animator.SetTrigger("out");
    }
}
