/*
 * Moves an enemy body through a fixed list of points by successive DOTween jumps, starting when a
 * TriggerObject fires. The trigger activates the body and calls Jump. Each finished jump waits
 * jumpCoolDown seconds and then jumps to the next point, and _index ends the chain after the last
 * point. When the body's MonkeyBehaviour raises OnObjectPicked, the pending coroutines and the
 * tween are killed, which halts the sequence. Each jump plays a 3D sound and fires the jump_start
 * animator trigger, then jump_middle after half of jumpTime.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class JumpingEnemy : MonoBehaviour
{
    public TriggerObject triggerObject;
    public Transform[] pathPoints;
    public Transform enemyBody;
    public float jumpHeight;
    public Animator animator;

    int _index;
    MonkeyBehaviour _enemyScript;

    public AudioAttributeClass jumpSound;
    public MixerGroupAttributeClass mixerGroup;

    public float jumpTime = 0.7f;
    public float jumpCoolDown = 1f;

    private void OnEnable()
    {
        triggerObject.OnTriggered += TriggerObject_OnTriggered;
        // enemyBody must carry a MonkeyBehaviour; OnDisable unsubscribes through this cached
        // reference.
        _enemyScript = enemyBody.GetComponent<MonkeyBehaviour>();
        _enemyScript.OnObjectPicked += EnemyScript_OnDeath;
    }

    void OnDisable()
    {
        triggerObject.OnTriggered -= TriggerObject_OnTriggered;
        _enemyScript.OnObjectPicked -= EnemyScript_OnDeath;
    }

    private void TriggerObject_OnTriggered()
    {
        enemyBody.gameObject.SetActive(true);
        Jump();
    }

    private void JumpWait()
    {
        StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(jumpCoolDown);

        Jump();
    }

    private void Jump()
    {
        // An _index equal to the length means every point has been visited, so the chain stops
        // there.
        if (_index == pathPoints.Length)
        {
            return;
        }

        PlayJumpSound();

        // SetSpeedBased makes DOTween read jumpTime as units per second rather than as a duration.
        // The OnComplete callback chains the cooldown and then the next jump.
        enemyBody.DOJump(pathPoints[_index].position, jumpHeight, 1, jumpTime).SetSpeedBased().OnComplete(() =>
        {
            JumpWait();
        });

        StartCoroutine(JumpAnimations());

        // The index is advanced immediately, so the chained Jump targets the following point.
        _index++;
    }

    private IEnumerator JumpAnimations()
    {
        animator.SetTrigger("jump_start");
        yield return new WaitForSeconds(jumpTime / 2);
        animator.SetTrigger("jump_middle");
    }

    private void EnemyScript_OnDeath(ComboBonusElement obj)
    {
        // Stops any pending cooldown or animation coroutine, and kills the body's tween so its
        // OnComplete cannot chain another jump.
        StopAllCoroutines();
        enemyBody.DOKill();
    }

    void PlayJumpSound()
    {
        AudioSource source = TTPlayClipAtPoint.playClipAtPoint(jumpSound.clip, transform.position, mixerGroup.mixerGroup);
        // Configures the sound as fully 3D: linear falloff to 100 units and no doppler shift.
        source.rolloffMode = AudioRolloffMode.Linear;
        source.maxDistance = 100f;
        source.spatialBlend = 1;
        source.dopplerLevel = 0f;
    }
}
