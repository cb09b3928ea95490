/*
 * Pauses the level at a trigger until the player draws a required gesture. When the trigger fires,
 * it subscribes to recognition results, shows the drawing panel, stores the camera speed and stops
 * the camera. A result with the right name and enough score restores that speed, turns gesture
 * input off, hides the panel and destroys this object.
 */
using UnityEngine;

public class DrawObstacle : MonoBehaviour
{
    public GesturePrefab gesturePrefab;
    public TriggerObject trigger;

    LevelCamera _levelCamera;
    /// <summary>
    /// Camera speed saved when the trigger fires, so it can be restored after a matching gesture.
    /// </summary>
    float _curCamSpeed;
    GestureBehaviour _gestureBehaviour;

    public SpriteRenderer iconSprite;

    void OnEnable()
    {
        trigger.OnTriggered += OnTriggered;
        _levelCamera = FindObjectOfType<LevelCamera>();
        _gestureBehaviour = FindObjectOfType<GestureBehaviour>();
        iconSprite.sprite = gesturePrefab.sprite;
    }

    void OnDisable()
    {
        // The recognition handler is only added once the trigger fires, so it is removed here and
        // again in OnDestroy; removing a handler that was never added does nothing.
        GestureBehaviour.OnRecognition -= OnGestureRecognition;
        trigger.OnTriggered -= OnTriggered;
    }

    private void OnDestroy()
    {
        GestureBehaviour.OnRecognition -= OnGestureRecognition;
    }

    void OnGestureRecognition(GestureRecognizer.Result r)
    {
        if(r.Name == gesturePrefab.gestureName && r.Score >= gesturePrefab.gestureQuality)
        {
            _gestureBehaviour.isEnabled = false;
            _levelCamera.CurrentCameraSpeed = _curCamSpeed;
            DrawPanel.ShowHidePanel(false);
            Destroy(gameObject);
        }
    }

    public void SetMessage(string text)
    {
        Debug.Log(text);
    }

    void OnTriggered()
    {
        GestureBehaviour.OnRecognition += OnGestureRecognition;
        DrawPanel.ShowHidePanel(true);
        _curCamSpeed = _levelCamera.GetTrueCameraSpeed();
        _levelCamera.CurrentCameraSpeed = 0;
        _gestureBehaviour.isEnabled = true;
    }
}
