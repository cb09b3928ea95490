/*
 * Trigger zone that, when the Player enters, stops the level camera's running tweens. It then
 * sends the camera along a Catmull-Rom path through the trajectory objects at LevelCamera's
 * tweenSpeed, using a speed-based linear tween.
 */
using UnityEngine;
using DG.Tweening;

public class CameraTrectoryChanges : MonoBehaviour
{
    Transform _mainCamera;
    public GameObject[] traectory = new GameObject[4];
    Vector3[] _points;
    float _speed;

    void Start()
    {
        _mainCamera = FindObjectOfType<LevelCamera>().transform;
        _points = new Vector3[traectory.Length];
        for (int i = 0; i < _points.Length; i++)
        {
            _points[i] = traectory[i].transform.position;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Overwriting slot 0 starts the path at the camera, so the first trajectory object
            // only reserves a slot. Positions were cached in Start, so moving the objects later
            // has no effect.
            _points[0] = _mainCamera.position;
            _mainCamera.transform.DOKill();
            _speed = _mainCamera.GetComponent<LevelCamera>().tweenSpeed;

            _mainCamera.transform.DOPath(_points, _speed, PathType.CatmullRom, PathMode.Sidescroller2D, 10, Color.green).SetSpeedBased().SetEase(Ease.Linear);
            
        }
    }

    void Update()
    {
        
    }
}
