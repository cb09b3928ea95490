/*
 * Runs the level-end sequence in two stages. When the camera-stop trigger fires, the camera halts,
 * the character stops and is unparented, then it is tweened toward the target. When the player
 * enters this trigger, a pickup sound plays and the player is snapped onto the target. Then the
 * entry and happy-animation events are raised, the next level is unlocked and this object is
 * deactivated. Last, collectable progress is saved and the landing UnityEvent is invoked.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class LevelEndTriggerAnimation : MonoBehaviour
{
    public static event Action LevelEndHappyAnimationTriggered;

    public static event Action<Vector3> OnLevelEndEntered;

    public UnityEvent onPedestalLanding;
    public Transform target;
    public TriggerObject cameraStopTrigger;
    public CollectablesManagerForLevelEnd collectablesManagerForLevelEnd;
    public AudioAttributeClass pickupSound;
    public MixerGroupAttributeClass soundMixerGroup;

    public float duration = 2f;
    public Vector2 cameraOffset = new Vector2(0.1f, 0.5f);

    void OnEnable()
    {
        cameraStopTrigger.OnTriggered += CameraStopTrigger_OnTriggered;
    }

    void OnDisable()
    {
        cameraStopTrigger.OnTriggered -= CameraStopTrigger_OnTriggered;
    }

    public void CameraStopTrigger_OnTriggered()
    {
        FindObjectOfType<LevelCamera>().CurrentCameraSpeed = 0;
        Character.StopMove();
        Character.Instance.transform.SetParent(null);
        // SetSpeedBased makes 20 a speed in units per second rather than a duration.
        Character.Instance.transform.DOMove(target.position, 20).SetSpeedBased();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            SetPlayerLanding(other.gameObject);

            if (OnLevelEndEntered != null)
            {
                OnLevelEndEntered(other.transform.position);
            }
            SendLevelEndHappyAnimationTriggered();
            UnlockLevel(0);
            // Deactivating this object stops its trigger callbacks, so a later Player entry does
            // not repeat the sequence.
            gameObject.SetActive(false);
            collectablesManagerForLevelEnd.SaveProgressForEnrollmentInLevelSelector();
            if (onPedestalLanding != null)
            {
                onPedestalLanding.Invoke();
            }
        }
    }

    public void SetPlayerLanding(GameObject player)
    {
        TTPlayClipAtPoint.playClipAtPoint(pickupSound.clip, this.transform.position,
            soundMixerGroup.mixerGroup, true, true);
        Character.StopMove();
        player.transform.SetParent( null );
        player.transform.position = target.position;
        // Resets the animation child's local offset so the visual sits exactly on the target.
        Character.Instance.animationController.transform.localPosition = Vector3.zero;
    }

    public void SendLevelEndHappyAnimationTriggered()
    {
        if (LevelEndHappyAnimationTriggered != null)
        {
            LevelEndHappyAnimationTriggered();
        }
    }

    public void UnlockLevel(int stars)
    {
        // Matches the scene name against "level_A" + chapter + "." + level and unlocks the
        // following level. For example, level_A2.3 matches i = 1, j = 3 and unlocks chapter 2,
        // level 4. j stops before levels[i], so that level number never matches, and break exits
        // only the inner loop.
        string currentSceneName = SceneManager.GetActiveScene().name;
        int chapter = 0;
        int level = 0;
        for (int i = 0; i < ChaptersManager.chapters; i++)
        {
            for (int j = 1; j < LevelsManager.Instance.levels[i]; j++)
            {
                if (currentSceneName == ("level_A" + (i + 1).ToString() + "." + j.ToString()))
                {
                    chapter = i + 1;
                    level = j+1;
                    LevelsManager.Instance.UnlockLevel(chapter, level, stars);
                    break;
                }
            }
        }
    }
}
