/*
 * Brings the coin counter on screen while coins are being collected and hides it after a quiet
 * period. A coin-collected or bonus-start event either starts a countdown coroutine and shows the
 * counter, or, if one is already running, resets the countdown to waitTime.
 */
using System.Collections;
using UnityEngine;

public class CoinCounterAnimationController : MonoBehaviour
{
    public float waitTime = 2.0f;
    public float delta = 0.1f;

    private int _instaOffScreenHash = Animator.StringToHash("InstaOffScreen");
    private int _isOnScreenBoolHash = Animator.StringToHash("IsOnScreen");
    private int _coinCollectedHash = Animator.StringToHash("CoinCollected");

    private float _timeCounter;

    private Animator _animator;
    private IEnumerator _counter;

    void OnEnable()
    {
        _animator = GetComponent<Animator>();
        // Coroutines stop when the object is deactivated, and a leftover reference would otherwise
        // block every later start.
        _counter = null;
        // Removing before adding keeps exactly one subscription even if OnEnable runs twice.
        Collectable.OnCoinCollected -= CollectableOnCoinCollected;
        Collectable.OnCoinCollected += CollectableOnCoinCollected;
        BonusMove.BonusStartMove -= CollectableOnCoinCollected;
        BonusMove.BonusStartMove += CollectableOnCoinCollected;
    }
    
    void OnDisable()
    {
        Collectable.OnCoinCollected -= CollectableOnCoinCollected;
        BonusMove.BonusStartMove -= CollectableOnCoinCollected;
    }

    void CollectableOnCoinCollected()
    {
        if (_counter == null)
        {
            GoOnScreen(true);
            _counter = Counter();
            StartCoroutine(_counter);
        }
        else
            _timeCounter = waitTime;
    }

    IEnumerator Counter()
    {
        _timeCounter = waitTime;
        // The countdown drops in delta steps, so the counter hides roughly waitTime after the last
        // event, about 2 s by default.
        while (_timeCounter >= 0)
        {
            yield return new WaitForSeconds(delta);
            _timeCounter -= delta;
        }

        GoOnScreen(false);
        _counter = null;
    }

    void GoOnScreen(bool isOnScreen)
    {
        if (isOnScreen)
            _animator.SetTrigger(_coinCollectedHash);

        _animator.SetBool(_isOnScreenBoolHash, isOnScreen);
    }
}
