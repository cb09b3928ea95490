/*
 * Fires the animator's "trigger" parameter each time a bonus reaches the coin counter, while the
 * object is enabled.
 */
using UnityEngine;

public class CoinCounterImageSizeUpANimationController : MonoBehaviour
{
	void OnEnable ()
    {
	    _animator = GetComponent<Animator>();
        // Removing before adding keeps exactly one subscription.
        BonusMove.BonusReachedCounter -= BonusMoveOnBonusReachedCounter;
        BonusMove.BonusReachedCounter += BonusMoveOnBonusReachedCounter;
    }

    void OnDisable()
    {
        BonusMove.BonusReachedCounter -= BonusMoveOnBonusReachedCounter;
    }

    void BonusMoveOnBonusReachedCounter()
    {
        _animator.SetTrigger("trigger");
    }

    private Animator _animator;
}
