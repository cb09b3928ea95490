/*
 * Drives the boss's Animator through its phases and pairs each animation with a sound from
 * IronBossSounds. The integer "state" parameter steps through 1, 2 and 3 as the boss moves from
 * its entrance to the first and second explosions. Each explode method returns a clip length that
 * a caller can wait on before starting the next phase.
 */
using UnityEngine;

public class IronBossAnimationController: MonoBehaviour {

	public AnimationClip firstPhaseExplode;
    public AnimationClip secondPhaseExplode;
    public AnimationClip firstToSecondPhaseExplode;
    public AnimationClip thirdPhaseExplode;

    private Animator _animator;
    public IronBossSounds ironBossSounds;

    /// <summary>
    /// Parameter hashes are computed once per instance, so later calls skip the string lookup.
    /// </summary>
    int _from0stTo1st = Animator.StringToHash("From0stTo1st");
    int _1stShoot = Animator.StringToHash("1stShoot");
    int _1stExplode = Animator.StringToHash("1stExplode");

    int _2stExplode = Animator.StringToHash("2stExplode");

    int _3stExplode = Animator.StringToHash("3stExplode");

    int _3stDash = Animator.StringToHash("3stDash");

    int _state = Animator.StringToHash("state");
    int _damage = Animator.StringToHash("Damage");

	void OnEnable() {
		// _animator is fetched only here, so the object must have been enabled before any Play
		// method is called.
		_animator = GetComponent<Animator> ();
	}

    public void PlayFromZeroStateToFirstState() {
        _animator.SetTrigger(_from0stTo1st);
        _animator.SetInteger(_state, 1);
    }

    public void PlayShootFirstState() {
        _animator.SetTrigger(_1stShoot);
        ironBossSounds.PlayThrowSound();
    }

    public float PlayExplodeFirstState() {
        _animator.SetTrigger(_1stExplode);
        _animator.SetInteger(_state, 2);
        ironBossSounds.PlayExplode(firstPhaseExplode.length);
        return firstPhaseExplode.length;
    }

    /// <summary>
    /// Returns the two clip lengths summed, for example 1.5 s + 0.5 s = 2 s, and the explode sound
    /// is given that same duration.
    /// </summary>
    public float PlayExplodeSecondState() {
        _animator.SetTrigger(_2stExplode);
        _animator.SetInteger(_state, 3);
        ironBossSounds.PlayExplode(secondPhaseExplode.length + firstToSecondPhaseExplode.length);
        return secondPhaseExplode.length + firstToSecondPhaseExplode.length;
    }

    public void PlayStartDashThirdPhase() {
        _animator.SetBool(_3stDash, true);
    }

    public void PlayStoptDashThirdPhase() {
        _animator.SetBool(_3stDash, false);
    }

    /// <summary>
    /// Unlike the earlier explode methods, this one leaves "state" unchanged.
    /// </summary>
    public float PlayExplodeThirdState() {
        _animator.SetTrigger(_3stExplode);
        ironBossSounds.PlayExplode(thirdPhaseExplode.length);
        return thirdPhaseExplode.length;
    }

    public void PlayDamage() {
        _animator.SetTrigger(_damage);
        ironBossSounds.PlayDamagedSound();
    }
}
