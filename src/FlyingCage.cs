/*
 * Destroys this cage object when the mountain view is opened, but only while the component is
 * enabled and subscribed.
 */
using UnityEngine;

public class FlyingCage : MonoBehaviour
{
    void OnEnable()
    {
        MainMenuBehavior.OnMountainOpened -= DestroyIfWentOutOfLevelSelector;
        MainMenuBehavior.OnMountainOpened += DestroyIfWentOutOfLevelSelector;
    }

    void OnDisable()
    {
        MainMenuBehavior.OnMountainOpened -= DestroyIfWentOutOfLevelSelector;
    }

    void DestroyIfWentOutOfLevelSelector()
    {
        Destroy(gameObject);
    }
}
