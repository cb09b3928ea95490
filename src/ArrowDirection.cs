/*
 * Turns a touch on this object's own 2D collider into a one-shot direction choice. Update raycasts
 * each touch point, and on a hit it disables the collider so it cannot fire again, raises
 * OnMoveDirectionChangedEvent with the direction and the collider's position, and tweens the main
 * camera's orthographic size to zoomValue over settingTime.
 */
using UnityEngine;
using System;

public class ArrowDirection : MonoBehaviour
{
    public bool moveToArrow;
	public Direction directionToMove;

	public VjikTrajektory trajectory;
	public LayerMask layer;

	BoxCollider2D _collider;

	public static event Action<VjikTrajektory> OnMoveByTrajectoryEvent;
	public static event Action<Direction,Vector2> OnMoveDirectionChangedEvent;

    public float zoomValue = 5f;
	public float settingTime = 2f;

	void Start ()
	{
		_collider = GetComponent<BoxCollider2D>();
	}

	void Update ()
	{
		// Touches are handled only while fewer than three fingers are down.
		if(Input.touchCount < 3)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.touches[i].position);
				RaycastHit2D r = Physics2D.GetRayIntersection(ray);

				if (r.collider != null && r.collider == _collider)
				{
					_collider.enabled = false;

					if(OnMoveDirectionChangedEvent != null)
						OnMoveDirectionChangedEvent(directionToMove, r.collider.transform.position);
		
                    SetZoom();
				}
			}
		}
	}
    
    void SetZoom()
    {
        DG.Tweening.DOTween.To(()=> Camera.main.orthographicSize, x=> Camera.main.orthographicSize=x, zoomValue, settingTime);
    }
}
