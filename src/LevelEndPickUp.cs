/*
 * Turns on reward objects at the end of a level, driven by static events from the end animation
 * and the mission panel. Subscriptions are added on enable and removed on disable. The shield
 * handler serves two events that share its signature.
 */
using UnityEngine;

public class LevelEndPickUp : MonoBehaviour
{
    public GameObject saveAllObject;
    public GameObject badSaveAllObject;
    public GameObject killAllObject;
    public GameObject shieldObject;

    void OnEnable()
    {
        LevelEndAnimationEvents.OnSaveAllCompleted += EnableSaveAll;
        LevelEndAnimationEvents.OnKillAllCompleted += EnableKillAll;
        LevelEndAnimationEvents.OnShieldCompleted += EnableShield;

        GameMissionPanelUI.OnBadSaveAllCallback += EnableBadSaveAll;
        GameMissionPanelUI.OnBadShieldCallback += EnableShield;
    }

    void OnDisable()
    {
        LevelEndAnimationEvents.OnSaveAllCompleted -= EnableSaveAll;
        LevelEndAnimationEvents.OnKillAllCompleted -= EnableKillAll;
        LevelEndAnimationEvents.OnShieldCompleted -= EnableShield;

        GameMissionPanelUI.OnBadSaveAllCallback -= EnableBadSaveAll;
        GameMissionPanelUI.OnBadShieldCallback -= EnableShield;
    }

    void EnableSaveAll()
    {
        saveAllObject.SetActive(true);
    }

    void EnableBadSaveAll(bool bad, bool value)
    {
        // Only the first flag is read: the object is shown when bad is false and hidden when it is
        // true.
        badSaveAllObject.SetActive(!bad);
    }

    void EnableKillAll()
    {
        killAllObject.SetActive(true);
    }

    void EnableShield(bool isGood, bool value)
    {
        shieldObject.SetActive(true);
        Animator animator = shieldObject.GetComponent<Animator>();
        if(animator != null)
        {
            // Picks one of two animator states by isGood; the second flag is not used, and without
            // an Animator only the activation happens.
            animator.Play(isGood ? "Unbrecable" : "Unbrecable_bad");
        }
        
    }
}
