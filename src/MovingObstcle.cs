/*
 * Keeps the moving parts and the sprite disabled until the linked trigger fires. If there is no
 * trigger or its object is inactive, the parts are enabled at once.
 */
using UnityEngine;

public class MovingObstcle : MonoBehaviour {
    public TriggerObject activationTrigger;
    public ObjectMove movingParts;
    public SpriteRenderer targetSprite;

    void OnEnable()
    {
        targetSprite.enabled = false;
        movingParts.enabled = false;
        if (activationTrigger && activationTrigger.gameObject.activeSelf)
        {
            activationTrigger.OnTriggered += ActivationTrigger_OnTriggered;
        }
        else
        {
            StartMove();
        }
    }

    void OnDisable()
    {
        if (activationTrigger)
        {
            activationTrigger.OnTriggered -= ActivationTrigger_OnTriggered;
        }
    }   

    void ActivationTrigger_OnTriggered()
    {
        // Unsubscribes before starting, so the move is enabled only once; the sprite renderer
        // stays disabled.
        activationTrigger.OnTriggered -= ActivationTrigger_OnTriggered;
        StartMove();
    }

    void StartMove()
    {
        movingParts.enabled = true;
    }
}
