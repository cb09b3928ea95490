/*
 * Each LateUpdate pulls colliders on colliderMask within circleRadius toward a point one unit
 * right of this object, at moveObjectSpeed per second. It leaves ability pickups alone, and leaves
 * life pickups alone while the character is at full health. Magnet purchases grow both the radius
 * and the scale.
 */
using UnityEngine;

public class MagnetBehavior : MonoBehaviour
{
    public LayerMask colliderMask;
	
    public float circleRadius = 0.25f;//for upgrade
    public float moveObjectSpeed = 1f;//for upgrade
	
    private Collider2D[] _colliders;
	
 	private Vector3 _defaultScale = Vector3.zero;
	private float _defaultRadius;
	private bool _isInited = false;
	
	void OnEnable()
	{
		Init();
		ElectroBoosterDragonInfoUi.OnMagnetBought += IncreaseRadius;
	}

	void OnDisable()
	{
		ElectroBoosterDragonInfoUi.OnMagnetBought -= IncreaseRadius;
	}
	
	void Init()
	{
		// Defaults are captured on the first enable only, so an enlarged radius is never taken as
		// the base.
		if(_isInited) return;
		_isInited = true;
		
		_defaultScale = transform.localScale;
		_defaultRadius = circleRadius;
	}
	
	public void IncreaseRadius(int lvl)
	{
		// Growth is linear from the defaults: level 2 turns a 0.25 radius into 0.75 and triples
		// the scale, and level 0 restores both.
		transform.localScale = _defaultScale + _defaultScale * lvl;
		circleRadius = _defaultRadius + _defaultRadius * lvl;
	}
	
	void LateUpdate()
    {
        _colliders = Physics2D.OverlapCircleAll(transform.position, circleRadius, colliderMask);

        for (int i = 0; i < _colliders.Length; i++)
        {
            if (_colliders[i].CompareTag("Life") && Character.Instance.currentHp >= Character.Instance.GetMaxHP())
            {
                continue;
            }
            else if (_colliders[i].CompareTag("AbilityPickup"))
            {
                continue;
            }
                
            _colliders[i].transform.position = Vector2.MoveTowards(_colliders[i].transform.position, transform.position + Vector3.right, moveObjectSpeed * Time.deltaTime);
        }
    }
    
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, circleRadius);
    }
}
